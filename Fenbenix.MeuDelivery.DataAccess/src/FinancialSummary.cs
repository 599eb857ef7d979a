/*
 * A date paired with decimal billing and profit totals.
 */
using System;

namespace Fenbenix.MeuDelivery.DataAccess
{
    public class FinancialSummary
    {
        public DateTime Date { get; set; }
        public decimal BillingValue { get; set; }
        public decimal ProfitValue { get; set; }
    }
}
