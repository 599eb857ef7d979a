/*
 * Search filter passed directly as query parameters; leaving NomeCliente or CPF null drops that
 * filter.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess.DTO.Sat
{
    public class SatCupomSearch
    {
        public string NomeCliente { get; set; }
        public string CPF { get; set; }
        public DateTime DataInicioEmissao { get; set; }
        public DateTime DataFimEmissao { get; set; }
        public int CodigoOrganizacao { get; set; }
    }
}
