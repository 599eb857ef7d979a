/*
 * Stores and queries SAT coupon records in SatCupomXml. Insert writes a coupon and stores the
 * generated key back on it. The list methods filter by organization and an inclusive emission-date
 * range, by customer or CPF, or by order id, and UpdateCanceledCupom records a cancellation. Every
 * method opens its own connection and relies on Dapper matching column and property names.
 */
using Dapper;
using MySql.Data.MySqlClient;
using Fenbenix.MeuDelivery.DataAccess.DTO;
using Fenbenix.MeuDelivery.DataAccess.DTO.Sat;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenbenix.MeuDelivery.DataAccess.DAO
{
    public class SatCupomXmlDAO
    {
        private readonly Connector _connector;

        public SatCupomXmlDAO()
        {
            _connector = new Connector();
        }

        public int Insert(SatCupomXml cupom)
        {
            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                string sql = @"
                    INSERT INTO SatCupomXml
                        (XML, NumeroSerieSAT, CodigoPedido, CodigoOrganizacao, 
                        NumeroCupom, NomeCliente, DataEmissao, ChaveCFe, CPF, 
                        ValorTotal, TipoAmbiente, Situacao)
                    VALUES
                       (@XML,@NumeroSerieSAT,@CodigoPedido,@CodigoOrganizacao,
                        @NumeroCupom,@NomeCliente,@DataEmissao,@ChaveCFe,@CPF,
                        @ValorTotal,@TipoAmbiente,@Situacao);
                    SELECT LAST_INSERT_ID();";

                // Both statements run on one connection, so LAST_INSERT_ID returns the key this
                // insert generated. The key is written into the caller's object and also returned.
                cupom.Codigo = conn.ExecuteScalar<int>(sql, cupom);

                return cupom.Codigo;
            }
        }

        /// <summary>
        /// Properties of searchData become the parameters, and a null NomeCliente or CPF turns that
        /// filter off. For example, NomeCliente "Ana" with CPF null matches every coupon named Ana
        /// in the range. BETWEEN includes both ends, so an end date at midnight leaves out coupons
        /// issued later that day. Coupons whose order is missing from Pedido are dropped by the
        /// inner join.
        /// </summary>
        public IEnumerable<SatCupomListItem> Search(SatCupomSearch searchData)
        {
            string clause = @"
                SELECT
                    s.Codigo, s.NumeroSerieSAT, s.CodigoPedido, s.CodigoOrganizacao,
                    s.NumeroCupom, s.NomeCliente, s.DataEmissao, s.ChaveCFe, s.CPF,
                    s.ValorTotal, s.TipoAmbiente, s.Situacao, s.XML, s.XMLCancelamento,
                    p.NroPedidoDia, p.DataPedido
                FROM SatCupomXml s
                INNER JOIN Pedido p on s.CodigoPedido = p.Codigo
                WHERE 
                    s.CodigoOrganizacao = @CodigoOrganizacao
                    AND s.DataEmissao BETWEEN @DataInicioEmissao AND @DataFimEmissao
                    AND (@NomeCliente IS NULL OR s.NomeCliente = @NomeCliente)
                    AND (@CPF IS NULL OR s.CPF = @CPF)";

            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                return conn.Query<SatCupomListItem>(clause, searchData);
            }
        }

        /// <summary>
        /// Only XMLCancelamento and ChaveCFe are filled on each result, and Dapper sends Situacao
        /// as its numeric value, 2.
        /// </summary>
        public IEnumerable<SatCupomXml> ListarCuponsCancelados(DateTime startDate, DateTime endDate, int orgId)
        {
            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                string sql = @"
                    SELECT 
                        c.XMLCancelamento, c.ChaveCFe
                    FROM SatCupomXml c 
                    WHERE 
                        c.CodigoOrganizacao = @OrgId
                        AND c.Situacao = @Situacao
                        AND c.DataEmissao BETWEEN @StartDate AND @EndDate;";

                var query = new
                {
                    OrgId = orgId,
                    Situacao = SituacoesCupomSAT.Cancelado,
                    StartDate = startDate,
                    EndDate = endDate
                };

                return conn.Query<SatCupomXml>(sql, query).ToList();
            }
        }

        /// <summary>
        /// No status filter applies, so cancelled coupons are returned too; only XML and ChaveCFe
        /// are filled.
        /// </summary>
        public IEnumerable<SatCupomXml> ListarCuponsGerados(DateTime startDate, DateTime endDate, int orgId)
        {
            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                string sql = @"
                    SELECT 
                        c.XML, c.ChaveCFe
                    FROM SatCupomXml c 
                    WHERE 
                        c.CodigoOrganizacao = @OrgId
                        AND c.DataEmissao BETWEEN @StartDate AND @EndDate;";

                var query = new
                {
                    OrgId = orgId,
                    StartDate = startDate,
                    EndDate = endDate
                };

                return conn.Query<SatCupomXml>(sql, query).ToList();
            }
        }

        public IEnumerable<SatCupomXml> SearchByOrder(params int[] orderIds)
        {
            string query = @"
                SELECT
                    Codigo, XML, NumeroSerieSAT, CodigoPedido, CodigoOrganizacao,
                    NumeroCupom, NomeCliente, DataEmissao, ChaveCFe, CPF,
                    ValorTotal, TipoAmbiente, Situacao, XMLCancelamento
                FROM SatCupomXml
                WHERE CodigoPedido in @ids";

            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                var searchClause = new { ids = orderIds };
                return conn.Query<SatCupomListItem>(query, searchClause);
            }
        }

        /// <summary>
        /// A new Connector is created here, so server.conf is read again on every call. The row is
        /// chosen by cupom.Codigo, and Situacao, XMLCancelamento and DataCancelamento are taken
        /// from the same object.
        /// </summary>
        public void UpdateCanceledCupom(SatCupomXml cupom)
        {
            using (MySqlConnection conn = new Connector().GetLocalConnection())
            {
                string sql = @"
                    UPDATE SatCupomXml
                    SET Situacao = @Situacao, XmlCancelamento = @XmlCancelamento,
                    DataCancelamento = @DataCancelamento
                    WHERE Codigo = @Codigo";

                conn.Execute(sql, cupom);
            }
        }

        /// <summary>
        /// True when the organization has at least one coupon of any status.
        /// </summary>
        public bool HasAnyCupom(int orgId)
        {
            string query = @"
                SELECT COUNT(*) > 0
                FROM SatCupomXML
                WHERE CodigoOrganizacao = @OrgId";

            using (MySqlConnection conn = _connector.GetLocalConnection())
            {
                return conn.ExecuteScalar<bool>(query, new { OrgId = orgId });
            }
        }
    }
}
