namespace LordeVan.Utilities.PaymentProcessing
{
    /// <summary>
    /// What a gateway answered: its raw text and the status, token and error message read from it.
    /// </summary>
    public interface ICreditCardResponse
    {
        string RawResponse { get; }

        string FinalStatus { get; }

        bool Success { get; }

        string TokenID { get; }

        string MErrMsg { get; }
    }
}
