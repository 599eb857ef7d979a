/*
 * Reads an organization's profile, its app key, sales summaries from Pedido, and financial entries
 * with their type names. Each method opens its own connection from Connector's string. The two
 * sales methods share GetSaleSummary and differ only in their SQL.
 */
using Dapper;
using MySql.Data.MySqlClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenbenix.MeuDelivery.DataAccess
{
    public class OrganizationDAO
    {
        private readonly Connector _connector;

        public OrganizationDAO()
        {
            _connector = new Connector();
        }

        /// <summary>
        /// Returns null when no organization has this email, and the first row when several do.
        /// </summary>
        public Organization GetOrganization(string email)
        {
            using (MySqlConnection conn = new MySqlConnection(_connector.GetConnection()))
            {
                string sql = @"
                    SELECT CEP as ZipCode, CriadaEm as CreatedAt, Codigo as Id, Logo as Photo, 
                    Logradouro as Street, Municipio as City, Nome as Name, Numero as Number, 
                    Plano as Plan, Telefone as Phone, Telefone2 as Phone2, UF as State
                    FROM Organizacao 
                    WHERE Email = @organizationEmail
                ";

                var dynamicParams = new
                {
                    organizationEmail = email
                };

                return conn.QueryFirstOrDefault<Organization>(sql, dynamicParams);
            }
        }

        /// <summary>
        /// Only delivered and cancelled orders dated today by the database's clock count. Grouping
        /// by date and situation gives at most two rows.
        /// </summary>
        public IEnumerable<SaleSummary> GetDaySaleSummary(int organizationId)
        {
            return GetSaleSummary(organizationId, @"
                SELECT DataLanc as Date, SUM(ValorTotal) AS Value, Situacao as Situation, Count(Codigo) AS Quantity
                FROM Pedido 
                WHERE CodigoOrganizacao = @CodigoOrganizacao AND Situacao IN ('PEDIDO ENTREGUE', 'PEDIDO CANCELADO') AND DataLanc = CURDATE()
                GROUP BY DataLanc, Situacao").ToList();
        }

        /// <summary>
        /// Same totals over every date, one row per date and situation.
        /// </summary>
        public IEnumerable<SaleSummary> GetHistorySaleSummary(int organizationId)
        {
            return GetSaleSummary(organizationId, @"
                SELECT DataLanc as Date, SUM(ValorTotal) AS Value, Situacao as Situation, Count(Codigo) AS Quantity
                FROM Pedido 
                WHERE CodigoOrganizacao = @CodigoOrganizacao AND Situacao IN ('PEDIDO ENTREGUE', 'PEDIDO CANCELADO') 
                GROUP BY DataLanc, Situacao").ToList();
        }

        /// <summary>
        /// Each row's Type is derived from Situation: "PEDIDO ENTREGUE" becomes Paid and any other
        /// value becomes Canceled. The loop edits the objects Dapper returns. The edits stick
        /// because Dapper's default buffered query yields a list; a lazily built sequence would
        /// create fresh objects on each enumeration.
        /// </summary>
        private IEnumerable<SaleSummary> GetSaleSummary(int organizationId, string query)
        {
            using (MySqlConnection conn = new MySqlConnection(_connector.GetConnection()))
            {
                var parameters = new { CodigoOrganizacao = organizationId };
                var sales = conn.Query<SaleSummary>(query, parameters);

                foreach (var sale in sales)
                {
                    sale.Type = sale.Situation == "PEDIDO ENTREGUE" ? SaleType.Paid : SaleType.Canceled;
                }

                return sales;
            }
        }

        /// <summary>
        /// Returns null when the organization has no key row.
        /// </summary>
        public string GetOrganizationGuid(int organizationId)
         {
            using (MySqlConnection conn = new MySqlConnection(_connector.GetConnection()))
            {
                string sql = "SELECT ChaveApp FROM ChaveOrganizacao WHERE CodigoOrganizacao = @codOrg";

                var query = new
                {
                    codOrg = organizationId
                };

                return conn.QueryFirstOrDefault<string>(sql, query);
            }
        }
        
        /// <summary>
        /// The window runs inclusively from one month ago at midnight to yesterday at midnight. For
        /// example, run on the 15th, it spans the 15th of last month through midnight starting the
        /// 14th. Today's entries are excluded, and so are entries timestamped later on the 14th.
        /// </summary>
        public IEnumerable<Lancamento> GetFinancialSummary(int organizationId)
        {
            var query = new { 
                CodigoOrganizacao = organizationId, 
                UltimoMes = DateTime.Now.AddMonths(-1).Date,
                UltimoDia = DateTime.Now.AddDays(-1).Date
            };

            // The map lambda copies Nome and Tipo from the type row onto the entry and returns the
            // entry, giving one Lancamento per joined row.
            using (MySqlConnection conn = new MySqlConnection(_connector.GetConnection()))
            {
                // Both tables have Codigo: split at the type's columns so each entry keeps its own.
                return conn.Query<Lancamento, Lancamento, Lancamento>(@"
                SELECT l.*, tl.*
                FROM lancamento l
                INNER JOIN tipolancamento tl
                    ON l.CodigoTipoLancamento = tl.Codigo
                WHERE l.CodigoOrganizacao = @CodigoOrganizacao AND
                     l.Data BETWEEN @UltimoMes and @UltimoDia;",
                    (l, tl) => { l.Nome = tl.Nome; l.Tipo = tl.Tipo; return l; }, query, splitOn: "Codigo");
            }
        }
    }
}
