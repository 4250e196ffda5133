namespace LordeVan.Utilities.PaymentProcessing
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The card operations of a payment gateway.
    /// </summary>
    public interface ICreditCard
    {
        ICreditCardResponse PreAuth(decimal amount, string name, string number, string expiration, string cvv, string address, string zip, string cardDescription, string customerEmail, bool bUseAuth);

        ICreditCardResponse Authorize(decimal amount, string name, string number, string expiration, string cvv, string address, string zip, string cardDescription, string customerEmail);

        ICreditCardResponse AuthorizePrevious(string tokenId, decimal amount, string customerEmail);

        ICreditCardResponse BatchUpload(List<Payment> payments, string batchId);

        List<PlugNPayBatchUploadResponse> CheckBatchUploadStatus(string batchId);

        ICreditCardResponse Debit(decimal amount, string transactionID);

        ICreditCardResponse Void(decimal amount, string transactionID);

        ICreditCardResponse QueryTransaction(string orderId, DateTime transactionDate);
    }
}
