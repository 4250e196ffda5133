/*
 * Extends the generic processor response with authorization fields read from a key/value map of
 * the processor's reply. LoadResponse lets the base class load its own fields first, then copies
 * each recognized key into the matching property. A key that is absent leaves its property as it
 * was, so the property stays null unless something set it earlier. Key matching follows the
 * comparer of the dictionary the caller passes in, which is case-sensitive for a default
 * Dictionary.
 */
using System.Collections.Generic;

namespace LordeVan.Utilities.PaymentProcessing
{
    public class PlugNPayAuthorizeResponse : PlugNPayGenericResponse
    {
        #region Constants

        /// <summary>
        /// Key names as they appear in the reply map; casing such as "Errdetails" and "IPaddress"
        /// must be kept as written, since lookups match it exactly under the default comparer.
        /// </summary>
        public const string KEY_AVSCODE = "avs-code";
        public const string KEY_CVVRESP = "cvvresp";
        public const string KEY_RESPCODE = "resp-code";
        public const string KEY_AUTHCODE = "auth-code";
        public const string KEY_ERRDETAILS = "Errdetails";
        public const string KEY_ORDERID = "orderID";
        public const string KEY_USERAGENT = "User-Agent";
        public const string KEY_IPADDRESS = "IPaddress";
        public const string KEY_SRESP = "sresp";
        /// <summary>
        /// Unlike the keys above, this is a readonly instance field and not a const, so it is
        /// reached through an instance rather than through the class name.
        /// </summary>
        public readonly string KEY_AUXMSG = "aux-msg";

        #endregion

        private string _avsCode;
        private string _cvvResp;
        private string _respCode;
        private string _authCode;
        private string _errDetails;

        private string _prevTokenID;
        private string _orderID;
        private string _userAgent;
        private string _ipAddress;
        private string _sresp;
        private string _batchId;

        public string AvsCode { get { return _avsCode; } internal set { _avsCode = value; } }

        public string CvvResp { get { return _cvvResp; } internal set { _cvvResp = value; } }

        public string RespCode { get { return _respCode; } internal set { _respCode = value; } }

        public string AuthCode { get { return _authCode; } internal set { _authCode = value; } }

        public string ErrDetails { get { return _errDetails; } internal set { _errDetails = value; } }

        public string PrevTokenID { get { return _prevTokenID; } internal set { _prevTokenID = value; } }

        public string OrderID { get { return _orderID; } internal set { _orderID = value; } }

        public string UserAgent { get { return _userAgent; } internal set { _userAgent = value; } }

        public string IPAddress { get { return _ipAddress; } internal set { _ipAddress = value; } }

        public string SResp { get { return _sresp; } internal set { _sresp = value; } }

        public string BatchID { get { return _batchId; } internal set { _batchId = value; } }

        /// <summary>
        /// response must not be null. The base call runs first, so a property assigned both there
        /// and here ends with the value set here.
        /// </summary>
        internal override void LoadResponse(Dictionary<string, string> response)
        {
            base.LoadResponse(response);
            // The ContainsKey guard is needed because the dictionary indexer throws
            // KeyNotFoundException for a missing key. Each present key costs two lookups.
            if (response.ContainsKey(KEY_AUTHCODE))
            {
                this.AuthCode = response[KEY_AUTHCODE];
            }
            if (response.ContainsKey(KEY_AUXMSG))
            {
                // AuxMsg is not declared in this class, so the value goes to the inherited
                // property.
                this.AuxMsg = response[KEY_AUXMSG];
            }
            if (response.ContainsKey(KEY_AVSCODE))
            {
                this.AvsCode = response[KEY_AVSCODE];
            }
            if (response.ContainsKey(KEY_CVVRESP))
            {
                this.CvvResp = response[KEY_CVVRESP];
            }
            if (response.ContainsKey(KEY_ERRDETAILS))
            {
                this.ErrDetails = response[KEY_ERRDETAILS];
            }
            if (response.ContainsKey(KEY_IPADDRESS))
            {
                this.IPAddress = response[KEY_IPADDRESS];
            }
            if (response.ContainsKey(KEY_ORDERID))
            {
                this.OrderID = response[KEY_ORDERID];
            }
            if (response.ContainsKey(KEY_RESPCODE))
            {
                this.RespCode = response[KEY_RESPCODE];
            }
            if (response.ContainsKey(KEY_SRESP))
            {
                this.SResp = response[KEY_SRESP];
            }
            if (response.ContainsKey(KEY_USERAGENT))
            {
                this.UserAgent = response[KEY_USERAGENT];
            }
        }
    }
}
