using System;
using System.ComponentModel;

namespace LordeVan.Utilities.BingCommonService
{
    // The event arguments that the asynchronous-call delegates in JaldeTor.cs name. They carry
    // the error, cancellation and user state of a finished call.
    public class GetClientTokenCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetClientTokenCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetCountryRegionInfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetCountryRegionInfoCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetDataSourceInfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetDataSourceInfoCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetEntityTypesCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetEntityTypesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetGreatCircleDistancesCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetGreatCircleDistancesCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetVersionInfoCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetVersionInfoCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }
}
namespace LordeVan.Utilities.BingGeocodeService
{
    public class GeocodeCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GeocodeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class ReverseGeocodeCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ReverseGeocodeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }
}
namespace LordeVan.Utilities.BingRouteService
{
    public class CalculateRouteCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CalculateRouteCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class CalculateRoutesFromMajorRoadsCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CalculateRoutesFromMajorRoadsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }
}
namespace LordeVan.Utilities.CDynePAVService
{
    public class GetCityNamesForZipCodeCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetCityNamesForZipCodeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetCongressionalDistrictByZipCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetCongressionalDistrictByZipCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetIntelligentMailBarcodeCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetIntelligentMailBarcodeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetUrbanizationListForZipCodeCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetUrbanizationListForZipCodeCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetZipCodesForCityAndStateCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetZipCodesForCityAndStateCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetZipCodesForFipsCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetZipCodesForFipsCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class GetZipCodesWithinDistanceCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal GetZipCodesWithinDistanceCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class VerifyAddressAdvancedCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal VerifyAddressAdvancedCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class VerifyAddressCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal VerifyAddressCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }
}
namespace LordeVan.Utilities.MapPointServices
{
    public class CalculateRouteCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CalculateRouteCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class CalculateSimpleRouteCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CalculateSimpleRouteCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }

    public class ConvertToLatLongCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal ConvertToLatLongCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
        }
    }
}
