/*
 * One payment on an order: a name and an amount.
 */
namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class Pagamento
    {
        public string Nome { get; set; }
        public double Valor { get; set; }
    }
}
