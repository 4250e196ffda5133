/*
 * Reads application settings from a shared configuration file under the machine-wide application
 * data folder and returns typed values, falling back to caller-supplied defaults. It also builds
 * licensing service URLs from those settings. GetAppSettings finds the file through
 * getMainInstallPath and opens it on each call, returning null when the folder or file is absent;
 * the three getConfigSetting overloads then fall back to their defaults. The int overload can also
 * enforce an inclusive range, which the optimization getters use with the range constants declared
 * here. GetNextStopLicensingURL joins protocol, domain, service path and a per-endpoint path
 * through the AppendURI extension method.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using Microsoft.Win32;
using System.Web.Configuration;
using System.Web;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.IO;
using log4net;

namespace LordeVan.Utilities
{
    /// <summary>
    /// Every member is static, and the class also hosts the AppendURI extension method, which C#
    /// allows only in a static non-generic class.
    /// </summary>
    public static class ConfigUtility
    {
        #region Constants
        /// <summary>
        /// Selects which endpoint path GetNextStopLicensingURL reads; each member maps to one key
        /// and default pair in that method's switch.
        /// </summary>
        public enum PATHTYPE
        {
            WebService,
            StreetValidation,
            Distance,
            CustomerLoginAudit,
            ApiUsageAudit,
            ImportUsageAudit
        }
        // config keys
        public static readonly string NEXTSTOP_LICENSING_PROTOCOL_KEY = "nextstopLicensingProtocol";
        /// <summary>
        /// The *_KEY strings are setting names looked up in the appSettings file; a name that is
        /// not present there makes getConfigSetting return the caller's default.
        /// </summary>
        public static readonly string NEXTSTOP_LICENSING_DOMAIN_KEY = "nextstopLicensingDomain";
        public static readonly string NEXTSTOP_LICENSING_WEB_SERVICE_PATH_KEY = "nextstopLicensingWebServicePath";
        public static readonly string NEXTSTOP_LICENSING_DISTANCE_PATH_KEY = "nextstopLicensingDistancePath";
        public static readonly string NEXTSTOP_LICENSING_VALIDATION_PATH_KEY = "nextstopLicensingStreetValidationPath";
        public static readonly string NEXTSTOP_LICENSING_CUSTOMER_LOGIN_AUDIT_KEY = "nextstopLicensingCustomerLoginAudit";
        public static readonly string NEXTSTOP_LICENSING_API_USAGE_AUDIT_KEY = "nextstopLicensingApiUsageAudit";
        public static readonly string NEXTSTOP_LICENSING_IMPORT_USAGE_AUDIT_KEY = "nextstopLicensingImportUsageAudit";

        public static readonly string DEBUG_SERVER_KEY = "DebugServer";

        /// <summary>
        /// These keys pair with the DEFAULT_GOOGLE_* values below; the distance key's default is a
        /// whole URL with format slots rather than a path.
        /// </summary>
        public static readonly string GOOGLE_HOST_KEY = "googleHost";
        public static readonly string GOOGLE_DIRECTIONS_PATH_KEY = "directionsPath";
        public static readonly string GOOGLE_VALIDATION_PATH_KEY = "validationPath";
        public static readonly string GOOGLE_DISTANCE_PATH_KEY = "googleMapsDistanceApiUrl";

        public static readonly string MIN_APP_VERSION_KEY = "minAppVersion";
        public static readonly string CUR_APP_VERSION_KEY = "curAppVersion";
        public static readonly string APP_URL_IOS_KEY = "appUrlIos";
        public static readonly string APP_URL_ANDROID_KEY = "appUrlAndroid";

        public static readonly string XD_USER_TIMEOUT_MINUTES_KEY = "XDUserTimeoutMinutes";

        public static readonly string ENABLE_CACHING_KEY = "EnableCaching";
        public static readonly string PROFILE_LIFESPAN_CACHE_KEY = "ProfileCacheLifespan";

        /// <summary>
        /// The matching defaults and inclusive ranges for these two settings are declared further
        /// down: 300000 within 0 to 600000, and 1000 within 0 to 2000.
        /// </summary>
        public static readonly string API_AUDIT_BATCH_TIMER_FREQUENCY_MILLIS_KEY = "ApiAuditBatchTimerFrequencyMillis";
        public static readonly string API_AUDIT_MAX_BATCH_SIZE_KEY = "ApiAuditMaxBatchSize";

        public static readonly string CXTWCF_SERVICE_PATH_KEY = "cxtwcfServicePath";
        public static readonly string CXTWCF_CACHE_INVALIDATION_PATH_KEY = "cxtwcfCacheInvalidationPath";

        public static readonly string RECAPTCHA_VERIFICATION_ADDRESS_KEY = "reCaptchaVerificationAddress";
        public static readonly string RECAPTCHA_SECRET_KEY_KEY = "reCaptchaSecretKey";

        public static readonly string ACTIVE_REPORTS_SERVICE_URL_KEY = "ActiveReportsServiceURL";
        public static readonly string ACTIVE_REPORTS_SERVICE_RECORD_PDF_PATH_KEY = "ActiveReportsServiceReportPdfPath";
        public static readonly string ACTIVE_REPORTS_SERVICE_INVOICE_PDF_PATH_KEY = "ActiveReportsServiceInvoicePdfPath";
        public static readonly string ACTIVE_REPORTS_SERVICE_DATASET_BYTE_PATH_KEY = "ActiveReportsServiceDatasetBytesPath";
        public static readonly string ACTIVE_REPORTS_SERVICE_RETRIES_KEY = "ActiveReportsServiceRetries";

        public static readonly string QB_INTEGRATION_SERVICE_URL_KEY = "QbIntegrationServiceURL";
        public static readonly string QB_INTEGRATION_SERVICE_AUTHORIZEQBCALL_PATH_KEY = "QbIntegrationServiceAuthorizeQbCallPath";
        public static readonly string QB_INTEGRATION_SERVICE_REVOKECALL_PATH_KEY = "QbIntegrationServiceRevokeCallPath";
        public static readonly string QB_INTEGRATION_SERVICE_RETRIES_KEY = "QbIntegrationServiceRetries";
        /// <summary>
        /// Unlike most names here, these two lack the _KEY suffix but are still setting names, read
        /// by GetMaxAllowedOrdersForOptimization and GetMaxAllowedStopsForOptimization.
        /// </summary>
        public static readonly string MAX_ALLOWED_ORDERS_FOR_OPTIMIZATION = "MaxAllowedOrdersForOptimization";
        public static readonly string MAX_ALLOWED_STOPS_FOR_OPTIMIZATION = "MaxAllowedStopsForOptimization";

        public static readonly string ADVANCED_FIND_PROTOCOL_KEY = "advancedFindProtocol";
        public static readonly string ADVANCED_FIND_DOMAIN_KEY = "advancedFindDomain";
        public static readonly string ADVANCED_FIND_WEB_SERVICE_PATH_KEY = "advancedFindWebServicePath";

        public static readonly string IP_CHECK_API_PROTOCOL_KEY = "ipCheckApiProtocol";
        public static readonly string IP_CHECK_API_DOMAIN_KEY = "ipCheckApiDomain";
        public static readonly string IP_CHECK_API_PATH_KEY = "ipCheckApiPath";

        /// <summary>
        /// The stored setting name differs from the constant's name, so the config file must use
        /// the string value.
        /// </summary>
        public static readonly string LOG_EXCEPTIONS_AS_ERRORS_KEY = "LogAllExceptions";

        public static readonly string BULK_ORDER_RERATE_MAX_PARALLELISM_KEY = "BulkOrderRerateMaxParallelism";
        public static readonly string BULK_ROUTE_STOP_RERATE_MAX_PARALLELISM_KEY = "BulkRouteStopRerateMaxParallelism";

        public static readonly string ENABLE_THROTTLING_KEY = "EnableThrottling";              // Global - User - Customer
        public static readonly string ENABLE_ANON_THROTTLING_KEY = "EnableAnonThrottling";     // Anon users
        public static readonly string ENABLE_WIDGET_THROTTLING_KEY = "EnableWidgetQueryThrottling";

        public static readonly string CLOUD_DOMAIN_KEY = "CloudDomain";

        /// <summary>
        /// Per-user and global widget limits come in four windows each, from second to day; this
        /// class declares no defaults for them.
        /// </summary>
        public static readonly string MAX_WIDGET_API_CALLS_PER_SEC_KEY_USER = "MaxWidgetAPICallsPerSecondPerUser";
        public static readonly string MAX_WIDGET_API_CALLS_PER_MIN_KEY_USER = "MaxWidgetAPICallsPerMinutePerUser";
        public static readonly string MAX_WIDGET_API_CALLS_PER_HOUR_KEY_USER = "MaxWidgetAPICallsPerHourPerUser";
        public static readonly string MAX_WIDGET_API_CALLS_PER_DAY_KEY_USER = "MaxWidgetAPICallsPerDayPerUser";

        public static readonly string MAX_WIDGET_API_CALLS_PER_SEC_KEY_GLOBAL = "MaxWidgetAPICallsPerSecondGlobal";
        public static readonly string MAX_WIDGET_API_CALLS_PER_MIN_KEY_GLOBAL = "MaxWidgetAPICallsPerMinuteGlobal";
        public static readonly string MAX_WIDGET_API_CALLS_PER_HOUR_KEY_GLOBAL = "MaxWidgetAPICallsPerHourGlobal";
        public static readonly string MAX_WIDGET_API_CALLS_PER_DAY_KEY_GLOBAL = "MaxWidgetAPICallsPerDayGlobal";

        /// <summary>
        /// The configured names carry no login part despite the constant prefix, so the file must
        /// use these string values.
        /// </summary>
        public static readonly string MAX_LOGIN_API_CALLS_PER_SEC_KEY = "MaxAPICallsPerSecond";
        public static readonly string MAX_LOGIN_API_CALLS_PER_MIN_KEY = "MaxAPICallsPerMinute";
        public static readonly string MAX_LOGIN_API_CALLS_PER_HOUR_KEY = "MaxAPICallsPerHour";
        public static readonly string MAX_LOGIN_API_CALLS_PER_DAY_KEY = "MaxAPICallsPerDay";

        // default values
        public static readonly string DEFAULT_NEXTSTOP_LICENSING_PROTOCOL = "https";
        public static readonly string DEFAULT_NEXTSTOP_LICENSING_DOMAIN = "licensing.hosted.example";
        public static readonly string DEFAULT_NEXTSTOP_LICENSING_WEB_SERVICE_PATH = "/NextstopLicensing/NextstopLicensing.svc";
        public static readonly string DEFAULT_NEXTSTOP_LICENSING_DISTANCE_PATH = "/Distance";
        public static readonly string DEFAULT_NEXTSTOP_LICENSING_STREET_VALIDATION_PATH = "/Validation/StreetAddress";
        public static readonly string DEFAULT_NEXTSTOP_LICENSING_CUSTOMER_LOGIN_AUDIT = "/Customer/Audit";
        public static readonly string DEFAULT_NEXTSTOP_LICENSING_API_USAGE_AUDIT_PATH = "/Audit/ApiUsage";
        public static readonly string DEFAULT_NEXTSTOP_LICENCINE_IMPORT_USAGE_AUDIT_PATH = "/Audit/ImportUsage";

        public static readonly string DEFAULT_GOOGLE_DOMAIN = "maps.googleapis.com";
        public static readonly string DEFAULT_GOOGLE_DIRECTIONS_PATH = "/maps/api/directions/json";
        public static readonly string DEFAULT_GOOGLE_VALIDATION_PATH = "/maps/api/geocode/json";
        /// <summary>
        /// A composite format string for String.Format with five slots, filled in order as origins,
        /// destinations, mode, language and units.
        /// </summary>
        public static readonly string DEFAULT_GOOGLE_DISTANCE_PATH = "https://maps.googleapis.com/maps/api/distancematrix/json?origins={0}&destinations={1}&mode={2}&language={3}&units={4}&key=YOUR_GOOGLE_MAPS_API_KEY";

		/// <summary>
		/// App version defaults are plain strings; nothing in this class compares them.
		/// </summary>
		public static readonly string DEFAULT_MIN_VERSION = "2.0.0";
		public static readonly string DEFAULT_CUR_VERSION = "2.0.0";
		public static readonly string DEFAULT_APP_URL_IOS = "itms-apps://itunes.apple.com/us/app/idYOUR_IOS_APP_ID";
		public static readonly string DEFAULT_APP_URL_ANDROID = "market://details?id=YOUR_ANDROID_APP_ID";

        /// <summary>
        /// Falls inside XD_USER_TIMEOUT_MINUTES_RANGE (0 to 120), so passing both to the int
        /// overload returns 60 when the key is absent or out of range.
        /// </summary>
        public static readonly int DEFAULT_XD_USER_TIMEOUT_MINUTES = 60;

        public static readonly int DEFAULT_API_AUDIT_BATCH_TIMER_FREQUENCY_MILLIS = 300000;
        public static readonly int DEFAULT_API_AUDIT_MAX_BATCH_SIZE = 1000;

        public static readonly string DEFAULT_CXTWCF_SERVICE_PATH = "/SyradexWebService/CXTWCF.svc";
        /// <summary>
        /// The {0} slot must be filled through String.Format before the path is used.
        /// </summary>
        public static readonly string DEFAULT_CXTWCF_CACHE_INVALIDATION_PATH = "/v1/Cache/{0}";
        
        public static readonly string DEFAULT_RECAPTCHA_VERIFICATION_ADDRESS = "https://www.google.com/recaptcha/api/siteverify";
        public static readonly string DEFAULT_RECAPTCHA_SECRET_KEY = "YOUR_RECAPTCHA_SECRET_KEY";
        public static readonly string DEFAULT_ACTIVE_REPORTS_SERVICE_URL = "https://reports.vendor.example/ActiveReportsWCFService.svc";
        public static readonly string DEFAULT_QB_INTEGRATION_SERVICE_URL = "https://accountingsync.vendor.example";
        /// <summary>
        /// Retry counts have no range constant, so the int overload accepts any parsed value for
        /// them unless a range is supplied.
        /// </summary>
        public static readonly int DEFAULT_ACTIVE_REPORTS_RETRIES = 3;
        public static readonly int DEFAULT_QB_INTEGRATION_RETRIES = 3;
        public static readonly string DEFAULT_QB_INTEGRATION_SERVICE_AUTHORIZEQBCALL_PATH = "/v1/Authorize";
        public static readonly string DEFAULT_QB_INTEGRATION_SERVICE_REVOKECALL_PATH = "/v1/Revoke";
        public static readonly string DEFAULT_ACTIVE_REPORTS_SERVICE_RECORD_PDF_PATH = "/v2/GenerateRpxReportPdf";
        public static readonly string DEFAULT_ACTIVE_REPORTS_SERVICE_INVOICE_PDF_PATH = "/v2/GenerateInvoiceRpxPdf";
        public static readonly string DEFAULT_ACTIVE_REPORTS_SERVICE_DATASET_BYTE_PATH = "/v2/RecordsetByteFromDataTable";
        /// <summary>
        /// Each of these defaults sits inside its range below, 75 within 0 to 200 and 40 within 0
        /// to 100, so an out-of-range setting reverts to a value that is itself in range.
        /// </summary>
        public static readonly int DEFAULT_MAX_ALLOWED_STOPS_FOR_OPTIMIZATION = 75;
        public static readonly int DEFAULT_MAX_ALLOWED_ORDERS_FOR_OPTIMIZATION = 40;
        public static readonly string DEFAULT_ADVANCED_FIND_PROTOCOL = "http";
        public static readonly string DEFAULT_ADVANCED_FIND_DOMAIN = "advancedfind.service.example";
        public static readonly string DEFAULT_ADVANCED_FIND_WEB_SERVICE_PATH = "/LKWS.asp";
        public static readonly string DEFAULT_IP_CHECK_API_PROTOCOL = "https";
        public static readonly string DEFAULT_IP_CHECK_API_DOMAIN = "api.ipify.org";
        public static readonly string DEFAULT_IP_CHECK_API_PATH = "";
        public static readonly bool DEFAULT_LOG_EXCEPTIONS_AS_ERRORS = false;

        public static readonly bool DEFAULT_ANON_THROTTLING_ENABLED = true;
        public static readonly bool DEFAULT_WIDGET_THROTTLING_ENABLED = false;

        public static readonly string DEFAULT_CLOUD_DOMAIN = "vendor.example";

        // these are just constant values (vs config) so don't really need the *_RANGE suffix
        public static readonly Tuple<int, int> XD_USER_TIMEOUT_MINUTES_RANGE = new Tuple<int, int>(0, 120);

        /// <summary>
        /// Ranges are inclusive at both ends because getConfigSetting rejects only values below
        /// Item1 or above Item2: a configured 600000 is accepted, while 600001 reverts to the
        /// default.
        /// </summary>
        public static readonly Tuple<int, int> API_AUDIT_BATCH_TIMER_FREQUENCY_MILLIS_RANGE = new Tuple<int, int>(0, 600000);
        public static readonly Tuple<int, int> API_AUDIT_MAX_BATCH_SIZE_RANGE = new Tuple<int, int>(0, 2000);
        public static readonly Tuple<int, int> MAX_ALLOWED_STOPS_FOR_OPTIMIZATION_RANGE = new Tuple<int, int>(0, 200);
        public static readonly Tuple<int, int> MAX_ALLOWED_ORDERS_FOR_OPTIMIZATION_RANGE = new Tuple<int, int>(0, 100);
        /// <summary>
        /// Parallelism ranges start at 1, so a configured 0 reverts to the default of 4 declared
        /// below.
        /// </summary>
        public static readonly Tuple<int, int> MAX_ALLOWED_MAX_PARALLELISM_RANGE_FOR_ORDER_RERATE = new Tuple<int, int>(1, 100);
        public static readonly Tuple<int, int> MAX_ALLOWED_MAX_PARALLELISM_RANGE_FOR_ROUTE_STOP_RERATE = new Tuple<int, int>(1, 100);

        public static readonly string DEFAULT_MASTERKEY = @"SOFTWARE\Alrora Technology";
        /// <summary>
        /// File name that GetAppSettings joins to the Configuration folder to form the full
        /// settings file path.
        /// </summary>
        public static readonly string DEFAULT_APP_CONFIG_FILE_LOCATION = @"JaldeTor.appSettings.config";

        public static readonly int DEFAULT_BULK_ORDER_RERATE_MAX_PARALLELISM = 4;
        public static readonly int DEFAULT_BULK_ROUTE_STOP_RERATE_MAX_PARALLELISM = 4;
        #endregion Constants

        /// <summary>
        /// One logger shared by the config readers; the two optimization getters fetch their own
        /// logger for the same type instead.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConfigUtility));

        private static ILog Log
        {
            get
            {
                return _log;
            }
        }

        /// <summary>
        /// Recomputed and overwritten on every getMainInstallPath call, so it holds the last base
        /// folder computed rather than a cached value.
        /// </summary>
        private static String _mainInstallationLocation = String.Empty;

        /// <summary>
        /// Round-trips the default through the string overload. defaultValue.ToString() gives
        /// "True" or "False", which bool.TryParse accepts, so a missing key returns the default
        /// unchanged. A stored value that bool.TryParse rejects, such as "yes" or "1", also falls
        /// back to the default, while "true" in any letter case parses.
        /// </summary>
        public static bool getConfigSetting(string key, bool defaultValue)
        {
            bool parsedValue;
            if (!bool.TryParse(ConfigUtility.getConfigSetting(key, defaultValue.ToString()), out parsedValue))
            {
                return defaultValue;
            }

            return parsedValue;
        }

        /// <summary>
        /// Returns the stored text for a present key as is, even when it is empty. For a missing
        /// key or missing file, a null default becomes String.Empty. If reading throws, the error
        /// is logged and the original default, which may be null, is returned.
        /// </summary>
        public static string getConfigSetting(string key, string defaultValue)
        {
            string retVal = defaultValue;
            try
            {
                // read the config setting (if it exists)
                KeyValueConfigurationCollection appSettings = GetAppSettings();
                if (appSettings != null)
                    retVal = appSettings.AllKeys.Contains(key) ? appSettings[key].Value
                                                               : (defaultValue != null ? defaultValue : String.Empty);
                else
                    retVal = defaultValue != null ? defaultValue : String.Empty;
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            return retVal;
        }

        /// <summary>
        /// Reads an integer setting. An absent key or file returns defaultValue without any range
        /// check. A present key is parsed, and when a range is given, a result outside [Item1,
        /// Item2] is logged and replaced by defaultValue. Example: with range (1, 100) and default
        /// 4, a stored "250" logs an error and returns 4, while a stored "12" returns 12.
        /// </summary>
        public static int getConfigSetting(string key, int defaultValue, Tuple<int, int> range = null)
        {
            int retVal = defaultValue;
            try
            {
                KeyValueConfigurationCollection appSettings = GetAppSettings();
                if (appSettings != null && appSettings.AllKeys.Contains(key))
                {
                    int parsedVal;
                    // A value that is not a number falls back to the default.
                    if (!Int32.TryParse(appSettings[key].Value, out parsedVal))
                    {
                        parsedVal = defaultValue;
                    }
                    // Runs after the parse fallback, so an unparseable value becomes the default
                    // and is then range-checked itself; a default outside the range is logged but
                    // still returned.
                    if (range != null)
                    {
                        if (parsedVal < range.Item1 || parsedVal > range.Item2)
                        {
                            // value is out of specified range so just use the default value and log
                            Log.Error("Config " + key + " was set out of range. Reverted to default value. " +
                                      String.Format("Set value: {0}, range: [{1}, {2}], default value: {3}.",
                                                    parsedVal, range.Item1, range.Item2, defaultValue));
                            // retVal still holds defaultValue here, so this returns the default
                            // rather than the rejected value.
                            return retVal;
                        }
                    }
                    retVal = parsedVal;
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            return retVal;
        }

        /// <summary>
        /// Opens the settings file afresh on every call with no caching, so edits to the file apply
        /// to the next read. Returns null when the Configuration folder or the file is absent, and
        /// each getConfigSetting overload treats null as a signal to use its default. Exceptions
        /// from opening the file propagate to those callers, which catch and log them.
        /// </summary>
        private static KeyValueConfigurationCollection GetAppSettings()
        {
            KeyValueConfigurationCollection settings = null;

            // this is the location agreed on by all our applications for setting custom appSettings
            String CONFIGURATION = "Configuration";

            String configDir = getMainInstallPath(CONFIGURATION);
            // getMainInstallPath discards directory creation errors, so the folder's existence is
            // checked here before use.
            if (!String.IsNullOrWhiteSpace(configDir) && Directory.Exists(configDir))
            {
                String configFileLocation = Path.Combine(configDir, DEFAULT_APP_CONFIG_FILE_LOCATION);
                if (File.Exists(configFileLocation))
                {
                    var map = new ExeConfigurationFileMap();
                    map.ExeConfigFilename = configFileLocation;
                    // The mapped file is read as a standard configuration file, so its appSettings
                    // section supplies the key/value pairs.
                    Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                    settings = config.AppSettings.Settings;
                }
            }

            return settings;
        }

        /// <summary>
        /// Builds the path of a named subfolder under the machine-wide common application data
        /// folder and tries to create it. Directory.CreateDirectory does nothing if the folder
        /// already exists. Any exception is caught and discarded, so the returned path may not
        /// exist and callers must check it.
        /// </summary>
        public static String getMainInstallPath(String sAppendDir)
        {
            _mainInstallationLocation = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Alrora");

            // Let windows dictate as to where the directory is.
            String retDir = System.IO.Path.Combine(_mainInstallationLocation, sAppendDir);

            try
            {
                System.IO.Directory.CreateDirectory(retDir);
            }
            catch (Exception)
            {
            }

            return retDir;

        }

        public static String GetNextStopLicensingURL(PATHTYPE pathType)
        {
            // A cast can put any integer into an enum variable, so undefined values are rejected
            // before the switch, which has a case for every defined member.
            if (!Enum.IsDefined(typeof(PATHTYPE), pathType))
            {
                throw new System.ComponentModel.InvalidEnumArgumentException("pathType", (int)pathType, typeof(PATHTYPE));
            }

            String endpoint = String.Empty;

            switch (pathType)
            {
                case PATHTYPE.WebService:
                    endpoint = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_WEB_SERVICE_PATH_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENSING_WEB_SERVICE_PATH);
                    break;
                case PATHTYPE.StreetValidation:
                    endpoint = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_VALIDATION_PATH_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENSING_STREET_VALIDATION_PATH);
                    break;
                case PATHTYPE.Distance:
                    endpoint = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_DISTANCE_PATH_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENSING_DISTANCE_PATH);
                    break;
                case PATHTYPE.CustomerLoginAudit:
                    endpoint = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_CUSTOMER_LOGIN_AUDIT_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENSING_CUSTOMER_LOGIN_AUDIT);
                    break;
                case PATHTYPE.ApiUsageAudit:
                    endpoint = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_API_USAGE_AUDIT_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENSING_API_USAGE_AUDIT_PATH);
                    break;
                case PATHTYPE.ImportUsageAudit:
                    endpoint = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_IMPORT_USAGE_AUDIT_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENCINE_IMPORT_USAGE_AUDIT_PATH);
                    break;
            }

            String protocol = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_PROTOCOL_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENSING_PROTOCOL);
            String domain = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_DOMAIN_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENSING_DOMAIN);
            String webServicePath = ConfigUtility.getConfigSetting(ConfigUtility.NEXTSTOP_LICENSING_WEB_SERVICE_PATH_KEY, ConfigUtility.DEFAULT_NEXTSTOP_LICENSING_WEB_SERVICE_PATH);

            // AppendURI trims slashes at each join, so a configured domain or path may carry
            // leading or trailing slashes without producing doubled separators.
            return new Uri(protocol + "://" + domain).AppendURI(webServicePath, endpoint);
        }

        /// <summary>
        /// Reads the stop limit with its 0 to 200 range, so a missing, unparseable or out-of-range
        /// setting yields 75; the chosen value is logged at debug level.
        /// </summary>
        public static int GetMaxAllowedStopsForOptimization()
        {
            int maxStops = DEFAULT_MAX_ALLOWED_STOPS_FOR_OPTIMIZATION;

            var logger = LogManager.GetLogger(typeof(ConfigUtility));

            try
            {
                maxStops = ConfigUtility.getConfigSetting(MAX_ALLOWED_STOPS_FOR_OPTIMIZATION,
                                                          DEFAULT_MAX_ALLOWED_STOPS_FOR_OPTIMIZATION,
                                                          ConfigUtility.MAX_ALLOWED_STOPS_FOR_OPTIMIZATION_RANGE);
            }
            catch (Exception e)
            {
                logger.Error("Exception while obtaining config data: ", e);
            }

            logger.Debug("Set maximum allowed stops for optimization to: " + maxStops.ToString());

            return maxStops;
        }

        /// <summary>
        /// Same pattern as the stop limit, with a 0 to 100 range and a fallback of 40.
        /// </summary>
        public static int GetMaxAllowedOrdersForOptimization()
        {
            int maxOrders = DEFAULT_MAX_ALLOWED_ORDERS_FOR_OPTIMIZATION;

            ILog logger = LogManager.GetLogger(typeof(ConfigUtility));

            try
            {
                maxOrders = ConfigUtility.getConfigSetting(MAX_ALLOWED_ORDERS_FOR_OPTIMIZATION,
                                                           DEFAULT_MAX_ALLOWED_ORDERS_FOR_OPTIMIZATION,
                                                           ConfigUtility.MAX_ALLOWED_ORDERS_FOR_OPTIMIZATION_RANGE);
            }
            catch (Exception e)
            {
                logger.Error("Exception while obtaining config data: ", e);
            }

            logger.Debug("Set maximum allowed orders for optimization to: " + maxOrders.ToString());

            return maxOrders;

        }

        public static string AppendURI(this Uri uri, params string[] paths)
        {
            return new Uri(paths.Aggregate(uri.AbsoluteUri, (current, path) => string.Format("{0}/{1}", current.TrimEnd('/'), path.TrimStart('/')))).ToString();
        }

    }
}
