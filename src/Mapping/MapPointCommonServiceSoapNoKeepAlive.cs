/*
 * Wraps the generated common-service SOAP client so each HTTP request it sends uses the keep-alive
 * value given to the constructor.
 */
using System;
using System.Net;
using LordeVan.Utilities.MapPointServices;

namespace LordeVan.Utilities.Mapping
{
    internal class MapPointCommonServiceSoapNoKeepAlive : CommonServiceSoap
    {
        private bool KeepAlive;

        public MapPointCommonServiceSoapNoKeepAlive(bool blnKeepAlive)
        {
            KeepAlive = blnKeepAlive;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            // The cast throws for a URI whose scheme does not produce an HttpWebRequest.
            WebRequest objRequest = base.GetWebRequest(uri);
            ((HttpWebRequest)(objRequest)).KeepAlive = KeepAlive;
            return objRequest;
        }
    }
}
