/*
 * Keeps one binding code per organization in SatCodigoVinculacao. Both public methods open their
 * own connection and share the private lookup, so the upsert's existence check and its write run
 * on the same connection.
 */
using Dapper;
using MySql.Data.MySqlClient;

namespace Fenbenix.MeuDelivery.DataAccess.DAO
{
    public class SatCodigoVinculacaoDAO
    {
        private readonly Connector _connector;

        public SatCodigoVinculacaoDAO()
        {
            _connector = new Connector();
        }

        public string GetBoundCode(int orgId)
        {
            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                return GetBoundCode(orgId, conn);
            }
        }

        /// <summary>
        /// A row counts as present only when the lookup returns a non-null code, in which case it
        /// is updated. Otherwise a new row is inserted.
        /// </summary>
        public void UpsertBoundCode(int orgId, string code)
        {
            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                string boundCode = GetBoundCode(orgId, conn);
                if (boundCode != null)
                {
                    string updateSql = @"
                        UPDATE SatCodigoVinculacao
                        SET CodigoVinculacao = @Code
                        WHERE CodigoOrganizacao = @OrgId";

                    conn.Execute(updateSql, new { OrgId = orgId, Code = code });
                }
                else
                {
                    string insertSql = @"
                        INSERT INTO SatCodigoVinculacao
                            (CodigoOrganizacao, CodigoVinculacao)
                        VALUES
                            (@OrgId, @Code)";

                    conn.Execute(insertSql, new { OrgId = orgId, Code = code });
                }
            }
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, or null when the organization
        /// has no row.
        /// </summary>
        private string GetBoundCode(int orgId, MySqlConnection conn)
        {
            string sql = @"
                SELECT CodigoVinculacao 
                FROM SatCodigoVinculacao
                WHERE CodigoOrganizacao = @OrgId";

            return conn.ExecuteScalar<string>(sql, new { OrgId = orgId });
        }
    }
}
