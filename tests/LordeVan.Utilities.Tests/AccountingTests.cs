/*
 * Checks Accounting's QuickBooks CSV importers on inline reports. The A/R aging detail must give
 * one recordset row per customer number, with amounts summed into age buckets. The invoice list
 * must keep only invoice rows that name a customer number.
 */
using Xunit;

namespace LordeVan.Utilities.Tests
{
    public class AccountingTests
    {
        /// <summary>
        /// The customer number is the trailing number of the sixth field, so STO254 21 is customer
        /// 21. Each bucket starts at its heading line and is expected to end at its Total line.
        /// </summary>
        private const string Report =
            "A/R Aging Detail\n" +
            "Current\n" +
            ",Invoice,01/15/2026,1001,,STO254 21,,,,100.00\n" +
            "Total Current,,,,,,,,,100.00\n" +
            "1 - 30\n" +
            ",Invoice,12/20/2025,1002,,STO254 21,,,,50.00\n" +
            ",Invoice,12/21/2025,1003,,Acme 22,,,,25.50\n" +
            "Total 1 - 30,,,,,,,,,75.50\n" +
            "31 - 60\n" +
            ",Invoice,11/20/2025,1004,,Acme 22,,,,75.00\n" +
            "Total 31 - 60,,,,,,,,,75.00\n" +
            "61 - 90\n" +
            // An empty total leaves the row one field short.
            ",Invoice,10/01/2025,1006,,Acme 22,,,\n" +
            "Total 61 - 90,,,,,,,,,0.00\n" +
            "> 90\n" +
            ",Invoice,08/01/2025,1005,,Bolt 23,,,,10.00\n";

        [Fact]
        public void ImportQuickbooksARDataGivesOneRowPerCustomerWithCurrentInZeroToThirty()
        {
            var accounting = new Accounting();
            var rs = accounting.ImportQuickbooksARData(Report);

            // Three customers appear, 21, 22 and 23, and the rows must come back in that order.
            Assert.Equal(3, rs.RecordCount);
            rs.MoveFirst();
            Assert.Equal(21, (int)rs.Fields["custid"].Value);
            // Current's 100.00 and the 50.00 of invoice 1002 under 1 - 30 both land in
            // invoices0to30, giving 150.
            Assert.Equal(150m, (decimal)rs.Fields["invoices0to30"].Value);
            Assert.Equal(0m, (decimal)rs.Fields["invoices31to60"].Value);
            rs.MoveNext();
            Assert.Equal(22, (int)rs.Fields["custid"].Value);
            Assert.Equal(25.5m, (decimal)rs.Fields["invoices0to30"].Value);
            Assert.Equal(75m, (decimal)rs.Fields["invoices31to60"].Value);
            // Invoice 1006's short row adds nothing, so customer 22's 61 - 90 bucket stays 0.
            Assert.Equal(0m, (decimal)rs.Fields["invoices61to90"].Value);
            rs.MoveNext();
            Assert.Equal(23, (int)rs.Fields["custid"].Value);
            Assert.Equal(10m, (decimal)rs.Fields["invoicesOver90"].Value);
            // The last bucket had no Total line, so it was read to the end.
            Assert.True(accounting.fileIsTruncated);

            // Adding the missing Total line for > 90 must clear the flag on the same Accounting
            // instance.
            accounting.ImportQuickbooksARData(Report + "Total > 90,,,,,,,,,10.00\n");
            Assert.False(accounting.fileIsTruncated);
        }

        [Fact]
        public void ImportQuickbooksInvoiceNumbersSkipsRowsWithoutACustomerNumber()
        {
            string report =
                "Type,Num\n" +
                ",Invoice,01/15/2026,1001,,STO254 21\n" +
                ",Invoice,01/16/2026,,1002,Acme 22\n" +
                ",Invoice,01/17/2026,1003,,Walk-in customer\n" +
                ",Payment,01/18/2026,1004,,STO254 21\n";

            var rs = new Accounting().ImportQuickbooksInvoiceNumbers(report);

            // Only the first two rows are expected: the walk-in row has no number, and the Payment
            // row is left out as well. Invoice 1002 is read from the fifth field because the
            // fourth is empty.
            Assert.Equal(2, rs.RecordCount);
            rs.MoveFirst();
            Assert.Equal(new[] { 21, 1001 }, new[] { (int)rs.Fields["custid"].Value, (int)rs.Fields["invoiceNumber"].Value });
            rs.MoveNext();
            Assert.Equal(new[] { 22, 1002 }, new[] { (int)rs.Fields["custid"].Value, (int)rs.Fields["invoiceNumber"].Value });
        }
    }
}
