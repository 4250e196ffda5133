/*
 * Exposes a COM-visible entry point through which callers pass error details that are written to
 * log4net. LogVB6 packs its arguments into a VB6ExceptionMessage, serializes it to JSON and turns
 * the LogType text into a level. The private Log overloads then pick a logger named after the app,
 * module and procedure and write at that level.
 */
using log4net;
using log4net.Config;
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;

namespace LordeVan.Utilities.Logging
{
    /// <summary>
    /// The fixed GUID and AutoDual class interface give COM clients a stable class identity and
    /// early-bound access to the public methods.
    /// </summary>
    [Guid("A8885EEE-0821-4444-5251-E60B33500735")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class SyradexLogging : ISyradexLogging, IDisposable
    {
        /// <summary>
        /// ERROR is the first member, so it has value 0 and is the enum's default.
        /// </summary>
        public enum LOGTYPE
        {
            ERROR,
            INFO,
            WARN,
        }

        public void LogVB6(int errNum, string errDesc, string errSource, string modName, string procName, int lineNum, string sourceApp, string appVersion = "", string syradexId = "", string guid = "", string LogType = "ERROR")
        {
            var exMsg = new VB6ExceptionMessage { errNum = errNum, errDesc = errDesc, errSource = errSource, lineNum = lineNum, modName = modName,
                procName = procName, sourceApp = sourceApp, appVersion = appVersion, syradexId = syradexId, guid = guid };

            LOGTYPE type = LOGTYPE.ERROR;
            // Parsing ignores case, so "warn" gives WARN. On unparseable text such as "DEBUG",
            // TryParse sets type to default(LOGTYPE), which is ERROR.
            Enum.TryParse(LogType, true, out type);

            // The JSON becomes the log message, while sourceApp, modName and procName also build
            // the logger name.
            Log(sourceApp, modName, procName, JsonConvert.SerializeObject(exMsg), type);

        }

        /// <summary>
        /// Passing a null exception sends the call down the message-only branch below.
        /// </summary>
        private void Log(string project, string module, string method, string msg, LOGTYPE type = LOGTYPE.INFO)
        {
            Log(project, module, method, msg, null, type);
        }

        private void Log(string project, string module, string method, string msg, Exception ex, LOGTYPE type = LOGTYPE.INFO)
        {
            // Any exception from logger lookup or writing is caught and discarded, so a logging
            // failure does not reach the COM caller.
            try
            {
                
                // The logger is named "LordeVan.{app}.{module}.{proc}", for example
                // "LordeVan.Billing.modMain.Save". A null part becomes an empty segment.
                var log = LogManager.GetLogger($"LordeVan.{project}.{module}.{method}");
                // With an exception, log4net records it together with the message.
                if (ex != null)
                {
                    switch (type)
                    {
                        case LOGTYPE.INFO:
                            log.Info(msg, ex);
                            break;
                        case LOGTYPE.ERROR:
                            log.Error(msg, ex);
                            break;
                        case LOGTYPE.WARN:
                            log.Warn(msg, ex);
                            break;
                        default:
                            break;
                    }
                    
                }
                else
                {
                    switch (type)
                    {
                        case LOGTYPE.INFO:
                            log.Info(msg);
                            break;
                        case LOGTYPE.ERROR:
                            log.Error(msg);
                            break;
                        case LOGTYPE.WARN:
                            log.Warn(msg);
                            break;
                    }
                }

            }
            catch (Exception)
            {
                // no log? so sad...
            }
        }

        public void Dispose()
        {
            
        }
    }
}
