/*
 * Subclasses the MapPoint route SOAP client so that each web request it creates carries the
 * keep-alive choice given to the constructor.
 */
using LordeVan.Utilities.MapPointServices;
using System;
using System.Net;

namespace LordeVan.Utilities.Mapping
{
    class MapPointRouteServiceSoapNoKeepAlive : RouteServiceSoap
    {
        private bool KeepAlive;
        public MapPointRouteServiceSoapNoKeepAlive(bool blnKeepAlive)
        {

            KeepAlive = blnKeepAlive;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            // The cast assumes the base request is an HttpWebRequest, so a non-HTTP URI would
            // throw here.
            WebRequest request = base.GetWebRequest(uri);
            ((HttpWebRequest)request).KeepAlive = KeepAlive;
            return request;
        }
    }
}
