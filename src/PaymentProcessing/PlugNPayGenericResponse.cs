/*
 * Holds a parsed plug'n pay reply. PlugNPayCreditCard sets RawResponse, calls LoadResponse with
 * the reply's key/value pairs to copy the common fields, then fills operation-specific fields
 * through the internal setters. Outside the assembly the properties are read-only, and any field
 * the reply lacks keeps its default value.
 */
namespace LordeVan.Utilities.PaymentProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Web;

    public class PlugNPayGenericResponse : ICreditCardResponse
    {
        public readonly string KEY_AUXMSG = "Aux-msg";
        public const string KEY_FINALSTATUS = "FinalStatus";
        public const string KEY_SUCCESS = "success";
        public const string KEY_MERRMSG = "MErrMsg";
        public const string KEY_DUPLICATE = "Duplicate";
        public const string KEY_AUTHDATE = "auth_date";
        public const string KEY_CARDNAME = "card-name";

        private string _rawResponse;
        private string _finalStatus;
        private string _tokenId;
        private string _orderId;
        private string _custId;
        private bool _success;
        private double _amount;
        private string _cardName;
        private string _auxMsg;
        private string _mErrMsg;
        private bool _duplicate;
        private DateTime _authDate;
        private string _lastFour;
        private string _expirationDate;
        private string _billingAddress;
        private string _billingZip;
        
        #region Public Members
        /// <summary>
        /// All setters are internal, so only code in this assembly, such as PlugNPayCreditCard,
        /// fills these properties.
        /// </summary>
        public string RawResponse
        {
            get
            {
                return _rawResponse;
            }
            internal set
            {
                _rawResponse = value;
            }
        }

        public string FinalStatus
        {
            get
            {
                return _finalStatus;
            }
            internal set
            {
                _finalStatus = value;
            }
        }

        public string TokenID
        {
            get
            {
                return _tokenId;
            }
            internal set
            {
                _tokenId = value;
            }
        }

        public string OrderID
        {
            get
            {
                return _orderId;
            }
            internal set
            {
                _orderId = value;
            }
        }

        public string CustID
        {
            get
            {
                return _custId;
            }
            internal set
            {
                _custId = value;
            }
        }

        public bool Success
        {
            get
            {
                return _success;
            }
            internal set
            {
                _success = value;
            }
        }

        public double Amount
        {
            get
            {
                return _amount;
            }
            internal set
            {
                _amount = value;
            }
        }

        public string CardName
        {
            get
            {
                return _cardName;
            }
            internal set
            {
                _cardName = value;
            }
        }

        public string AuxMsg
        {
            get
            {
                return _auxMsg;
            }
            internal set
            {
                _auxMsg = value;
            }
        }

        public string MErrMsg
        {
            get
            {
                return _mErrMsg;
            }
            internal set
            {
                _mErrMsg = value;
            }
        }

        public bool Duplicate
        {
            get
            {
                return _duplicate;
            }
            internal set
            {
                _duplicate = value;
            }
        }

        public DateTime AuthDate
        {
            get
            {
                return _authDate;
            }
            internal set
            {
                _authDate = value;
            }
        }

        public string LastFour
        {
            get
            {
                return _lastFour;
            }
            internal set
            {
                _lastFour = value;
            }
        }

        public string ExpirationDate
        {
            get
            {
                return _expirationDate;
            }
            internal set
            {
                _expirationDate = value;
            }
        }

        public string BillingAddress
        {
            get
            {
                return _billingAddress;
            }
            internal set
            {
                _billingAddress = value;
            }
        }

        public string BillingZip
        {
            get
            {
                return _billingZip;
            }
            internal set
            {
                _billingZip = value;
            }
        }
        #endregion

        /// <summary>
        /// Copies only keys that are present, matched by exact case-sensitive name, and leaves
        /// every other property untouched. On a fresh object those untouched properties are null,
        /// false, 0 or DateTime.MinValue, and callers may overwrite the copied fields afterwards.
        /// </summary>
        internal virtual void LoadResponse(Dictionary<string, string> response)
        {
            if (response.ContainsKey(KEY_AUXMSG))
            {
                AuxMsg = response[KEY_AUXMSG];
            }
            if (response.ContainsKey(KEY_DUPLICATE))
            {
                // Duplicate and Success are true only for "yes" in any letter case; any other
                // value, such as "no" or "true", gives false.
                Duplicate = (response[KEY_DUPLICATE].ToLower()) == "yes" ? true : false;
            }
            if (response.ContainsKey(KEY_FINALSTATUS))
            {
                FinalStatus = response[KEY_FINALSTATUS];
            }
            if (response.ContainsKey(KEY_MERRMSG))
            {
                MErrMsg = response[KEY_MERRMSG];
            }
            if (response.ContainsKey(KEY_SUCCESS))
            {
                Success = (response[KEY_SUCCESS].ToLower()) == "yes" ? true : false;
            }
            // auth_date must match yyyyMMdd exactly; a present value that does not parse falls
            // back to DateTime.Today.
            if (response.ContainsKey(KEY_AUTHDATE))
            {
                DateTime result;
                if (DateTime.TryParseExact(
                    response[KEY_AUTHDATE],
                    "yyyyMMdd",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out result))
                {
                    _authDate = result;
                }
                else
                {
                    _authDate = DateTime.Today;
                }
            }
            if (response.ContainsKey(KEY_CARDNAME))
            {
                CardName = response[KEY_CARDNAME];
            }
        }

        public override string ToString()
        {
            // Shows the reply one pair per line: '&' becomes CRLF before URL-decoding, so an
            // encoded %26 inside a value stays on its own line. This throws NullReferenceException
            // if RawResponse was never set, but every operation in PlugNPayCreditCard sets it
            // before returning.
            return HttpUtility.UrlDecode(this.RawResponse.Replace("&", "\r\n"));
        }
    }
}
