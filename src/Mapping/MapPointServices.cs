using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace LordeVan.Utilities.MapPointServices
{
    /// <summary>
    /// SOAP client of the MapPoint common service; MapPointCommonServiceSoapNoKeepAlive extends it.
    /// The caller sets Url before a call.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "CommonServiceSoap", Namespace = "http://s.mappoint.net/mappoint-30/")]
    public class CommonServiceSoap : SoapHttpClientProtocol
    {
    }

    /// <summary>
    /// SOAP client of the MapPoint find service; MapPointFindServiceSoapNoKeepAlive extends it.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "FindServiceSoap", Namespace = "http://s.mappoint.net/mappoint-30/")]
    public class FindServiceSoap : SoapHttpClientProtocol
    {
    }

    /// <summary>
    /// SOAP client of the MapPoint route service; MapPointRouteServiceSoapNoKeepAlive extends it.
    /// </summary>
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "RouteServiceSoap", Namespace = "http://s.mappoint.net/mappoint-30/")]
    public class RouteServiceSoap : SoapHttpClientProtocol
    {
    }
}
