/*
 * Holds card details taken from a payment processor response: a token, the last four digits, a
 * display description, the raw response text and the authorization date. One of two constructors
 * fills the values, and afterwards they can be changed only from inside this assembly, because
 * every setter is internal.
 */
using System;

namespace LordeVan.Utilities.PaymentProcessing
{
    public class CreditCardDTO
    {
        #region PATTERNS

        private const string CARD_DESCRIPTION_FMT = "{0} {1}";

        #endregion

        private string _rawResponse;
        private string _token;
        private string _lastFour;
        private string _cardDescription;
        private DateTime _dateLastAuthorized;

        public CreditCardDTO(PlugNPayGenericResponse authResp)
        {
            // authResp must not be null; every field is copied from it.
            RawResponse = authResp.RawResponse;
            Token = authResp.TokenID;
            LastFour = authResp.LastFour;
            // Joins the card name and the last four digits with one space, so "Visa" and "1234"
            // give "Visa 1234".
            CardDescription = string.Format(CARD_DESCRIPTION_FMT, authResp.CardName, LastFour);
            DateLastAuthorized = authResp.AuthDate;
        }

        /// <summary>For specific creation only (known token/lastFour)</summary>
        public CreditCardDTO(string token, string lastFour, string cardDesc)
        {
            // RawResponse stays null and DateLastAuthorized stays at default(DateTime) when this
            // constructor is used.
            Token = token;
            LastFour = lastFour;
            CardDescription = cardDesc;
        }

        public string RawResponse { get { return _rawResponse; } internal set { _rawResponse = value; } }

        public string Token { get { return _token; } internal set { _token = value; } }

        public string LastFour { get { return _lastFour; } internal set { _lastFour = value; } }

        public string CardDescription { get { return _cardDescription; } internal set { _cardDescription = value; } }

        public DateTime DateLastAuthorized { get { return _dateLastAuthorized; } internal set { _dateLastAuthorized = value; } }

    }
}
