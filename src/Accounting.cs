using ADODB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic.FileIO;
using System.Reflection;

namespace LordeVan.Utilities
{
    /// <summary>
    /// Exposed to COM with an auto-dual interface, so the member order and signatures form part of
    /// the contract that COM clients bind to.
    /// </summary>
    [Guid("C03A9FC0-F6C8-448C-B6D5-3FF121E8AD5D")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class Accounting : IAccounting, IDisposable
    {
        /// <summary>
        /// Clean up resources used by this instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Flag used to determine if the file that was imported had the expected last line and therefore wasn't truncated.
        /// </summary>
        public bool fileIsTruncated
        {
            // Set to true only by getQuickbooksInvoiceValues, and only when a bucket is read to
            // the end of the data because its closing total line was never found.
            get;
            set;
        }

        /// <summary>
        /// Public function to import Quickbooks A/R data and return a recordset that can be streamed into the customerARMaster table
        /// </summary>
        /// <param name="ardata">The A/R Data from Quickbooks</param>
        /// <returns>Returns an ADODB recordset that is the modifiedfrom source data</returns>
        public ADODB.Recordset ImportQuickbooksARData(string ardata)
        {
            // If parsing throws, the exception propagates, so a caller never receives this empty
            // recordset.
            ADODB.Recordset returnRs = new Recordset();
            // Reset on every import so the flag reflects only the most recent call.
            this.fileIsTruncated = false;

            try
            {
                string[][] parsedCsv;

                // The whole report is held in memory as UTF-8 bytes, and every row is read before
                // any bucket is scanned. The later scans search the rows by index, so they need
                // the full set of rows at once.
                using (Stream sT = new MemoryStream(Encoding.UTF8.GetBytes(ardata)))
                {
                    List<string[]> myVals = new List<string[]>();

                    // Each call to ReadFields returns one row, which may have any number of
                    // fields. Rows of different lengths are kept as they are, so the later code
                    // must check indexes against each row's own length.
                    TextFieldParser myParser = new TextFieldParser(sT);
                    myParser.TextFieldType = FieldType.Delimited;
                    myParser.Delimiters = new string[1] { "," };
                    while (!myParser.EndOfData)
                    {
                        myVals.Add(myParser.ReadFields());
                    }
                    parsedCsv = myVals.ToArray();
                }

                //Now do dictionary magic
                Dictionary<int, double> invoices0To30 = this.getQuickbooksInvoiceValues(parsedCsv, "1 - 30", "Total 1 - 30");
                // The "Current" bucket is merged into the 1-30 bucket, so invoicesoto30 holds
                // both. For example, 100.00 current plus 50.00 in 1-30 for custid 21 gives 150.00.
                foreach (KeyValuePair<int, double> val in this.getQuickbooksInvoiceValues(parsedCsv, "Current", "Total Current"))
                {
                    if (invoices0To30.ContainsKey(val.Key))
                        invoices0To30[val.Key] += val.Value;
                    else
                        invoices0To30.Add(val.Key, val.Value);
                }
                // Each bucket is searched from the first row that contains its start text.
                // Overlapping start texts would make two buckets read the same rows.
                Dictionary<int, double> invoices31To60 = this.getQuickbooksInvoiceValues(parsedCsv, "31 - 60", "Total 31 - 60");
                Dictionary<int, double> invoices61To90 = this.getQuickbooksInvoiceValues(parsedCsv, "61 - 90", "Total 61 - 90");
                // Only the last bucket may run to the end of the data without its closing total
                // line. When that happens fileIsTruncated is set.
                Dictionary<int, double> invoicesOver90 = this.getQuickbooksInvoiceValues(parsedCsv, "> 90", "Total > 90", true);

                //Now combine them all into superset of all custids
                List<int> allCustIds = new List<int>();
                allCustIds.AddRange(invoices0To30.Keys);
                allCustIds.AddRange(invoices31To60.Keys);
                allCustIds.AddRange(invoices61To90.Keys);
                allCustIds.AddRange(invoicesOver90.Keys);
                // Customers that appear in several buckets produce one row each after Distinct.
                List<int> distinctCustIds = allCustIds.Distinct().ToList();

                //stream into recordset
                ADODB.Recordset providerRs = new Recordset();
                // custid has no adFldIsNullable attribute, so every row must be given a custid
                // value.
                providerRs.Fields.Append("custid", DataTypeEnum.adInteger);
                providerRs.Fields.Append("invoices0to30", DataTypeEnum.adCurrency, 0, FieldAttributeEnum.adFldIsNullable);
                providerRs.Fields.Append("invoices31to60", DataTypeEnum.adCurrency, 0, FieldAttributeEnum.adFldIsNullable);
                providerRs.Fields.Append("invoices61to90", DataTypeEnum.adCurrency, 0, FieldAttributeEnum.adFldIsNullable);
                providerRs.Fields.Append("invoicesOver90", DataTypeEnum.adCurrency, 0, FieldAttributeEnum.adFldIsNullable);
                // Opened with no connection, so the recordset is built in memory and is not tied
                // to any database.
                providerRs.Open(Type.Missing, Type.Missing, CursorTypeEnum.adOpenUnspecified, LockTypeEnum.adLockUnspecified, -1);

                //Append to the recordset
                foreach (int custId in distinctCustIds)
                {
                    providerRs.AddNew();
                    providerRs.Fields["custid"].Value = custId;
                    // A customer with no invoices in a bucket gets 0 rather than null, even though
                    // the fields allow null.
                    providerRs.Fields["invoices0to30"].Value = invoices0To30.ContainsKey(custId) ? invoices0To30[custId] : 0;
                    providerRs.Fields["invoices31to60"].Value = invoices31To60.ContainsKey(custId) ? invoices31To60[custId] : 0;
                    providerRs.Fields["invoices61to90"].Value = invoices61To90.ContainsKey(custId) ? invoices61To90[custId] : 0;
                    providerRs.Fields["invoicesOver90"].Value = invoicesOver90.ContainsKey(custId) ? invoicesOver90[custId] : 0;
                    // Update commits each row before AddNew starts the next one.
                    providerRs.Update();
                }

                returnRs = providerRs;
            }
            catch (Exception)
            {
                throw;
            }

            return returnRs;
        }

        /// <summary>
        /// Function to return a custid - invoice number ADO recordset from the quickbooks inovice report
        /// </summary>
        /// <param name="ardata">The contents of the quickbooks invoice report</param>
        /// <returns>An ADODB recordset of the custid and invoice number</returns>
        public ADODB.Recordset ImportQuickbooksInvoiceNumbers(string ardata)
        {
            // The stream is disposed when the method returns, but the recordset is built in memory
            // and does not depend on it.
            using (Stream sT = new MemoryStream(Encoding.UTF8.GetBytes(ardata)))
            {
                ADODB.Recordset returnRs = new Recordset();
                try
                {
                    TextFieldParser myParser = new TextFieldParser(sT);
                    myParser.TextFieldType = FieldType.Delimited;
                    myParser.Delimiters = new string[1] { "," };

                    //stream into recordset
                    ADODB.Recordset providerRs = new Recordset();
                    providerRs.Fields.Append("custid", DataTypeEnum.adInteger);
                    providerRs.Fields.Append("invoiceNumber", DataTypeEnum.adInteger);
                    providerRs.Open(Type.Missing, Type.Missing, CursorTypeEnum.adOpenUnspecified, LockTypeEnum.adLockUnspecified, -1);
                    while (!myParser.EndOfData)
                    {
                        string[] line = myParser.ReadFields();
                        // A row is treated as an invoice only when its second field equals exactly
                        // "Invoice" and it has at least six fields, so line[5] always exists.
                        if (line.Length > 5 && line[1] == "Invoice")
                        {
                            int custid;
                            // The custid is taken from the last space-separated token of field 5.
                            // For "STO254 21" it is 21. If the token is not a number, TryParse
                            // leaves custid at 0, and that row is skipped.
                            Int32.TryParse(line[5].Split(' ')[line[5].Split(' ').Length - 1].Trim(), out custid);
                            if (custid != 0)
                            {
                                providerRs.AddNew();
                                int invoiceNum;
                                // The invoice number is read from field 3, then from field 4 if
                                // field 3 is not a number. If neither parses, the number is 0.
                                // This covers rows whose fields are shifted by one position.
                                if (!Int32.TryParse(line[3], out invoiceNum)) if (!Int32.TryParse(line[4], out invoiceNum)) invoiceNum = 0;
                                providerRs.Fields["invoiceNumber"].Value = invoiceNum;
                                providerRs.Fields["custid"].Value = custid;
                                providerRs.Update();
                            }
                        }
                    }

                    returnRs = providerRs;
                }
                catch (Exception)
                {
                    throw;
                }

                return returnRs;
            }
        }

        /// <summary>
        /// Returns a dictionary of invoice values parsed from the specified startText and endText
        /// </summary>
        /// <param name="lines">Contents of the ar invoicing file -- must be the report as generated by exporting A/R Aging Detail to Delimited Text file</param>
        /// <param name="startText">The line in the import file delineating the starting point of the value to be extracted</param>
        /// <param name="endText">The line in the import file delineating the end of the value to be extarcted</param>
        /// <param name="readToEndIfEndTimeMissing">Flag indiciating whether or not to read to the end of the file if endtext is missing. This is a "hack" to work around quickbooks inconsistent report headers and should ONLY be applied to known formats</param>
        /// <returns>Returns a dictionary of bucket values where the key is the custid and the value is the total amount of invoices in the specified bucket</returns>
        private Dictionary<int, double> getQuickbooksInvoiceValues(string[][] lines, string startText, string endText, bool readToEndIfEndTextMissing = false)
        {
            Dictionary<int, double> returnDict = new Dictionary<int, double>();
            try
            {
                int startIndex = 0, endIndex = 0;
                startIndex = this.getIndexOfString(lines, startText);
                if (startIndex != -1)
                {
                    // The search for the end text starts at the start row. If the start and end
                    // text overlap, the end can be matched on the start row itself.
                    endIndex = this.getIndexOfString(lines, endText, startIndex);

                    // When the end text is missing and read-to-end is not allowed, endIndex stays
                    // -1, the loop never runs, and the bucket is empty. This is a
                    // non-short-circuit &, so both sides are always evaluated.
                    if (endIndex == -1 & readToEndIfEndTextMissing)
                    {
                        endIndex = lines.Length - 1;
                        this.fileIsTruncated = true;
                    }

                    // The range includes both the start row and the end row.
                    for (int i = startIndex; i <= endIndex; i++)
                    {
                        // Contains here is LINQ on the string array, so it tests for a field that
                        // equals "Invoice" exactly, not a substring. The row must also have at
                        // least six fields; a row without the tenth field has a total of 0.
                        if (lines[i].Length > 5 && lines[i].Contains("Invoice"))
                        {
                            string[] invoiceLine = lines[i];
                            int custid;
                            //the 5th index should have a double like this and we need the string after the last space
                            //we don't call the parser like this because some line valus have this value empty and the array is one short. this "fixes" it and is easier to handle. it will give a 0 if empty
                            //21 - STO254 -- so shortnames are in the second position
                            Int32.TryParse(invoiceLine[5].Split(' ')[invoiceLine[5].Split(' ').Length - 1].Trim(), out custid);
                            if (custid != 0)
                            {
                                double total;
                                //the 9th field seems to have the invoice total in it. check all combinations though
                                Double.TryParse(invoiceLine.Length > 9 ? invoiceLine[9] : null, out total);
                                if (returnDict.ContainsKey(custid))
                                {
                                    returnDict[custid] += total;
                                }
                                else
                                {
                                    returnDict.Add(custid, total);
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }

            return returnDict;
        }

        /// <summary>
        /// Returns the 0 index of the string in the invoice that matches the string. This validates the invoice contains the passed in string
        /// </summary>
        /// <param name="lines">The invoice text</param>
        /// <param name="text">The text that is being checked for</param>
        /// <returns></returns>
        private int getIndexOfString(string[][] lines, string text, int iStart = 0)
        {
            int retIndex = -1;
            try
            {
                for (int i = iStart; i < lines.Length; i++)
                {
                    // The match is a substring test on the first field only. "Total Current" also
                    // contains "Current", so the first row that matches wins. Searching start text
                    // first and end text from that point relies on this order.
                    if (lines[i][0].Contains(text))
                    {
                        retIndex = i;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return retIndex;
        }
    }
}
