/*
 * Tax setup for one product within an organization, carried on each ItemPedido. Its NCM is the
 * kind of code ListarAliquotas takes, and every code is kept as a string.
 */
namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class TributacaoProduto
    {
        public int CodigoProduto { get; set; }
        public int CodigoTemplate { get; set; }
        public int CodigoOrganizacao { get; set; }
        public string NCM { get; set; }
        public string CFOP { get; set; }
        public string CEST { get; set; }
        public string OrigemMercadoriaId { get; set; }
        public string ICMSId { get; set; }
        public string IPIId { get; set; }
        public string PISId { get; set; }
        public string COFINSId { get; set; }
    }
}
