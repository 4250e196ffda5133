using ADODB;
using System.Runtime.InteropServices;

namespace LordeVan.Utilities
{
    [ComVisible(true)]
    [Guid("5E0C2B1D-7A43-4F0E-9C61-2B8D4A7E3F10")]
    internal interface IAccounting
    {
        Recordset ImportQuickbooksARData(string ardata);

        Recordset ImportQuickbooksInvoiceNumbers(string ardata);
    }
}
