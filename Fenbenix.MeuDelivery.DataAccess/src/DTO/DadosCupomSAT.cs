/*
 * Pairs one order with its company's fiscal configuration in a single object.
 */
namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class DadosCupomSAT
    {
        public PedidoCupomFiscal Pedido { get; set; }
        public ConfiguracaoFiscalEmpresa ConfiguracaoFiscalEmpresa { get; set; }
    }
}
