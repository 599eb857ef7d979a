/*
 * One order line whose Adicionais holds nested ItemPedido lines. Adicionais starts as an empty
 * list, so it can be enumerated without a null check unless a caller assigns null. Amounts are
 * double.
 */
using System.Collections.Generic;

namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class ItemPedido
    {
        public int Codigo { get; set; }
        public int CodigoProduto { get; set; }
        public int CodigoPedido { get; set; }
        public int CodigoOrganizacao { get; set; }
        public int CodigoAdicional { get; set; }
        public string Nome { get; set; }
        public int CodigoItemPai { get; set; }
        public int Qtde { get; set; }
        public double Desconto { get; set; }
        public double ValorTotal { get; set; }
        public string Obs { get; set; }
        public TributacaoProduto TributacaoProduto { get; set; }
        public IEnumerable<ItemPedido> Adicionais { get; set; } = new List<ItemPedido>();
    }
}
