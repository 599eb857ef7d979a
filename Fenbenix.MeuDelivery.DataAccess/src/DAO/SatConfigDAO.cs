/*
 * Records in SatComputador which cashier number each computer, identified by Guid, uses within an
 * organization. IsCashierInUse checks for conflicts and UpsertComputer saves the assignment; each
 * opens its own connection.
 */
using Dapper;
using MySql.Data.MySqlClient;
using Fenbenix.MeuDelivery.DataAccess.DTO.Sat;
using System;

namespace Fenbenix.MeuDelivery.DataAccess.DAO
{
    public class SatConfigDAO
    {
        private readonly Connector _connector;

        public SatConfigDAO()
        {
            _connector = new Connector();
        }

        /// <summary>
        /// The caller's own Guid is excluded, so re-saving a computer with its current number
        /// reports no conflict. For example, if g1 holds cashier 3 in organization 7, then (3, 7,
        /// g1) gives false while (3, 7, g2) gives true.
        /// </summary>
        public bool IsCashierInUse(ushort cashierNumber, int orgId, Guid guid)
        {
            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                string sql = @"
                    SELECT Count(*) > 0
                    FROM SatComputador
                    WHERE 
                        CodigoOrganizacao = @OrgId
                        AND NumeroCaixa = @CashierNumber
                        AND Guid <> @Guid
                    ";

                var query = new
                {
                    OrgId = orgId,
                    CashierNumber = cashierNumber,
                    Guid = guid
                };

                return conn.ExecuteScalar<bool>(sql, query);
            }
        }

        public void UpsertComputer(SatComputer satComputer)
        {
            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                // The existence check matches the Guid alone, in any organization.
                if (ComputerExists(conn, satComputer.Guid))
                {
                    string updateSql = @"
                        UPDATE SatComputador
                        SET NumeroCaixa = @NumeroCaixa
                        WHERE
                            Guid = @Guid 
                            AND CodigoOrganizacao = @CodigoOrganizacao";

                    // Dapper fills @NumeroCaixa, @Guid and @CodigoOrganizacao from the same-named
                    // properties of satComputer.
                    conn.Execute(updateSql, satComputer);
                }
                else
                {
                    string insertSql = @"
                        INSERT INTO SatComputador
                            (NumeroCaixa, Guid, CodigoOrganizacao)
                        VALUES 
                            (@NumeroCaixa, @Guid, @CodigoOrganizacao)";

                    conn.Execute(insertSql, satComputer);
                }
            }
        }

        private bool ComputerExists(MySqlConnection conn, Guid guid)
        {
            string sql = @"
                SELECT Count(*) > 0
                FROM SatComputador
                WHERE
                    Guid = @Guid";

            // MySQL returns the comparison as 0 or 1, which Dapper converts to bool.
            return conn.ExecuteScalar<bool>(sql, new { Guid = guid });
        }
    }
}
