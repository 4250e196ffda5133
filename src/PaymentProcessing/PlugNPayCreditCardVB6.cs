/*
 * Wraps PlugNPayCreditCard for VB6 callers. PreAuthVB6 through QueryTransactionVB6 call the
 * matching base operation and cast its interface result to the concrete response class that
 * operation builds. Batch work takes three steps: AddPaymentToListVB6 fills PaymentsToAuthorize,
 * BatchUploadVB6 sends that list, and CheckBatchUploadStatusVB6 returns the results as
 * pipe-delimited strings.
 */
namespace LordeVan.Utilities.PaymentProcessing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Concrete class that represents a PlugNPay credit card and exposes a VB6 friendly interface.
    /// </summary>
    public class PlugNPayCreditCardVB6 : PlugNPayCreditCard, IPlugNPayCreditCardVB6
    {
        /// <summary>
        /// Filled by AddPaymentToListVB6 and sent whole by BatchUploadVB6. Nothing in this class
        /// clears it, so payments added before an earlier upload are sent again.
        /// </summary>
        public List<Payment> PaymentsToAuthorize = new List<Payment>();
        public List<PlugNPayBatchUploadResponse> BatchPaymentsProcessing = new List<PlugNPayBatchUploadResponse>();

        /// <summary>
        /// Like the base parameterless constructor, this leaves PaymentUrl, UserId and Password to
        /// be set through their properties before use.
        /// </summary>
        public PlugNPayCreditCardVB6() : base() { }

        public PlugNPayAuthorizeResponse PreAuthVB6(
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
            // The cast holds because PreAuth builds a PlugNPayAuthorizeResponse. Authorize,
            // AuthorizePrevious and BatchUpload do the same, while Debit, Void and
            // QueryTransaction build PlugNPayGenericResponse.
            return (PlugNPayAuthorizeResponse)PreAuth(amount, name, number, expiration, cvv, address, zip, cardDescription, customerEmail, bUseAuth);
        }

        public PlugNPayAuthorizeResponse AuthorizeVB6(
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
            return (PlugNPayAuthorizeResponse)Authorize(amount, name, number, expiration, cvv, address, zip, cardDescription, customerEmail);
        }

        public PlugNPayAuthorizeResponse AuthorizePreviousVB6(string tokenId, decimal amount, string customerEmail)
        {
            return (PlugNPayAuthorizeResponse)AuthorizePrevious(tokenId, amount, customerEmail);
        }

        public PlugNPayGenericResponse DebitVB6(decimal amount, string transactionID)
        {
            return (PlugNPayGenericResponse)Debit(amount, transactionID);
        }

        public PlugNPayGenericResponse VoidVB6(decimal amount, string transactionID)
        {
            return (PlugNPayGenericResponse)Void(amount, transactionID);
        }

        public PlugNPayGenericResponse QueryTransactionVB6(string orderId, DateTime transactionDate)
        {
            return (PlugNPayGenericResponse)QueryTransaction(orderId, transactionDate);
        }

        public PlugNPayAuthorizeResponse BatchUploadVB6(string batchId)
        {
            return (PlugNPayAuthorizeResponse)BatchUpload(PaymentsToAuthorize, batchId);
        }

        /// <summary>
        /// Each row becomes nine '|'-separated fields in this order: Success, ErrorMessage,
        /// ResponseCode, TokenId, CardAmount, CardName, last four of CardLastFour, CardExpiration
        /// and CustOrOrderID. AuthCode is left out. CardAmount is formatted with the current
        /// culture, so 12.5 may come out as "12,5".
        /// </summary>
        public string[] CheckBatchUploadStatusVB6(string batchId)
        {
            List<PlugNPayBatchUploadResponse> results = CheckBatchUploadStatus(batchId);
            string[] rtnStrArr = new string[results.Count];
            for (int i = 0; i < results.Count; i++)
            {
                // A CardLastFour under four characters throws ArgumentOutOfRangeException. The
                // failure row's "0000" passes.
                string lastfour = results[i].CardLastFour.Substring(results[i].CardLastFour.Length - 4);
                rtnStrArr[i] = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}",
                    results[i].Success,
                    results[i].ErrorMessage,
                    results[i].ResponseCode,
                    results[i].TokenId,
                    results[i].CardAmount,
                    results[i].CardName,
                    lastfour,
                    results[i].CardExpiration,
                    results[i].CustOrOrderID);
            }
            return rtnStrArr;
        }

        /// <summary>
        /// Stores the values as given, without trimming or checks; they are URL-encoded only when
        /// BatchUpload writes them.
        /// </summary>
        public void AddPaymentToListVB6(decimal amount, string name, string number, string expirationDate, string custOrOrderId)
        {
            Payment payment = new Payment();
            payment.Amount = amount;
            payment.Name = name;
            payment.Number = number;
            payment.Expiration = expirationDate;
            payment.CustOrOrderID = custOrOrderId;
            PaymentsToAuthorize.Add(payment);
        }

        public string voidvb6(string net)
        {
            return null;
        }
    }
}
