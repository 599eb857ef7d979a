/*
 * Reads one organization's clients together with totals over their orders from MySQL through
 * Dapper, mapping column aliases onto Client properties. Each call opens its own connection from
 * the string Connector builds.
 */
using Dapper;
using MySql.Data.MySqlClient;
using Fenbenix.MeuDelivery.DataAccess.DTO;
using System.Collections.Generic;
using System.Linq;

namespace Fenbenix.MeuDelivery.DataAccess
{
    public class ClientDAO
    {
        private readonly Connector _connector;

        public ClientDAO()
        {
            _connector = new Connector();
        }

        /// <summary>
        /// Only clients with at least one order come back, since the inner join on Pedido drops the
        /// rest. The left join keeps clients without a neighbourhood row and leaves their
        /// Neighbourhood null.
        /// </summary>
        public IEnumerable<Client> GetActiveClients(int orgId)
        {
            using (var conn = new MySqlConnection(_connector.GetConnection()))
            {
                string sql = @"
                    SELECT c.Codigo as Id,
                        c.Nome AS Name, c.Telefone AS Phone, c.Telefone2 AS Phone2,
                        c.CPF AS CPF, t.Bairro AS Neighbourhood, c.Municipio AS City,
                        c.UF AS UF, Max(p.DataPedido) AS LastOrderDate,
                        Count(p.Codigo) AS OrdersCount, Sum(p.ValorTotal) AS OrdersTotal
                    FROM Cliente c
                    INNER JOIN Pedido p ON p.CodigoCliente = c.Codigo
                    LEFT JOIN TaxaBairro t ON t.Codigo = c.CodigoTaxaBairro
                    WHERE c.CodigoOrganizacao = @CodigoOrganizacao
                    GROUP BY c.Codigo
                    ORDER BY c.Codigo";

                var query = new
                {
                    CodigoOrganizacao = orgId
                };
                // Dapper ignores the selected UF column because Client has no property by that
                // name.
                return conn.Query<Client>(sql, query).ToList();
            }
        }
    }
}
