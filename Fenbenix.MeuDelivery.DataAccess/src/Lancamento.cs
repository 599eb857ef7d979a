/*
 * Financial entry; GetFinancialSummary fills Nome and Tipo from the joined tipolancamento row.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess
{
    public class Lancamento
    {
        public int Codigo { get; set; }
        public int CodigoOrganizacao { get; set; }
        public int CodigoTipoLancamento { get; set; }
        public string Nome { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
        public TipoLancamentoEnum Tipo { get; set; }
    }

    /// <summary>
    /// Despesa is 0, so an entry whose Tipo is never set counts as Despesa.
    /// </summary>
    public enum TipoLancamentoEnum
    {
        Despesa = 0,
        Receita = 1
    }
}
