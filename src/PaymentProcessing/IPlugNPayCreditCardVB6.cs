namespace LordeVan.Utilities.PaymentProcessing
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("4F8D2A6B-91C3-4E57-B0A8-3D6E29F1C784")]
    internal interface IPlugNPayCreditCardVB6
    {
        PlugNPayAuthorizeResponse PreAuthVB6(decimal amount, string name, string number, string expiration, string cvv, string address, string zip, string cardDescription, string customerEmail, bool bUseAuth);

        PlugNPayAuthorizeResponse AuthorizeVB6(decimal amount, string name, string number, string expiration, string cvv, string address, string zip, string cardDescription, string customerEmail);

        PlugNPayAuthorizeResponse AuthorizePreviousVB6(string tokenId, decimal amount, string customerEmail);

        PlugNPayGenericResponse DebitVB6(decimal amount, string transactionID);

        PlugNPayGenericResponse VoidVB6(decimal amount, string transactionID);

        PlugNPayGenericResponse QueryTransactionVB6(string orderId, DateTime transactionDate);

        PlugNPayAuthorizeResponse BatchUploadVB6(string batchId);

        string[] CheckBatchUploadStatusVB6(string batchId);

        void AddPaymentToListVB6(decimal amount, string name, string number, string expirationDate, string custOrOrderId);
    }
}
