/*
 * Client row returned by GetActiveClients. LastOrderDate, OrdersCount and OrdersTotal are the
 * latest date, the count and the sum over that client's orders.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess.DTO
{
    public class Client
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Neighbourhood { get; set; }
        public string City { get; set; }
        public string CPF { get; set; }
        public DateTime LastOrderDate { get; set; }
        public ushort OrdersCount { get; set; }
        public decimal OrdersTotal { get; set; }
    }
}
