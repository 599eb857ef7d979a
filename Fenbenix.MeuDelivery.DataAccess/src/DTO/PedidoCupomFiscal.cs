/*
 * Order header for a fiscal coupon, with its lines and payments, and amounts held as double. Both
 * collections start empty rather than null, so a new instance can be enumerated at once.
 */
using System;
using System.Collections.Generic;

namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class PedidoCupomFiscal
    {
        public int CodigoPedido { get; set; }
        public int CodigoOrganizacao { get; set; }
        public DateTime DataPedido { get; set; }
        public double ValorTotal { get; set; }
        public double TaxaEntrega { get; set; }
        public double TaxaServico { get; set; }
        public string NomeCliente { get; set; }
        public double Desconto { get; set; }
        public string CPF { get; set; }

        public IEnumerable<ItemPedido> Itens { get; set; } = new List<ItemPedido>();
        public IEnumerable<Pagamento> Pagamentos { get; set; } = new List<Pagamento>();
    }
}
