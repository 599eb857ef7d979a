/*
 * One tax-rate row keyed by NCM code, filled by ListarAliquotas from NotaFiscalIBPT.
 */
namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class AliquotaIBPT
    {
        public string Codigo { get; set; }
        public decimal Estadual { get; set; }
        public decimal NacionalFederal { get; set; }
        public decimal ImportadoFederal { get; set; }
    }
}
