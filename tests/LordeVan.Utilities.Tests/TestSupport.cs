using System.Net;
using System.Net.Sockets;
using ADODB;

namespace LordeVan.Utilities.Tests
{
    internal static class TestSupport
    {
        /// <summary>
        /// A loopback port that nothing listens on at the moment of the call.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// An open in-memory recordset with the given fields and rows, as a caller builds one.
        /// </summary>
        public static Recordset Recordset(string[] names, DataTypeEnum[] types, params object[][] rows)
        {
            var rs = new Recordset();
            for (int i = 0; i < names.Length; i++)
            {
                rs.Fields.Append(names[i], types[i], -1);
                if (types[i] == DataTypeEnum.adDecimal)
                {
                    rs.Fields[names[i]].NumericScale = 2;
                }
            }
            rs.Open();
            foreach (object[] row in rows)
            {
                rs.AddNew();
                for (int i = 0; i < names.Length; i++)
                {
                    rs.Fields[i].Value = row[i];
                }
                rs.Update();
            }
            return rs;
        }
    }
}
