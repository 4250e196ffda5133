/*
 * Drives the credit-card client against a local gateway that each test instance starts on a free
 * port and disposes afterwards. The gateway declines cards until SetApproving(true) is called, so
 * each test picks its outcome by when it flips that switch. Tests cover pre-authorizing,
 * authorizing, charging again from an earlier token, marking for settlement, querying and voiding,
 * plus the VB6 wrappers with batch upload. They also cover argument checks and the text returned
 * when no server answers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LordeVan.Utilities.PaymentProcessing;
using Xunit;
using Gateway = PlugNPayGatewayStandIn.PlugNPayGatewayStandIn;

namespace LordeVan.Utilities.Tests
{
    /// <summary>
    /// xUnit creates a new instance for every test, so each test gets its own gateway, and Dispose
    /// shuts it down after that test.
    /// </summary>
    public sealed class PaymentTests : IDisposable
    {
        private const string Card = "4111111111111111";
        /// <summary>
        /// The password contains &amp;, + and %, which have meaning in form-encoded text. A
        /// successful login with it shows the value reaches the gateway unchanged.
        /// </summary>
        private const string Password = "p&ss+w%rd";
        private readonly Gateway _gateway = new Gateway(TestSupport.FreePort(), Password);

        public void Dispose()
        {
            _gateway.Dispose();
        }

        private PlugNPayCreditCard NewCard()
        {
            // Each call builds a fresh client against the gateway's URL, with the password the
            // gateway expects.
            return new PlugNPayCreditCard(_gateway.Url, "acct", Password);
        }

        [Fact]
        public void CardsAreDeclinedUnlessTheGatewayApproves()
        {
            // Even a declined pre-auth returns a non-empty TokenID, with Success false and
            // FinalStatus badcard.
            ICreditCardResponse checkedCard = NewCard().PreAuth(0, "Pat Doe", Card, "12/29", "123", "1 Main St", "12345", "Visa", null, false);
            Assert.Equal("badcard", checkedCard.FinalStatus);
            Assert.False(checkedCard.Success);
            Assert.StartsWith("Card declined", checkedCard.MErrMsg);
            Assert.NotEmpty(checkedCard.TokenID);

            var authorized = (PlugNPayAuthorizeResponse)NewCard().Authorize(12.5m, "Pat Doe", Card, "12/29", "123", "1 Main St", "12345", "Visa", "pat@mail.example");
            Assert.Equal("badcard", authorized.FinalStatus);
            // A declined authorization carries no auth code.
            Assert.Null(authorized.AuthCode);

            _gateway.SetApproving(true);
            // Once approving, the response reports the last four digits of the card number and AVS
            // code Y.
            var preAuth = (PlugNPayAuthorizeResponse)NewCard().PreAuth(0, "Pat Doe", Card, "12/29", "123", "1 Main St", "12345", "Visa", null, true);
            Assert.Equal("success", preAuth.FinalStatus);
            Assert.Equal("1111", preAuth.LastFour);
            Assert.Equal("Y", preAuth.AvsCode);
        }

        [Fact]
        public void AnApprovedOrderIsChargedAgainMarkedQueriedAndVoided()
        {
            _gateway.SetApproving(true);
            PlugNPayCreditCard card = NewCard();
            var first = (PlugNPayAuthorizeResponse)card.Authorize(12.5m, "Pat Doe", Card, "12/29", "123", "1 Main St", "12345", "Visa", null);
            Assert.Equal(new[] { "success", "1111" }, new[] { first.FinalStatus, first.LastFour });
            // AuthDate holds a date with no time part, so it equals DateTime.Today.
            Assert.Equal(DateTime.Today, first.AuthDate);

            // AuthorizePrevious charges again from an earlier order. The new response gets its own
            // TokenID, records the old one as PrevTokenID, and still knows the last four digits.
            var again = (PlugNPayAuthorizeResponse)card.AuthorizePrevious(first.TokenID, 5m, null);
            Assert.Equal("success", again.FinalStatus);
            Assert.Equal(first.TokenID, again.PrevTokenID);
            Assert.NotEqual(first.TokenID, again.TokenID);
            Assert.Equal("1111", again.LastFour);

            // Debit marks an approved order for settlement and answers pending. Marking the same
            // order again is flagged Duplicate with an "already marked" message instead of a
            // second charge.
            Assert.Equal("pending", card.Debit(12.5m, first.TokenID).FinalStatus);
            var twice = (PlugNPayGenericResponse)card.Debit(12.5m, first.TokenID);
            Assert.True(twice.Duplicate);
            Assert.Contains("already marked", twice.MErrMsg);

            // QueryTransaction takes the token and the order date. It returns the amount as a
            // double, along with the expiration date and the name on the card.
            var query = (PlugNPayGenericResponse)card.QueryTransaction(first.TokenID, DateTime.Today);
            Assert.Equal("success", query.FinalStatus);
            Assert.Equal(12.5, query.Amount);
            Assert.Equal("12/29", query.ExpirationDate);
            Assert.Equal("Pat Doe", query.CardName);
            var record = new CreditCardDTO(query);
            // CardDescription is the card name followed by the first four and last four digits,
            // with eight asterisks between them.
            Assert.Equal("Pat Doe 4111********1111", record.CardDescription);
            Assert.Equal(first.TokenID, record.Token);
            // ToString lists the response fields as name=value pairs, each after a CR LF.
            Assert.Contains("\r\ncard-name=Pat Doe", query.ToString());

            // Voiding the second charge changes its later query status to void.
            Assert.Equal("success", card.Void(5m, again.TokenID).FinalStatus);
            Assert.Equal("void", card.QueryTransaction(again.TokenID, DateTime.Today).FinalStatus);

            CultureInfo culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so this block checks that the amount still
            // travels as 7.25 and parses back as 7.25.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var commaCulture = (PlugNPayAuthorizeResponse)card.Authorize(7.25m, "Pat Doe", Card, "12/29", "123", "1 Main St", "12345", "Visa", null);
                var queried = (PlugNPayGenericResponse)card.QueryTransaction(commaCulture.TokenID, DateTime.Today);
                Assert.Contains("card-amount=7.25", queried.RawResponse);
                Assert.Equal(7.25, queried.Amount);
            }
            finally
            {
                // Restoring the culture in finally keeps a failed assertion from leaving the
                // thread in de-DE for later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnknownOrdersAndBatchesAnswerProblem()
        {
            PlugNPayCreditCard card = NewCard();
            // An order ID the gateway never issued answers problem from each operation that looks
            // it up.
            var previous = (PlugNPayAuthorizeResponse)card.AuthorizePrevious("20260101000000", 5m, null);
            Assert.Equal("problem", previous.FinalStatus);
            Assert.Equal("problem", card.QueryTransaction("20260101000000", DateTime.Today).FinalStatus);
            Assert.Equal("problem", card.Debit(1m, "20260101000000").FinalStatus);

            List<PlugNPayBatchUploadResponse> rows = card.CheckBatchUploadStatus("no-such-batch");
            // An unknown batch still yields one row, with Success FALSE, ResponseCode FAILED and
            // last four 0000.
            Assert.Equal(new[] { "FALSE", "FAILED", "0000" }, new[] { rows[0].Success, rows[0].ResponseCode, rows[0].CardLastFour });
        }

        [Fact]
        public void TheVb6FormsRunTheSameJobs()
        {
            // The VB6 form takes its URL and credentials through properties instead of constructor
            // arguments.
            var card = new PlugNPayCreditCardVB6 { PaymentUrl = _gateway.Url, UserId = "acct", Password = Password };
            Assert.Equal("badcard", card.PreAuthVB6(1m, "Pat Doe", Card, "12/29", "123", "1 Main St", "12345", "Visa", null, false).FinalStatus);
            card.AddPaymentToListVB6(20m, "Pat Doe", Card, "12/29", "C-7");
            // BatchUploadVB6 echoes back the batch ID it was given.
            Assert.Equal("B-1", card.BatchUploadVB6("B-1").BatchID);
            // Each status row is a pipe-separated string. It starts with the status and message,
            // and ends with the amount, name, last four, expiry and the last argument given to
            // AddPaymentToListVB6.
            string[] declined = card.CheckBatchUploadStatusVB6("B-1");
            Assert.StartsWith("problem|Card declined", Assert.Single(declined));
            Assert.EndsWith("|20|Pat Doe|1111|12/29|C-7", declined[0]);

            // The list is never cleared, so the second batch sends the first payment again.
            _gateway.SetApproving(true);
            card.AddPaymentToListVB6(30m, "Lee Roe", "5500000000000004", "01/30", "C-8");
            card.BatchUploadVB6("B-2");
            string[] approved = card.CheckBatchUploadStatusVB6("B-2");
            // approved[1] is the payment added second. Approved rows carry the message Approved
            // and response code 00.
            Assert.Equal(2, approved.Length);
            Assert.StartsWith("success|Approved|00|", approved[1]);
            Assert.EndsWith("|30|Lee Roe|0004|01/30|C-8", approved[1]);

            PlugNPayAuthorizeResponse auth = card.AuthorizeVB6(9m, "Pat Doe", Card, "12/29", "123", "1 Main St", "12345", "Visa", null);
            Assert.Equal("success", auth.FinalStatus);
            Assert.Equal(auth.TokenID, card.AuthorizePreviousVB6(auth.TokenID, 3m, null).PrevTokenID);
            Assert.Equal("pending", card.DebitVB6(9m, auth.TokenID).FinalStatus);
            Assert.Equal("Pat Doe", card.QueryTransactionVB6(auth.TokenID, DateTime.Today).CardName);
            Assert.Equal("success", card.VoidVB6(9m, auth.TokenID).FinalStatus);
        }

        [Fact]
        public void MistakesAreRejectedAndAnUnreachableGatewayComesBackAsText()
        {
            // The constructor throws ArgumentException for an empty URL, an empty user ID or a
            // null password.
            Assert.Throws<ArgumentException>(() => new PlugNPayCreditCard("", "acct", "secret"));
            Assert.Throws<ArgumentException>(() => new PlugNPayCreditCard(_gateway.Url, "", "secret"));
            Assert.Throws<ArgumentException>(() => new PlugNPayCreditCard(_gateway.Url, "acct", null));
            PlugNPayCreditCard card = NewCard();
            // LastFour accepts exactly four digits, so a letter or a three-digit value throws.
            Assert.Throws<ArgumentException>(() => card.LastFour = "12a4");
            Assert.Throws<ArgumentException>(() => card.LastFour = "123");

            // A wrong password still gets a parsed answer: status problem and the gateway's
            // message.
            var wrongLogin = new PlugNPayCreditCard(_gateway.Url, "acct", "secret").PreAuth(0, "Pat Doe", Card, "12/29", "123", "1 Main St", "12345", "Visa", null, false);
            Assert.Equal(new[] { "problem", "Invalid publisher-password." }, new[] { wrongLogin.FinalStatus, wrongLogin.MErrMsg });

            // A free port with no listener makes each request fail. The client puts text in
            // RawResponse and leaves FinalStatus null instead of throwing.
            var offline = new PlugNPayCreditCard("http://127.0.0.1:" + TestSupport.FreePort() + "/", "acct", "secret");
            ICreditCardResponse response = offline.Void(1m, "20260101000000");
            Assert.False(string.IsNullOrEmpty(response.RawResponse));
            Assert.Null(response.FinalStatus);
            Assert.Null(offline.AuthorizePrevious("20260101000000", 1m, null).FinalStatus);
            Assert.Null(offline.Debit(1m, "20260101000000").FinalStatus);
            Assert.Null(offline.QueryTransaction("20260101000000", DateTime.Today).FinalStatus);
        }
    }
}
