/*
 * Maps a SatCupomXml row: the coupon and cancellation XML as raw bytes, plus order, customer,
 * amount and status fields. The two dates are nullable for rows that lack them.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class SatCupomXml
    {
        public int Codigo { get; set; }
        public byte[] XML { get; set; }
        public int NumeroSerieSAT { get; set; }
        public int CodigoPedido { get; set; }
        public int CodigoOrganizacao { get; set; }
        public int NumeroCupom { get; set; }
        public string NomeCliente { get; set; }
        public DateTime? DataEmissao { get; set; }
        public string ChaveCFe { get; set; }
        public string CPF { get; set; }
        public double ValorTotal { get; set; }
        public int TipoAmbiente { get; set; }
        public SituacoesCupomSAT Situacao { get; set; }
        public byte[] XMLCancelamento { get; set; }
        public DateTime? DataCancelamento { get; set; }
    }

    /// <summary>
    /// Stored by number, so 1 is Valido and 2 is Cancelado; a default of 0 matches neither.
    /// </summary>
    public enum SituacoesCupomSAT
    {
        Valido = 1,
        Cancelado = 2
    }
}
