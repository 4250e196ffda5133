/*
 * Plain data holder for one reported error and where it came from: ten auto-properties, two of
 * them long and eight strings, with no checks or logic of their own.
 */
namespace LordeVan.Utilities.Logging
{
    using Newtonsoft.Json;

    public class VB6ExceptionMessage
    {
        #region Public Members
        public long errNum { get; set; }
        public string errDesc { get; set; }
        public string errSource { get; set; }
        public string modName { get; set; }
        public string procName { get; set; }
        public long lineNum { get; set; }
        public string sourceApp { get; set; }
        public string appVersion { get; set; }
        public string syradexId { get; set; }
        public string guid { get; set; }
        #endregion
    }
}
