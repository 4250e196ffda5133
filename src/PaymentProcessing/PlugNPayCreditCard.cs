/*
 * Drives a plug'n pay gateway through form posts. Each public operation builds a URL-encoded body
 * that starts with publisher-name, and most operations add publisher-password and a mode. It
 * passes that body to ProcessTransaction, which posts it to PaymentUrl and returns the trimmed
 * reply text, or the exception message when the post fails. ParseResponseToDictionary turns the
 * reply into key/value pairs. The response object's LoadResponse copies the common fields, and the
 * operation then copies its own keys. Several operations also write the returned orderID and the
 * card details back onto the instance, so one instance carries the latest order state between
 * calls. PaymentUrl, UserId and Password must be set, by constructor or setter, before any
 * operation runs.
 */
namespace LordeVan.Utilities.PaymentProcessing
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Web;

    using log4net;

    /// <summary>
    /// Class used to use the plug'n pay credit card payment protocol.
    /// </summary>
    public class PlugNPayCreditCard : ICreditCard
    {
        private string _paymentUrl;
        private string _userId;
        private string _password;
        /// <summary>
        /// Token holds the orderID last taken from a reply by PreAuth, Authorize, AuthorizePrevious
        /// or QueryTransaction. PrevToken is set only by AuthorizePrevious, to the order id it was
        /// given.
        /// </summary>
        private string _prevToken;
        private string _token;
        private string _lastFour;
        private string _cardDescription;
        /// <summary>
        /// Set to local DateTime.Now by PreAuth and Authorize whenever the reply gets past the
        /// name-resolution check, and by AuthorizePrevious on any status other than problem, fraud
        /// or badcard.
        /// </summary>
        private DateTime _dateLastAuthorized;

        /// <summary>
        /// One logger shared by all instances; only ProcessTransaction writes to it, logging the
        /// exception it catches.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(PlugNPayCreditCard));
        private static ILog Log
        {
            get
            {
                return _log;
            }
        }

        #region Public Members

        /// <summary>
        /// The three credential properties have private getters, so outside code can set them but
        /// not read them back. Each setter throws ArgumentException on null or empty and keeps the
        /// old value.
        /// </summary>
        public string PaymentUrl
        {
            private get
            {
                return _paymentUrl;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("PaymentUrl is required.");
                }
                _paymentUrl = value;
            }
        }

        public string UserId
        {
            private get
            {
                return _userId;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("UserId is required.");
                }
                _userId = value;
            }
        }

        public string Password
        {
            private get
            {
                return _password;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("Password is required.");
                }
                _password = value;
            }
        }

        /// <summary>
        /// PrevToken and Token take any value, null included, without checks.
        /// </summary>
        public string PrevToken
        {
            private get
            {
                return _prevToken;
            }
            set
            {
                _prevToken = value;
            }
        }

        public string Token
        {
            private get
            {
                return _token;
            }
            set
            {
                _token = value;
            }
        }

        /// <summary>
        /// Takes only strings of exactly four characters that char.IsNumber accepts. For example,
        /// "0421" is stored, while "421" or "42a1" throws ArgumentException and the previous value
        /// stays. char.IsNumber also accepts Unicode numeric characters outside 0-9.
        /// </summary>
        public string LastFour
        {
            get
            {
                return _lastFour;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("LastFour is required.");
                }
                if (value.Length == 4)
                {
                    foreach (char c in value.ToCharArray())
                    {
                        if (!char.IsNumber(c))
                        {
                            throw new ArgumentException("Invalid value for LastFour: " + value + ".");
                        }
                    }
                    _lastFour = value;
                }
                else
                {
                    throw new ArgumentException("LastFour must be a four digit number");
                }
            }
        }

        public string CardDescription
        {
            get
            {
                return _cardDescription;
            }
            set
            {
                _cardDescription = value;
            }
        }

        public DateTime DateLastAuthorized
        {
            get
            {
                return _dateLastAuthorized;
            }
            set
            {
                _dateLastAuthorized = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves PaymentUrl and the credentials null. Until they are set, WebRequest.Create throws
        /// inside ProcessTransaction, and that exception's message comes back as the raw response.
        /// </summary>
        public PlugNPayCreditCard() {}

        /// <summary>
        /// Goes through the validating setters, so a null or empty argument throws
        /// ArgumentException from the constructor.
        /// </summary>
        public PlugNPayCreditCard(string paymentURL, string user, string password)
        {
            PaymentUrl = paymentURL;
            UserId = user;
            Password = password;
        }

        /// <summary>
        /// Token and cardDescription are stored unchecked, while lastFour must pass the LastFour
        /// rules or the constructor throws.
        /// </summary>
        public PlugNPayCreditCard(
            string paymentURL,
            string user,
            string password,
            string token,
            string lastFour,
            string cardDescription)
            : this(paymentURL, user, password)
        {
            Token = token;
            LastFour = lastFour;
            CardDescription = cardDescription;
        }

        #endregion

        #region Interface Implementation

        /// <param name="bUseAuth">When set to false, the card is simply checked, when set to true, the 
        /// card is authorized to the maximum extent possible</param>
        public ICreditCardResponse PreAuth(
            decimal amount,
            string name,
            string number,
            string expiration,
            string cvv,
            string address,
            string zip,
            string cardDescription,
            string customerEmail,
            bool bUseAuth)
        {
            PlugNPayAuthorizeResponse response = new PlugNPayAuthorizeResponse();
            StringBuilder sb = new StringBuilder();
            // Only number and expiration are trimmed, and a null in either throws
            // NullReferenceException before any request. A null name, cvv, address or zip is sent
            // as an empty value, because UrlEncode returns null for null.
            number = number.Trim();
            expiration = expiration.Trim();

            sb.Append("publisher-name=" + HttpUtility.UrlEncode(_userId));
            sb.Append("&publisher-password=" + HttpUtility.UrlEncode(_password));
            // bUseAuth picks between the checkcard mode and an auth request for a zero amount
            // restricted by transflags=avsonly.
            if (!bUseAuth)
            {
                sb.Append("&mode=checkcard");
            }
            else
            {
                sb.Append("&mode=auth");
                sb.Append("&card-amount=0.00");
                sb.Append("&transflags=avsonly");
            }
            sb.Append("&card-name=" + HttpUtility.UrlEncode(name));
            sb.Append("&card-number=" + HttpUtility.UrlEncode(number));
            sb.Append("&card-exp=" + HttpUtility.UrlEncode(expiration));
            sb.Append("&card-cvv=" + HttpUtility.UrlEncode(cvv));
            sb.Append("&card-address1=" + HttpUtility.UrlEncode(address));
            sb.Append("&card-zip=" + HttpUtility.UrlEncode(zip));

            string rawTransaction = ProcessTransaction(sb.ToString());
            response.RawResponse = rawTransaction;

            // On failure ProcessTransaction returns the exception message. When that message is
            // the name-resolution failure text, the response carries only RawResponse. Any other
            // failure text goes on to parsing, and text with no key=value pairs adds nothing
            // there.
            if (rawTransaction.Contains("The remote name could not be resolved"))
            {
                return response;
            }

            Dictionary<string, string> results = ParseResponseToDictionary(rawTransaction);
            response.LoadResponse(results);

            // A reply without orderID, for example one that is only an error message, leaves the
            // previous Token unchanged.
            if (results.ContainsKey("orderID"))
            {
                Token = results["orderID"];

                response.TokenID = results["orderID"];
                response.OrderID = results["orderID"];
            }

            // A reply without MErrMsg leaves the response's MErrMsg empty here, where Authorize
            // leaves it null.
            if (results.ContainsKey("MErrMsg"))
            {
                response.MErrMsg = results["MErrMsg"];
            }
            else
            {
                response.MErrMsg = string.Empty;
            }

            // Runs for any parsed reply, declined or not. response.LastFour gets the last four
            // characters of the trimmed number, and a number under four characters throws
            // ArgumentOutOfRangeException. CardDescription and DateLastAuthorized on the instance
            // are overwritten either way.
            response.LastFour = number.Substring(number.Length - 4);
            CardDescription = cardDescription;
            DateLastAuthorized = DateTime.Now;

            return response;
        }

        public ICreditCardResponse Authorize(
            decimal amount,
            string name,
            string number,
            string expiration,
            string cvv,
            string address,
            string zip,
            string cardDescription,
            string customerEmail)
        {
            PlugNPayAuthorizeResponse response = new PlugNPayAuthorizeResponse();
            StringBuilder sb = new StringBuilder();
            // Every string argument except customerEmail is trimmed, so a null in any of them
            // throws NullReferenceException before anything is sent.
            name = name.Trim();
            number = number.Trim();
            expiration = expiration.Trim();
            cvv = cvv.Trim();
            address = address.Trim();
            zip = zip.Trim();
            cardDescription = cardDescription.Trim();

            sb.Append("publisher-name=" + HttpUtility.UrlEncode(_userId));
            // The amount is written with a '.' for decimals whatever the current culture.
            sb.Append("&card-amount=" + HttpUtility.UrlEncode(Convert.ToString(amount, CultureInfo.InvariantCulture)));
            sb.Append("&card-name=" + HttpUtility.UrlEncode(name));
            sb.Append("&card-number=" + HttpUtility.UrlEncode(number));
            sb.Append("&card-exp=" + HttpUtility.UrlEncode(expiration));
            sb.Append("&card-cvv=" + HttpUtility.UrlEncode(cvv));
            sb.Append("&card-address1=" + HttpUtility.UrlEncode(address));
            sb.Append("&card-zip=" + HttpUtility.UrlEncode(zip));
            if (!(customerEmail == null || customerEmail == string.Empty))
            {
                sb.Append("&publisher-email=" + HttpUtility.UrlEncode(customerEmail));
            }

            string rawTransaction = ProcessTransaction(sb.ToString());
            response.RawResponse = rawTransaction;

            if (rawTransaction.Contains("The remote name could not be resolved"))
            {
                return response;
            }

            Dictionary<string, string> results = ParseResponseToDictionary(rawTransaction);
            response.LoadResponse(results);

            if (results.ContainsKey("orderID"))
            {
                string value = results["orderID"];
                Token = value;
                response.TokenID = value;
                response.OrderID = value;
            }
            // When the reply has no MErrMsg, the response's MErrMsg stays as LoadResponse left it,
            // which is null.
            if (results.ContainsKey("MErrMsg"))
            {
                response.MErrMsg = results["MErrMsg"];
            }

            // number is already non-null after the trim above, so only the length test matters:
            // "12345678" gives "5678", while "123" gives null instead of throwing as PreAuth
            // would.
            response.LastFour = number?.Length >= 4 ? number.Substring(number.Length - 4) : null;
            CardDescription = cardDescription;
            DateLastAuthorized = DateTime.Now;

            return response;
        }

        public ICreditCardResponse AuthorizePrevious(string tokenId, decimal amount, string customerEmail)
        {
            PlugNPayAuthorizeResponse response = new PlugNPayAuthorizeResponse();
            StringBuilder sb = new StringBuilder();

            sb.Append("publisher-name=" + HttpUtility.UrlEncode(_userId));
            sb.Append("&publisher-password=" + HttpUtility.UrlEncode(_password));
            sb.Append("&mode=authprev");
            // Only the earlier order id, the amount and the optional e-mail go into this body; no
            // card fields are sent.
            sb.Append("&prevorderid=" + HttpUtility.UrlEncode(tokenId));
            sb.Append("&card-amount=" + HttpUtility.UrlEncode(Convert.ToString(amount, CultureInfo.InvariantCulture)));
            if (!(customerEmail == null || customerEmail == string.Empty))
            {
                sb.Append("&publisher-email=" + HttpUtility.UrlEncode(customerEmail));
            }

            string rawTransaction = ProcessTransaction(sb.ToString());
            response.RawResponse = rawTransaction;

            if (rawTransaction.Contains("The remote name could not be resolved"))
            {
                return response;
            }

            Dictionary<string, string> results = ParseResponseToDictionary(rawTransaction);
            response.LoadResponse(results);

            // A reply without FinalStatus, such as the message of a failed connection, is
            // returned as it is. On problem, fraud or badcard, MErrMsg must also be present. On
            // any other status, receiptcc, orderID and prevorderid are required.
            if (!results.ContainsKey("FinalStatus"))
            {
                return response;
            }
            if (results["FinalStatus"].Equals("problem") || results["FinalStatus"].Equals("fraud") 
                || results["FinalStatus"].Equals("badcard"))
            {
                response.FinalStatus = results["FinalStatus"];
                response.MErrMsg = results["MErrMsg"];
            }
            else
            {
                // LastFour keeps the last four characters of receiptcc, and fewer than four
                // throws. CardDescription is cleared to empty, since description here is always
                // string.Empty.
                string lastFour = results["receiptcc"];
                string description = string.Empty;                
                // After this branch, PrevToken holds the order id passed in and Token holds the
                // new orderID from the reply.
                PrevToken = tokenId;
                Token = results["orderID"];
                response.TokenID = results["orderID"];
                response.PrevTokenID = results["prevorderid"];
                response.OrderID = results["orderID"];
                response.LastFour = lastFour.Substring(lastFour.Length - 4);
                CardDescription = description;
                DateLastAuthorized = DateTime.Now;
            }            
            return response;
        }

        public ICreditCardResponse BatchUpload(List<Payment> payments, string batchId)
        {
            PlugNPayAuthorizeResponse response = new PlugNPayAuthorizeResponse();
            StringBuilder sb = new StringBuilder();
            // With sndmail=yes, batch results are e-mailed to this fixed address rather than to
            // any address from the caller.
            string email = "batch.results@mail.example";

            sb.Append("publisher-name=" + HttpUtility.UrlEncode(_userId));
            sb.Append("&publisher-password=" + HttpUtility.UrlEncode(_password));
            sb.Append("&mode=batchfile");
            sb.Append("&batchid=" + HttpUtility.UrlEncode(batchId));
            // num-txns is payments.Count. A null list throws NullReferenceException here, and an
            // empty list sends 0 with only the header line in data.
            sb.Append("&num-txns=" + HttpUtility.UrlEncode(Convert.ToString(payments.Count)));
            sb.Append("&emailresults=" + HttpUtility.UrlEncode(email));
            sb.Append("&sndmail=yes");
            // data holds a tab-separated table: a header line naming the columns, then one
            // storedata line per payment. Only the cell values are URL-encoded; the tabs and
            // newlines go in raw. For example, Amount 12.5 and Name "A B" give a line starting
            // "storedata\t12.5\tA+B\t".
            sb.Append("&data=!BATCH\tcard-amount\tcard-name\tcard-number\tcard-exp\tacct_code\n");

            foreach (Payment payment in payments)
            {
                sb.Append(string.Format("storedata\t{0}\t{1}\t{2}\t{3}\t{4}\n",
                    HttpUtility.UrlEncode(Convert.ToString(payment.Amount, CultureInfo.InvariantCulture)),
                    HttpUtility.UrlEncode(payment.Name),
                    HttpUtility.UrlEncode(payment.Number),
                    HttpUtility.UrlEncode(payment.Expiration),
                    HttpUtility.UrlEncode(payment.CustOrOrderID)));
            }

            // The reply is neither checked nor parsed, so the response carries only RawResponse
            // and BatchID. Per-payment outcomes come from CheckBatchUploadStatus with the same
            // batchId.
            string rawTransaction = ProcessTransaction(sb.ToString());
            response.RawResponse = rawTransaction;
            response.BatchID = batchId;

            return response;
        }

        public List<PlugNPayBatchUploadResponse> CheckBatchUploadStatus(string batchId)
        {
            PlugNPayAuthorizeResponse response = new PlugNPayAuthorizeResponse();
            StringBuilder sb = new StringBuilder();

            sb.Append("publisher-name=" + HttpUtility.UrlEncode(_userId));
            sb.Append("&publisher-password=" + HttpUtility.UrlEncode(_password));
            sb.Append("&mode=batchresults");
            sb.Append("&batchid=" + HttpUtility.UrlEncode(batchId));

            // There is no name-resolution check here. Any reply that lacks a results key ends in
            // the single failure row built below.
            string rawTransaction = ProcessTransaction(sb.ToString());
            response.RawResponse = rawTransaction;

            Dictionary<string, string> results = ParseResponseToDictionary(rawTransaction);
            response.LoadResponse(results);
            List<PlugNPayBatchUploadResponse> batchUploadResults = new List<PlugNPayBatchUploadResponse>();

            // The failure row has Success "FALSE", ResponseCode "FAILED", the reply's MErrMsg
            // (null if absent) and CardLastFour "0000". Code that takes the last four characters
            // of CardLastFour therefore still works on this row.
            if (!results.ContainsKey("results"))
            {
                PlugNPayBatchUploadResponse batchUploadResult = new PlugNPayBatchUploadResponse();
                batchUploadResult.Success = "FALSE";
                batchUploadResult.ErrorMessage = response.MErrMsg;
                batchUploadResult.ResponseCode = "FAILED";
                batchUploadResult.TokenId = "";
                batchUploadResult.AuthCode = "";
                batchUploadResult.CardAmount = 0.0;
                batchUploadResult.CardName = "";
                batchUploadResult.CardLastFour = "0000";
                batchUploadResult.CardExpiration = "";
                batchUploadResult.CustOrOrderID = "";

                batchUploadResults.Add(batchUploadResult);
            }
            else
            {
                // A results value with no success or problem lines gives an empty list, whereas a
                // missing results key always gives one row.
                batchUploadResults = ParseUploadResults(results["results"]);
            }
            return batchUploadResults;
        }

        private List<PlugNPayBatchUploadResponse> ParseUploadResults(string batchUploadResults)
        {
            List<PlugNPayBatchUploadResponse> results = new List<PlugNPayBatchUploadResponse>();

            if (!string.IsNullOrEmpty(batchUploadResults))
            {
                // Splits the value into lines on '\n' and each line into cells on '\t'. Only lines
                // whose first cell is exactly "success" or "problem" become rows, so the header
                // and blank lines are skipped.
                string[] responseElements = batchUploadResults.Split('\n');

                for (int i = 0; i < responseElements.Length; i++)
                {
                    string[] cardElements = responseElements[i].Split('\t');

                    if (cardElements[0].Equals("success") || cardElements[0].Equals("problem"))
                    {
                        // Cells are read by position: 0 to 4 fill Success, ErrorMessage,
                        // ResponseCode, TokenId and AuthCode; 5 to 7 are skipped; 8 is the amount,
                        // parsed with '.' decimals; 9 to 12 fill CardName, CardLastFour,
                        // CardExpiration and CustOrOrderID. A kept line with fewer than 13 cells
                        // throws IndexOutOfRangeException, and a non-numeric amount throws
                        // FormatException.
                        PlugNPayBatchUploadResponse uploadResponse = new PlugNPayBatchUploadResponse();
                        uploadResponse.Success = cardElements[0];
                        uploadResponse.ErrorMessage = cardElements[1];
                        uploadResponse.ResponseCode = cardElements[2];
                        uploadResponse.TokenId = cardElements[3];
                        uploadResponse.AuthCode = cardElements[4];
                        uploadResponse.CardAmount = Convert.ToDouble(cardElements[8], CultureInfo.InvariantCulture);
                        uploadResponse.CardName = cardElements[9];
                        uploadResponse.CardLastFour = cardElements[10];
                        uploadResponse.CardExpiration = cardElements[11];
                        uploadResponse.CustOrOrderID = cardElements[12];

                        results.Add(uploadResponse);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// This uses mark mode against an existing orderID. A reply without FinalStatus, such as the
        /// message of a failed connection, is returned as it is. On a non-duplicate reply, orderID
        /// is required, plus MErrMsg unless the status is pending or success. On a duplicate
        /// reply, MErrMsg is required.
        /// </summary>
        public ICreditCardResponse Debit(decimal amount, string transactionID)
        {
            PlugNPayGenericResponse response = new PlugNPayGenericResponse();
            StringBuilder sb = new StringBuilder();

            sb.Append("publisher-name=" + HttpUtility.UrlEncode(_userId));
            sb.Append("&publisher-password=" + HttpUtility.UrlEncode(_password));
            sb.Append("&mode=mark");
            sb.Append("&orderID=" + HttpUtility.UrlEncode(transactionID));
            sb.Append("&card-amount=" + HttpUtility.UrlEncode(Convert.ToString(amount, CultureInfo.InvariantCulture)));

            string rawTransaction = ProcessTransaction(sb.ToString());
            response.RawResponse = rawTransaction;
            if (rawTransaction.Contains("The remote name could not be resolved"))
            {
                return response;
            }

            Dictionary<string, string> results = ParseResponseToDictionary(rawTransaction);
            response.LoadResponse(results);

            if (!results.ContainsKey("FinalStatus"))
            {
                return response;
            }
            // Duplicate is true only when the reply's Duplicate value is "yes" in any letter case.
            // FinalStatus is reassigned here with the value LoadResponse already copied.
            if (!response.Duplicate)
            {
                response.TokenID = results["orderID"];
                response.FinalStatus = results["FinalStatus"];
                if (!response.FinalStatus.Equals("pending") && !response.FinalStatus.Equals("success"))
                {
                    response.MErrMsg = results["MErrMsg"];
                }
            }
            else
            {
                response.FinalStatus = results["FinalStatus"];
                response.MErrMsg = results["MErrMsg"];
            }

            return response;
        }

        public ICreditCardResponse Void(decimal amount, string transactionID)
        {
            PlugNPayGenericResponse response = new PlugNPayGenericResponse();
            StringBuilder sb = new StringBuilder();

            sb.Append("publisher-name=" + HttpUtility.UrlEncode(_userId));
            sb.Append("&publisher-password=" + HttpUtility.UrlEncode(_password));
            sb.Append("&mode=void");
            sb.Append("&orderID=" + HttpUtility.UrlEncode(transactionID));
            sb.Append("&card-amount=" + HttpUtility.UrlEncode(Convert.ToString(amount, CultureInfo.InvariantCulture)));
            sb.Append("&txn-type=auth");

            string rawTransaction = ProcessTransaction(sb.ToString());
            response.RawResponse = rawTransaction;
            if (rawTransaction.Contains("The remote name could not be resolved"))
            {
                return response;
            }

            // Only the fields LoadResponse copies are filled, so TokenID and OrderID stay null.
            Dictionary<string, string> results = ParseResponseToDictionary(rawTransaction);
            response.LoadResponse(results);

            return response;
        }

        /// <param name="transactionDate">The date of the transaction</param>
        /// <returns>(1) FinalStatus: Status of the transaction. Accepted values are pending, success, badcard, or
        /// problem. (2) TokenId: Plug and Pay will attempt to avoid duplicate transactions. If transaction 
        /// submitted has been detected as a duplicate, then token-id will contain the order-id value from 
        /// the original transaction, and a MErrMsg value will also be returned. Optional field. </returns>
        public ICreditCardResponse QueryTransaction(
            string orderId,
            DateTime transactionDate)
        {
            StringBuilder sb = new StringBuilder();
            PlugNPayGenericResponse response = new PlugNPayGenericResponse();
            
            sb.Append("publisher-name=" + HttpUtility.UrlEncode(_userId));
            sb.Append("&publisher-password=" + HttpUtility.UrlEncode(_password));
            sb.Append("&mode=query_trans");
            sb.Append("&orderID=" + HttpUtility.UrlEncode(orderId));
            // startdate comes from orderId when its first eight characters form a valid yyyyMMdd
            // date, and otherwise from three months before transactionDate. An orderId under eight
            // characters throws ArgumentOutOfRangeException and a null one throws
            // NullReferenceException, both before any request.
            DateTime orderGivenDate;
            // Attempting to get the date from the orderId
            if (DateTime.TryParseExact(orderId.Substring(0,8), "yyyyMMdd", CultureInfo.InvariantCulture,
                DateTimeStyles.None, out orderGivenDate))
            {
                sb.Append("&startdate=" + HttpUtility.UrlEncode(orderGivenDate.ToString("yyyyMMdd")));
            }
            else
            {
                sb.Append("&startdate=" + HttpUtility.UrlEncode(transactionDate.AddMonths(-3).ToString("yyyyMMdd")));
            }                

            string rawTransaction = ProcessTransaction(sb.ToString());
            response.RawResponse = rawTransaction;
            if (rawTransaction.Contains("The remote name could not be resolved"))
            {
                return response;
            }

            Dictionary<string, string> results = ParseResponseToDictionary(rawTransaction);
            response.LoadResponse(results);

            // A reply without FinalStatus, such as the message of a failed connection, is
            // returned as it is. On any status other than problem, orderID and card-exp are
            // required.
            if (!results.ContainsKey("FinalStatus"))
            {
                return response;
            }
            if (results["FinalStatus"].Equals("problem"))
            {
                response.FinalStatus = results["FinalStatus"];
                response.MErrMsg = results["MErrMsg"];
            }
            else
            {
                // On any status except problem, the instance's Token moves to the queried orderID.
                Token = results["orderID"];
                response.FinalStatus = results["FinalStatus"];
                response.TokenID = results["orderID"];
                response.ExpirationDate = results["card-exp"];
                //Workaround bug in the PlugnPay response type that doesn't return card-address1 and card-zip fields.
                if (results.ContainsKey("card-address1"))
                {
                    response.BillingAddress = results["card-address1"];  // could be empty;
                }
                else
                {
                    response.BillingAddress = string.Empty;
                }
                if (results.ContainsKey("card-zip"))
                {
                    response.BillingZip = results["card-zip"];           // could be empty;
                }
                else
                {
                    response.BillingZip = string.Empty;
                }
                if (results.ContainsKey("card-number"))
                {
                    // LastFour gets the whole card-number value as returned, without cutting it to
                    // four characters.
                    response.LastFour = results["card-number"];          // could be empty;
                }
                else
                {
                    response.LastFour = string.Empty;
                }
                // The parser drops pairs whose value is empty, so a key that is present always
                // carries at least one character. The value must still parse as a number with a
                // '.' for decimals.
                if (results.ContainsKey("card-amount"))
                {
                    response.Amount = Convert.ToDouble(results["card-amount"], CultureInfo.InvariantCulture);               // could be empty;
                }
                else
                {
                    response.Amount = 0;
                }
                if (results.ContainsKey("card-name"))
                {
                    response.CardName = results["card-name"];
                }
                else
                {
                    response.CardName = string.Empty;
                }
            }
            return response;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Any exception inside the try is caught, logged, and its Message returned in place of a
        /// reply. Callers can tell a failure only by the content of the returned text.
        /// </summary>
        private string ProcessTransaction(string transaction)
        {
            string msg = string.Empty;

            try
            {
                // SecurityProtocol is process-wide, so each call also resets the allowed TLS
                // versions for every other request in the process.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                HttpWebRequest request = WebRequest.Create(_paymentUrl) as HttpWebRequest;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // ContentLength counts characters, which equals the bytes written, because every
                // body is ASCII: literal keys and separators plus URL-encoded values. StreamWriter
                // writes that text as UTF-8 without a byte-order mark.
                request.ContentLength = transaction.Length;
                request.Timeout = 300000; // 5 Minutes

                using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(transaction);
                    writer.Close();
                }
                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    // The reply is read as UTF-8 and trimmed, so trailing newlines never end up
                    // inside the last value.
                    using (StreamReader responseReader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        // Capture the resulting string of command
                        msg = responseReader.ReadToEnd().Trim();
                        webResponse.Close();
                    }
                }
            }
            catch (Exception ex) 
            {
                Log.Error(ex);
                msg = ex.Message;
            }

            return msg;
        }

        /// <summary>
        /// Splits the reply at each '&amp;', then each piece at its first '='. Key and value are
        /// URL-decoded only after the split, so %26 or %3D inside a value survives as '&amp;' or
        /// '='. Example: "FinalStatus=success&amp;MErrMsg=Card%20ok&amp;x=" gives FinalStatus
        /// "success" and MErrMsg "Card ok", and "x=" is dropped. Null or empty input gives an empty
        /// dictionary.
        /// </summary>
        private Dictionary<string, string> ParseResponseToDictionary(string response)
        {
            Dictionary<string, string> dResponse = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(response))
            {
                foreach (string pair in response.Split('&'))
                {
                    int splitIndex = pair.IndexOf('=');
                    // A piece is kept only when both the key before '=' and the value after it are
                    // non-empty. "a=b" passes (index 1, length 3); "a=", "=b" and a piece with no
                    // '=' fail.
                    if (splitIndex > 0 && pair.Length - 1 > splitIndex)
                    {
                        string key = pair.Substring(0, splitIndex);
                        string value = pair.Substring(splitIndex + 1, pair.Length - (splitIndex + 1));
                        // The duplicate test uses the key before decoding, so a repeated plain key
                        // keeps its first value.
                        if (!dResponse.ContainsKey(key))
                        {
                            dResponse.Add(HttpUtility.UrlDecode(key), HttpUtility.UrlDecode(value));
                        }
                    }
                }
            }
            return dResponse;
        }
        #endregion
    }
}
