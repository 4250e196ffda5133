using System.Runtime.InteropServices;

namespace LordeVan.Utilities.CloudUtils
{
    /// <summary>
    /// AzureInstanceConfig has only data members, which COM reaches through its class interface.
    /// </summary>
    [ComVisible(true)]
    [Guid("C2A7F3E8-5B19-4D6C-A0E4-8F3B61D2C975")]
    internal interface IAzureInstanceConfig
    {
    }
}
