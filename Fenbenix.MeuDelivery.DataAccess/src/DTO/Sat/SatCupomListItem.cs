/*
 * Coupon row extended with order fields for display. SituacaoStr shows any status other than
 * Valido, including unknown values, as cancelled.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess.DTO.Sat
{
    public class SatCupomListItem : SatCupomXml
    {
        public DateTime DataPedido { get; set; }
        public int NroPedidoDia { get; set; }
        public string PedidoStr => $"#{NroPedidoDia} do dia {DataPedido.ToShortDateString()}";
        public string SituacaoStr => Situacao == SituacoesCupomSAT.Valido ? "VÁLIDO" : "CANCELADO";
    }
}
