/*
 * Tests the data access objects against a live database. The constructor empties every table the
 * tests touch, so each test starts from known rows. Each test seeds rows with the Exec and
 * InsertOrder helpers, calls one DAO method and compares the returned DTOs with values worked out
 * from those rows. Scalar reads single values back to check what a write left in the tables. Each
 * helper opens its own connection from Connector.GetLocalConnection and disposes it after one
 * statement.
 */
using Dapper;
using Fenbenix.MeuDelivery.DataAccess;
using Fenbenix.MeuDelivery.DataAccess.DAO;
using Fenbenix.MeuDelivery.DataAccess.DTO;
using Fenbenix.MeuDelivery.DataAccess.DTO.Sat;
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Fenbenix.MeuDelivery.Tests
{
    /// <summary>
    /// Runs against the MariaDB that db.sh starts; every test begins with empty tables.
    /// </summary>
    public class DataAccessTests
    {
        /// <summary>
        /// Read once for the whole type, so every seeded date and every expected date in a test is
        /// built from the same midnight value.
        /// </summary>
        private static readonly DateTime Today = DateTime.Today;

        /// <summary>
        /// xUnit builds a new instance for each test, so these truncations run before every test
        /// and no rows leak from one test into the next.
        /// </summary>
        public DataAccessTests()
        {
            foreach (var table in new[] { "Organizacao", "ChaveOrganizacao", "TaxaBairro", "Cliente", "Pedido", "NotaFiscalIBPT",
                "SatCodigoVinculacao", "SatComputador", "SatCupomXml", "TipoLancamento", "Lancamento" })
            {
                // Table names cannot be SQL parameters, so they are concatenated; the names come
                // only from the fixed array above.
                Exec("TRUNCATE TABLE " + table);
            }
        }

        [Fact]
        public void GetActiveClientsListsOnlyClientsOfTheOrganizationWithOrders()
        {
            Exec("INSERT INTO TaxaBairro (Codigo, Bairro) VALUES (@Codigo, @Bairro)", new { Codigo = 1, Bairro = "Centro" });
            // Dapper runs the statement once for each element of an array parameter, so this
            // inserts three clients: two in organization 5 and one in organization 6.
            Exec("INSERT INTO Cliente (Codigo, CodigoOrganizacao, CodigoTaxaBairro, Nome, Municipio) VALUES (@Codigo, @Org, @Bairro, @Nome, @Municipio)", new[]
            {
                new { Codigo = 1, Org = 5, Bairro = 1, Nome = "Ana", Municipio = "Campinas" },
                new { Codigo = 2, Org = 5, Bairro = 1, Nome = "Bia", Municipio = "Campinas" },
                new { Codigo = 3, Org = 6, Bairro = 1, Nome = "Caio", Municipio = "Santos" }
            });
            // Ana has two orders in organization 5: 10.5 three days ago and 20 at 09:00 today. Bia
            // has none, and Caio's order belongs to organization 6.
            InsertOrder(1, 5, 1, Today.AddDays(-3), "PEDIDO ENTREGUE", 10.5m);
            InsertOrder(2, 5, 1, Today.AddHours(9), "PEDIDO ENTREGUE", 20m);
            InsertOrder(3, 6, 3, Today, "PEDIDO ENTREGUE", 7m);

            // Exactly one client must come back: Bia is excluded for having no orders and Caio for
            // belonging to another organization.
            var client = Assert.Single(new ClientDAO().GetActiveClients(5));

            Assert.Equal(1, client.Id);
            Assert.Equal("Ana", client.Name);
            // "Centro" exists only in TaxaBairro, so this proves the client's neighbourhood is
            // read through CodigoTaxaBairro.
            Assert.Equal("Centro", client.Neighbourhood);
            Assert.Equal("Campinas", client.City);
            // The latest of Ana's two orders, 09:00 today, is expected rather than the one three
            // days ago; the total is 10.5 + 20 = 30.5 over 2 orders.
            Assert.Equal(Today.AddHours(9), client.LastOrderDate);
            Assert.Equal(2, client.OrdersCount);
            Assert.Equal(30.5m, client.OrdersTotal);
        }

        [Fact]
        public void GetOrganizationFindsItByEmail()
        {
            Exec(@"INSERT INTO Organizacao (Codigo, Email, Nome, Logo, Telefone, Telefone2, CEP, Logradouro, Numero, Municipio, UF, Plano, CriadaEm)
                VALUES (@Codigo, @Email, @Nome, @Logo, @Telefone, @Telefone2, @CEP, @Logradouro, @Numero, @Municipio, @UF, @Plano, @CriadaEm)",
                new { Codigo = 5, Email = "loja@example.com", Nome = "Loja", Logo = "logo.png", Telefone = "1199", Telefone2 = "1188", CEP = "13000-000",
                    Logradouro = "Rua A", Numero = "10", Municipio = "Campinas", UF = "SP", Plano = "Pro", CriadaEm = new DateTime(2020, 1, 2, 3, 4, 5) });
            var dao = new OrganizationDAO();

            var org = dao.GetOrganization("loja@example.com");

            Assert.Equal(5, org.Id);
            Assert.Equal("Loja", org.Name);
            Assert.Equal("logo.png", org.Photo);
            Assert.Equal("1199", org.Phone);
            Assert.Equal("1188", org.Phone2);
            Assert.Equal("13000-000", org.ZipCode);
            Assert.Equal("Rua A", org.Street);
            Assert.Equal("10", org.Number);
            Assert.Equal("Campinas", org.City);
            Assert.Equal("SP", org.State);
            Assert.Equal("Pro", org.Plan);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), org.CreatedAt);
            // An unknown email gives null rather than an exception.
            Assert.Null(dao.GetOrganization("outra@example.com"));
        }

        [Fact]
        public void SaleSummariesTotalDeliveredAndCancelledOrdersOfTodayOrEveryDate()
        {
            // Organization 5 today has two delivered orders (10 + 20 = 30) and one cancelled order
            // (5). The "EM PREPARO" order of 8, yesterday's delivery of 4 and organization 6's 9
            // must not appear in the day summary.
            InsertOrder(1, 5, 1, Today, "PEDIDO ENTREGUE", 10m);
            InsertOrder(2, 5, 1, Today, "PEDIDO ENTREGUE", 20m);
            InsertOrder(3, 5, 1, Today, "PEDIDO CANCELADO", 5m);
            InsertOrder(4, 5, 1, Today, "EM PREPARO", 8m);
            InsertOrder(5, 5, 1, Today.AddDays(-1), "PEDIDO ENTREGUE", 4m);
            InsertOrder(6, 6, 1, Today, "PEDIDO ENTREGUE", 9m);
            var dao = new OrganizationDAO();

            // Sorted by Type; the assertions expect the Paid row first.
            var day = dao.GetDaySaleSummary(5).OrderBy(s => s.Type).ToList();
            Assert.Equal(2, day.Count);
            // Value comes back as a double even though ValorTotal was seeded as a decimal, and
            // Quantity counts the orders in the group.
            Assert.Equal((Today, 30d, SaleType.Paid, 2), (day[0].Date, day[0].Value, day[0].Type, day[0].Quantity));
            Assert.Equal((Today, 5d, SaleType.Canceled, 1), (day[1].Date, day[1].Value, day[1].Type, day[1].Quantity));

            // The history keeps every date, giving three groups: yesterday paid 4, today paid 30
            // and today cancelled 5. Ordering by date and then type puts today's paid row at index
            // 1.
            var history = dao.GetHistorySaleSummary(5).OrderBy(s => s.Date).ThenBy(s => s.Type).ToList();
            Assert.Equal(3, history.Count);
            Assert.Equal((Today.AddDays(-1), 4d, SaleType.Paid, 1), (history[0].Date, history[0].Value, history[0].Type, history[0].Quantity));
            Assert.Equal(30d, history[1].Value);
        }

        [Fact]
        public void GetOrganizationGuidGivesTheStoredAppKey()
        {
            Exec("INSERT INTO ChaveOrganizacao (CodigoOrganizacao, ChaveApp) VALUES (@Org, @Chave)", new { Org = 5, Chave = "chave-5" });
            var dao = new OrganizationDAO();

            Assert.Equal("chave-5", dao.GetOrganizationGuid(5));
            // An organization with no stored key gives null.
            Assert.Null(dao.GetOrganizationGuid(6));
        }

        [Fact]
        public void GetFinancialSummaryGivesEntriesFromAMonthAgoToYesterday()
        {
            // The assertions below expect Tipo 1 to map to Receita and 0 to Despesa.
            Exec("INSERT INTO TipoLancamento (Codigo, Nome, Tipo) VALUES (@Codigo, @Nome, @Tipo)",
                new[] { new { Codigo = 11, Nome = "Vendas", Tipo = 1 }, new { Codigo = 12, Nome = "Aluguel", Tipo = 0 } });
            // Only the entries of 100 (yesterday) and 50 (ten days ago) fall inside the window.
            // Today's 70 is past its end, the 30 from two months ago is before its start, and
            // organization 6's 9 is another organization.
            Exec("INSERT INTO Lancamento (CodigoOrganizacao, CodigoTipoLancamento, Data, Valor) VALUES (@Org, @Tipo, @Data, @Valor)", new[]
            {
                new { Org = 5, Tipo = 11, Data = Today.AddDays(-1), Valor = 100 },
                new { Org = 5, Tipo = 12, Data = Today.AddDays(-10), Valor = 50 },
                new { Org = 5, Tipo = 11, Data = Today, Valor = 70 },
                new { Org = 5, Tipo = 11, Data = Today.AddMonths(-2), Valor = 30 },
                new { Org = 6, Tipo = 11, Data = Today.AddDays(-1), Valor = 9 }
            });

            var entries = new OrganizationDAO().GetFinancialSummary(5).OrderBy(l => l.Data).ToList();

            Assert.Equal(2, entries.Count);
            // Codigo is 2 and 1, not the type codes 12 and 11, so it is the entry's own key.
            // TRUNCATE reset the counter, and insertion order gave the 100 entry key 1 and the 50
            // entry key 2.
            Assert.Equal((2, "Aluguel", 50m, TipoLancamentoEnum.Despesa, Today.AddDays(-10)), (entries[0].Codigo, entries[0].Nome, entries[0].Valor, entries[0].Tipo, entries[0].Data));
            Assert.Equal((1, "Vendas", 100m, TipoLancamentoEnum.Receita, Today.AddDays(-1)), (entries[1].Codigo, entries[1].Nome, entries[1].Valor, entries[1].Tipo, entries[1].Data));
        }

        [Fact]
        public void ListarAliquotasGivesTheRatesOfTheNcmsAskedFor()
        {
            Exec("INSERT INTO NotaFiscalIBPT (Codigo, NacionalFederal, ImportadoFederal, Estadual) VALUES (@Codigo, @Nacional, @Importado, @Estadual)", new[]
            {
                new { Codigo = "19059090", Nacional = 4.2m, Importado = 6.1m, Estadual = 18m },
                new { Codigo = "22021000", Nacional = 5.5m, Importado = 7.3m, Estadual = 20m },
                new { Codigo = "21069090", Nacional = 1m, Importado = 2m, Estadual = 3m }
            });

            // "00000000" has no row and "21069090" is not asked for, so exactly two rates return.
            // Unlike the other DAOs, this one is given its Connector.
            var rates = new NotaFiscalIbptDAO(new Connector()).ListarAliquotas(new[] { "19059090", "22021000", "00000000" }).OrderBy(a => a.Codigo).ToList();

            Assert.Equal(new[] { "19059090", "22021000" }, rates.Select(a => a.Codigo));
            Assert.Equal((4.2m, 6.1m, 18m), (rates[0].NacionalFederal, rates[0].ImportadoFederal, rates[0].Estadual));
        }

        [Fact]
        public void UpsertBoundCodeInsertsThenReplacesIt()
        {
            var dao = new SatCodigoVinculacaoDAO();
            // Null before any code is stored.
            Assert.Null(dao.GetBoundCode(5));

            dao.UpsertBoundCode(5, "assinatura-1");
            Assert.Equal("assinatura-1", dao.GetBoundCode(5));

            // The second upsert replaces the first instead of adding a row, as the count of 1
            // confirms.
            dao.UpsertBoundCode(5, "assinatura-2");
            Assert.Equal("assinatura-2", dao.GetBoundCode(5));
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM SatCodigoVinculacao"));
        }

        [Fact]
        public void UpsertComputerThenCashierIsInUseOnlyForAnotherComputerOfTheOrganization()
        {
            var dao = new SatConfigDAO();
            var mine = Guid.NewGuid();
            var other = Guid.NewGuid();

            dao.UpsertComputer(new SatComputer { Guid = mine, NumeroCaixa = 1, CodigoOrganizacao = 5 });
            // The same Guid again updates that computer's cashier number to 2 rather than
            // inserting a second computer.
            dao.UpsertComputer(new SatComputer { Guid = mine, NumeroCaixa = 2, CodigoOrganizacao = 5 });
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM SatComputador"));
            Assert.Equal(2, Scalar<int>("SELECT NumeroCaixa FROM SatComputador WHERE Guid = @mine", new { mine }));

            // Cashier 2 of organization 5 is taken only when another computer asks for it; the
            // computer that holds it, or any computer of organization 6, sees it as free.
            Assert.False(dao.IsCashierInUse(2, 5, mine));
            Assert.True(dao.IsCashierInUse(2, 5, other));
            Assert.False(dao.IsCashierInUse(2, 6, other));
        }

        [Fact]
        public void InsertedCouponsAreFoundBySearchAndByOrder()
        {
            // The orders carry daily numbers 7 and 8, which Search is expected to return alongside
            // each coupon.
            InsertOrder(1, 5, 1, Today.AddHours(12), "PEDIDO ENTREGUE", 10m, 7);
            InsertOrder(2, 5, 1, Today.AddHours(13), "PEDIDO ENTREGUE", 20m, 8);
            var dao = new SatCupomXmlDAO();
            Assert.False(dao.HasAnyCupom(5));

            var first = Coupon(1, "Ana", "123", Today.AddHours(12));
            // Insert returns the new key and also writes it into the coupon's Codigo.
            Assert.Equal(1, dao.Insert(first));
            Assert.Equal(1, first.Codigo);
            var second = Coupon(2, "Bia", "456", Today.AddHours(13));
            Assert.Equal(2, dao.Insert(second));
            // A second coupon for order 2, issued five days ago: outside the search range below,
            // but found by SearchByOrder.
            dao.Insert(Coupon(2, "Bia", "456", Today.AddDays(-5)));
            Assert.True(dao.HasAnyCupom(5));
            Assert.False(dao.HasAnyCupom(6));

            var range = new SatCupomSearch { CodigoOrganizacao = 5, DataInicioEmissao = Today, DataFimEmissao = Today.AddDays(1) };
            Assert.Equal(new[] { "Ana", "Bia" }, dao.Search(range).Select(c => c.NomeCliente).OrderBy(n => n));
            range.NomeCliente = "Ana";
            var found = Assert.Single(dao.Search(range));
            // NroPedidoDia and DataPedido come from the order seeded above, and the XML bytes come
            // back unchanged.
            Assert.Equal((first.Codigo, 7, Today.AddHours(12), "<CFe>Ana</CFe>"), (found.Codigo, found.NroPedidoDia, found.DataPedido, Encoding.UTF8.GetString(found.XML)));
            // With the name filter cleared, only the CPF narrows the search, matching Bia's coupon
            // on order 8.
            range.NomeCliente = null;
            range.CPF = "456";
            Assert.Equal(8, Assert.Single(dao.Search(range)).NroPedidoDia);

            // The two coupons of order 2 got consecutive keys, whatever their emission date.
            Assert.Equal(new[] { second.Codigo, second.Codigo + 1 }, dao.SearchByOrder(2).Select(c => c.Codigo).OrderBy(c => c));
        }

        [Fact]
        public void CanceledCouponIsListedWithItsCancellationXml()
        {
            var dao = new SatCupomXmlDAO();
            var valid = Coupon(1, "Ana", "123", Today.AddHours(10));
            var cancelled = Coupon(2, "Bia", "456", Today.AddHours(11));
            dao.Insert(valid);
            dao.Insert(cancelled);

            cancelled.Situacao = SituacoesCupomSAT.Cancelado;
            cancelled.XMLCancelamento = Encoding.UTF8.GetBytes("<CFeCanc/>");
            cancelled.DataCancelamento = Today.AddHours(12);
            // The update finds the row by the Codigo that Insert wrote into the object.
            dao.UpdateCanceledCupom(cancelled);

            var canceledList = Assert.Single(dao.ListarCuponsCancelados(Today, Today.AddDays(1), 5));
            Assert.Equal(("CFe-Bia", "<CFeCanc/>"), (canceledList.ChaveCFe, Encoding.UTF8.GetString(canceledList.XMLCancelamento)));
            // The generated list still includes the cancelled coupon, with its original XML.
            var generated = dao.ListarCuponsGerados(Today, Today.AddDays(1), 5).OrderBy(c => c.ChaveCFe).ToList();
            Assert.Equal(new[] { "CFe-Ana", "CFe-Bia" }, generated.Select(c => c.ChaveCFe));
            Assert.Equal("<CFe>Bia</CFe>", Encoding.UTF8.GetString(generated[1].XML));
            // The coupon itself is the parameter object, so Dapper binds @Codigo from its Codigo
            // property.
            Assert.Equal(Today.AddHours(12), Scalar<DateTime>("SELECT DataCancelamento FROM SatCupomXml WHERE Codigo = @Codigo", cancelled));
        }

        [Fact]
        public void ConnectorTakesTheServerFromServerConf()
        {
            // Connector reads the server from server.conf in the application base folder.
            var serverFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "server.conf");
            try
            {
                // Only the server= line matters; other lines are ignored.
                File.WriteAllText(serverFile, "server=db-host\nignored=line");
                Assert.StartsWith("Server=db-host;Port=3307;", new Connector().GetConnection());
            }
            finally
            {
                // Deleted even on failure, so later tests and the check below get the default
                // connection.
                File.Delete(serverFile);
            }

            Assert.StartsWith("Server=127.0.0.1;Port=3307;Database=superdelivery_local;", new Connector().GetConnection());
        }

        /// <summary>
        /// Builds a valid coupon for organization 5 whose XML and ChaveCFe come from the name, so
        /// assertions can tell the coupons apart.
        /// </summary>
        private static SatCupomXml Coupon(int orderId, string name, string cpf, DateTime emission)
        {
            return new SatCupomXml
            {
                XML = Encoding.UTF8.GetBytes("<CFe>" + name + "</CFe>"),
                CodigoPedido = orderId,
                CodigoOrganizacao = 5,
                NomeCliente = name,
                CPF = cpf,
                DataEmissao = emission,
                ChaveCFe = "CFe-" + name,
                Situacao = SituacoesCupomSAT.Valido
            };
        }

        /// <summary>
        /// DataPedido keeps the time, while DataLanc gets only the day. For example,
        /// Today.AddHours(9) stores 09:00 today and today at midnight.
        /// </summary>
        private static void InsertOrder(int id, int orgId, int clientId, DateTime date, string situation, decimal total, int dailyNumber = 1)
        {
            Exec(@"INSERT INTO Pedido (Codigo, CodigoOrganizacao, CodigoCliente, NroPedidoDia, DataPedido, DataLanc, Situacao, ValorTotal)
                VALUES (@id, @orgId, @clientId, @dailyNumber, @date, @day, @situation, @total)",
                new { id, orgId, clientId, dailyNumber, date, day = date.Date, situation, total });
        }

        private static T Scalar<T>(string sql, object param = null)
        {
            using (var conn = new Connector().GetLocalConnection())
            {
                return conn.ExecuteScalar<T>(sql, param);
            }
        }

        private static void Exec(string sql, object param = null)
        {
            using (var conn = new Connector().GetLocalConnection())
            {
                conn.Execute(sql, param);
            }
        }
    }
}
