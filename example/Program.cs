/*
 * Runs one reporting pass for a single organization: it resolves the organization from an email,
 * then reuses its Id for three reads and one export. One OrganizationDAO instance serves both the
 * lookup and the day summary. A missing organization ends the run with exit code 1 before any
 * other query, and success returns 0.
 */
using Fenbenix.MeuDelivery.DataAccess;
using Fenbenix.MeuDelivery.DataAccess.DAO;
using Fenbenix.MeuDelivery.FileManager;
using System;
using System.IO;
using System.Linq;

namespace Fenbenix.MeuDelivery.Example
{
    /// <summary>
    /// Joins the libraries as their caller would: finds the organization of an email (the first
    /// argument, else org.conf beside the binaries), prints its active clients and today's sales,
    /// and exports the last month's SAT coupons as a zip into the current folder.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // A command-line argument takes precedence, and the Manager is only constructed when
            // no argument is given.
            string email = args.Length > 0 ? args[0] : new Manager().GetOrganizationEmail();
            var organizationDAO = new OrganizationDAO();
            var organization = organizationDAO.GetOrganization(email);
            if (organization == null)
            {
                Console.WriteLine($"Organization not found: {email}");
                return 1;
            }
            Console.WriteLine($"Organization: {organization.Name}");

            foreach (var client in new ClientDAO().GetActiveClients(organization.Id))
            {
                Console.WriteLine($"Client: {client.Name}, {client.Neighbourhood}, {client.OrdersCount} orders, total {client.OrdersTotal:0.00}, last on {client.LastOrderDate:yyyy-MM-dd}");
            }

            foreach (var sale in organizationDAO.GetDaySaleSummary(organization.Id))
            {
                Console.WriteLine($"Today {sale.Type}: {sale.Quantity} orders, {sale.Value:0.00}");
            }

            var cupomDAO = new SatCupomXmlDAO();
            DateTime endDate = DateTime.Now;
            // AddMonths clamps the day, so a run on the 31st of March starts the window on the
            // last day of February.
            DateTime startDate = endDate.AddMonths(-1);
            // Each coupon becomes a file named by its key plus .xml, with its stored XML
            // decompressed. ToList materializes the query so the Count below does not run it
            // again.
            var authorized = cupomDAO.ListarCuponsGerados(startDate, endDate, organization.Id)
                .Select(c => new XmlCouponFile { Filename = c.ChaveCFe + ".xml", Content = c.XML.Decompress() }).ToList();
            // Cancelled coupons take the cancellation XML instead and are kept in a separate list
            // from the generated ones.
            var cancelled = cupomDAO.ListarCuponsCancelados(startDate, endDate, organization.Id)
                .Select(c => new XmlCouponFile { Filename = c.ChaveCFe + ".xml", Content = c.XMLCancelamento.Decompress() }).ToList();

            // The zip goes into the process's current working directory, not the folder of the
            // binaries.
            string zipPath = new XMLFileManager().SaveToFolder(Directory.GetCurrentDirectory(), authorized, cancelled, organization.Id);
            Console.WriteLine($"Coupons: {authorized.Count} generated, {cancelled.Count} cancelled, saved to {zipPath}");
            return 0;
        }
    }
}
