using ADODB;
using log4net;
using log4net.Config;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using Microsoft.VisualBasic.CompilerServices;
using Svg;
using System;
using System.CodeDom.Compiler;
using System.Data.Common;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Timers;
using System.Web;
using System.Web.Services.Protocols;
using System.Web.UI.WebControls;
using System.Xml;
using System.Xml.Serialization;

namespace LordeVan.Utilities.BingCommonService
{
    [XmlType(Namespace = "http://s.mappoint.net/mappoint-30/")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    [Flags]
    public enum DataSourceCapability
    {
        CanDrawMaps = 1,
        CanFindPlaces = 2,
        CanFindNearby = 4,
        CanRoute = 8,
        CanFindAddress = 16,
        HasIcons = 32,
        DataServiceQuery = 64
    }

    [XmlType(Namespace = "http://s.mappoint.net/mappoint-30/")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum DistanceUnit
    {
        Kilometer,
        Mile
    }

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetClientTokenCompletedEventHandler(object sender, GetClientTokenCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetCountryRegionInfoCompletedEventHandler(object sender, GetCountryRegionInfoCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetDataSourceInfoCompletedEventHandler(object sender, GetDataSourceInfoCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetEntityTypesCompletedEventHandler(object sender, GetEntityTypesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetGreatCircleDistancesCompletedEventHandler(object sender, GetGreatCircleDistancesCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetVersionInfoCompletedEventHandler(object sender, GetVersionInfoCompletedEventArgs e);
}
namespace LordeVan.Utilities.BingGeocodeService
{
    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum AuthenticationResultCode
    {
        None,
        NoCredentials,
        ValidCredentials,
        InvalidCredentials,
        CredentialsExpired,
        NotAuthorized
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum Confidence
    {
        High,
        Medium,
        Low
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum DeviceType
    {
        Desktop,
        Mobile
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum DistanceUnit
    {
        Kilometer,
        Mile
    }

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GeocodeCompletedEventHandler(object sender, GeocodeCompletedEventArgs e);

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum ResponseStatusCode
    {
        Success,
        BadRequest,
        ServerError
    }

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void ReverseGeocodeCompletedEventHandler(object sender, ReverseGeocodeCompletedEventArgs e);
}
namespace LordeVan.Utilities.BingRouteService
{
    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum AuthenticationResultCode
    {
        None,
        NoCredentials,
        ValidCredentials,
        InvalidCredentials,
        CredentialsExpired,
        NotAuthorized
    }

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void CalculateRouteCompletedEventHandler(object sender, CalculateRouteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void CalculateRoutesFromMajorRoadsCompletedEventHandler(object sender, CalculateRoutesFromMajorRoadsCompletedEventArgs e);

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum Confidence
    {
        High,
        Medium,
        Low
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum DeviceType
    {
        Desktop,
        Mobile
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum DistanceUnit
    {
        Kilometer,
        Mile
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/route")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum ItineraryItemHintType
    {
        PreviousIntersection,
        NextIntersection,
        Landmark
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/route")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum ItineraryWarningSeverity
    {
        None,
        LowImpact,
        Minor,
        Moderate,
        Serious
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/common")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum ResponseStatusCode
    {
        Success,
        BadRequest,
        ServerError
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/route")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum RouteOptimization
    {
        MinimizeTime,
        MinimizeDistance
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/route")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum RoutePathType
    {
        None,
        Points
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/route")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum TrafficUsage
    {
        None,
        TrafficBasedTime,
        TrafficBasedRouteAndTime
    }

    [XmlType(Namespace = "http://dev.virtualearth.net/webservices/v1/route")]
    [GeneratedCode("System.Xml", "4.8.3761.0")]
    [Serializable]
    public enum TravelMode
    {
        Driving,
        Walking
    }
}
namespace LordeVan.Utilities.CDynePAVService
{
    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetCityNamesForZipCodeCompletedEventHandler(object sender, GetCityNamesForZipCodeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetCongressionalDistrictByZipCompletedEventHandler(object sender, GetCongressionalDistrictByZipCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetIntelligentMailBarcodeCompletedEventHandler(object sender, GetIntelligentMailBarcodeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetUrbanizationListForZipCodeCompletedEventHandler(object sender, GetUrbanizationListForZipCodeCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetZipCodesForCityAndStateCompletedEventHandler(object sender, GetZipCodesForCityAndStateCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetZipCodesForFipsCompletedEventHandler(object sender, GetZipCodesForFipsCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void GetZipCodesWithinDistanceCompletedEventHandler(object sender, GetZipCodesWithinDistanceCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void VerifyAddressAdvancedCompletedEventHandler(object sender, VerifyAddressAdvancedCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void VerifyAddressCompletedEventHandler(object sender, VerifyAddressCompletedEventArgs e);
}
namespace LordeVan.Utilities.MapPointServices
{
    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void CalculateRouteCompletedEventHandler(object sender, CalculateRouteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void CalculateSimpleRouteCompletedEventHandler(object sender, CalculateSimpleRouteCompletedEventArgs e);

    [GeneratedCode("System.Web.Services", "4.8.3761.0")]
    public delegate void ConvertToLatLongCompletedEventHandler(object sender, ConvertToLatLongCompletedEventArgs e);
}
namespace LordeVan.Utilities.CloudUtils
{
    [ComVisible(true)]
    [Guid("ADE85FFE-0821-42BD-8CE0-E60B33500735")]
    internal interface IAzureConfig
    {
        string ToJSON();

        AzureInstanceConfig getInstanceConfig(string cxtid);
    }

    [ComVisible(true)]
    [Guid("8B5BFAAC-132E-4B3C-8856-5DBE17CE5DFF")]
    internal interface IAzureUtilities
    {
        void LoadConfig(string path);
    }

    [Guid("3B8E8E37-3B6B-4cda-9A47-DED0D1D11812")]
    [ComVisible(true)]
    internal interface ICloudFileTransfer
    {
        void pushPdfToRDPClient(ref byte[] pdfBytes);

        void pushFileToRDPClient(ref byte[] fileBytes, string fileName, bool autoSaveAndLaunch);

        bool testCloudTransferCapabilities();

        void OpenInBrowserOnRDPClient(string url);
    }
}
namespace LordeVan.Utilities.JSON
{
    [ComVisible(true)]
    [Guid("8B5BFAAC-132E-4B3C-8856-5DBE07CE6DFF")]
    internal interface IJSONutils
    {
        void addDictionaryPair(string key, string value);

        void resetDictionary();

        string DictionaryToJSON();

        void JSONtoDictionary(string json);

        string getDictionaryValue(string key);

        string getDictionaryValueByIndex(int index);

        int getDictionaryCount();

        string MiscDatatoJSON(Recordset rs);

        Recordset JSONtoMiscData(string JSON);

        T deserializeJSON<T>(string json);
    }
}
namespace LordeVan.Utilities.JavaScript
{
    [ComVisible(true)]
    [Guid("8B5B52AC-132E-4B3C-8856-5DBE47CE6DFF")]
    internal interface IJavascriptProcessing
    {
        void processJS(string jsScript, params object[] inObjects);

        void processJSVB6(string jsScript, object inObject0, object inObject1 = null, object inObject2 = null, object inObject3 = null);
    }
}
namespace LordeVan.Utilities.Logging
{
    [ComVisible(true)]
    [Guid("88DBFAAC-132E-5252-5252-5DBE17CE5DFF")]
    internal interface ISyradexLogging
    {
        void LogVB6(int errNum, string errDesc, string errSource, string modName, string procName, int lineNum, string sourceApp, [Optional][DefaultParameterValue("")] string appVersion, [Optional][DefaultParameterValue("")] string syradexId, [Optional][DefaultParameterValue("")] string guid, [Optional][DefaultParameterValue("ERROR")] string LogType);
    }
}
