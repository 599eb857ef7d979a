/*
 * Sales total and count for one date and situation; GetSaleSummary sets Type from Situation after
 * loading.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess
{
    public enum SaleType
    {
        Paid,
        Canceled
    }

    public class SaleSummary
    {
        public DateTime Date { get; set; }
        public double Value { get; set; }
        public SaleType Type { get; set; }
        public string Situation { get; set; }
        public int Quantity { get; set; }
    }
}
