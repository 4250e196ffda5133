/*
 * Settable record for the outcome of one batch upload entry: the customer id, a success value and
 * error text, the card result fields, and the customer or order reference. CustID and CardAmount
 * start at zero.
 */
namespace LordeVan.Utilities.PaymentProcessing
{
    public class PlugNPayBatchUploadResponse
    {
        public int CustID { get; set; } = 0;

        public string Success { get; set; }

        public string ErrorMessage { get; set; }

        #region Credit Card related fields

        public string ResponseCode { get; set; }

        public string TokenId { get; set; }

        public string AuthCode { get; set; }

        public double CardAmount { get; set; } = 0;

        public string CardName { get; set; }

        public string CardLastFour { get; set; }

        public string CardExpiration { get; set; }
        #endregion Credit Card related fields

        public string CustOrOrderID { get; set; }
    }
}
