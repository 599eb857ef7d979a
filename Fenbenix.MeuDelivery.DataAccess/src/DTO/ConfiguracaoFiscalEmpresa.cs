/*
 * Holds a company's fiscal registration, address and contact fields, keyed by CodigoOrganizacao;
 * DadosCupomSAT pairs it with an order. Codes such as CodigoPais, CodigoCidade and CEP are kept as
 * strings, so leading zeros survive.
 */
namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class ConfiguracaoFiscalEmpresa
    {
        public int CodigoOrganizacao { get; set; }
        public string NomeFantasia { get; set; }
        public string RazaoSocial { get; set; }
        public string CNPJ { get; set; }
        public string CRT { get; set; }
        public string InscricaoEstadual { get; set; }
        public string CodigoPais { get; set; }
        public string NomePais { get; set; }
        public string SiglaUF { get; set; }
        public string CodigoCidade { get; set; }
        public string NomeCidade { get; set; }
        public string Logradouro { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string CEP { get; set; }
        public string Telefone { get; set; }
        public string AssinaturaAC_SAT { get; set; }
    }
}
