/*
 * Minimal product record holding only its key and unit of measure.
 */
namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class Produto
    {
        public int Codigo { get; set; }
        public string UnidadeMedida { get; set; }
    }
}
