/*
 * Fetches tax-rate rows for a set of NCM codes, using a Connector handed in by the caller instead
 * of creating one.
 */
using Dapper;
using MySql.Data.MySqlClient;
using Fenbenix.MeuDelivery.DataAccess.DTO;
using System.Collections.Generic;
using System.Linq;

namespace Fenbenix.MeuDelivery.DataAccess.DAO
{
    public class NotaFiscalIbptDAO
    {
        private readonly Connector _connector;
        public NotaFiscalIbptDAO(Connector connector)
        {
            _connector = connector;
        }

        public IEnumerable<AliquotaIBPT> ListarAliquotas(IEnumerable<string> ncms)
        {
            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                string sql = @"
                    SELECT Codigo, NacionalFederal, ImportadoFederal, Estadual
                    FROM NotaFiscalIBPT
                    WHERE Codigo in @Codigos";

                // Dapper expands the list into one parameter per code for the IN clause. ToList
                // enumerates ncms once, so a null ncms throws here.
                var query = new { Codigos = ncms.ToList() };
                return conn.Query<AliquotaIBPT>(sql, query);
            }
        }
    }
}
