namespace LordeVan.Utilities.PaymentProcessing
{
    public class Payment
    {
        /// <summary>
        /// Decimal amount for the charge.
        /// </summary>
        public decimal Amount { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public string Expiration { get; set; }

        public string CVV { get; set; }

        public string Address { get; set; }

        public string Zip { get; set; }

        public string CardDescription { get; set; } //Last 4 and type

        public string CustOrOrderID { get; set; } //Usually the customer ID for identification in payment processor
    }
}
