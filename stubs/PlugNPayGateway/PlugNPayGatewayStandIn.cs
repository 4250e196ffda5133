// Stand-in for the PlugNPay card gateway that PlugNPayCreditCard posts to. The gateway is a billing
// service and is not rebuilt: this listener on 127.0.0.1 reads the form-encoded POST and answers in
// the gateway's key=value&... form for each mode the library sends, keeping the orders and batches
// it was sent while it runs. It answers unpaid: every card is declined unless a test's own call to
// SetApproving turns approval on; no argument, setting or file can. Every mode but auth must send
// the account's password, which it is started with. Run it as:
// mono PlugNPayGatewayStandIn.exe PORT PASSWORD
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace PlugNPayGatewayStandIn
{
    /// <summary>
    /// Keeps everything in memory while it runs and serves one request at a time. The single
    /// listener thread reads each form-encoded POST, and Answer picks a reply by mode under one
    /// lock. Charge records each card it charges as an order that authprev, mark, void and
    /// query_trans later find by its orderID. Batchfile charges each storedata row and keeps the
    /// resulting list under its batchid for batchresults.
    /// </summary>
    public class PlugNPayGatewayStandIn : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly Dictionary<string, Order> _orders = new Dictionary<string, Order>();
        private readonly Dictionary<string, List<Order>> _batches = new Dictionary<string, List<Order>>();
        private readonly string _password;
        private bool _approving;
        private int _sequence;

        public PlugNPayGatewayStandIn(int port, string password)
        {
            _password = password;
            Url = "http://127.0.0.1:" + port + "/payment/pnpremote.cgi";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public string Url { get; }

        public static void Main(string[] args)
        {
            using (var standIn = new PlugNPayGatewayStandIn(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("PlugNPay gateway stand-in (declines every card) at " + standIn.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// For tests only: whether cards sent from now on are approved.
        /// </summary>
        public void SetApproving(bool approve)
        {
            _approving = approve;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                using (HttpListenerResponse response = context.Response)
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string answer;
                    lock (_lock)
                    {
                        answer = string.Join("&", Answer(HttpUtility.ParseQueryString(body))
                            .Select(kv => HttpUtility.UrlEncode(kv.Key) + "=" + HttpUtility.UrlEncode(kv.Value)));
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    response.KeepAlive = false;
                    response.ContentType = "text/plain";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        private Dictionary<string, string> Answer(NameValueCollection form)
        {
            string mode = form["mode"] ?? "auth";
            Order order;
            // An authorization may come with the account name alone; a password that is sent must
            // be the account's.
            if ((mode != "auth" || form["publisher-password"] != null) && form["publisher-password"] != _password)
            {
                return Problem("Invalid publisher-password.", null);
            }
            switch (mode)
            {
                case "checkcard":
                case "auth":
                    return Charged(Charge(form["card-name"], form["card-number"], form["card-exp"], form["card-amount"] ?? "0.00", null));
                case "authprev":
                    if (!_orders.TryGetValue(form["prevorderid"] ?? "", out order))
                    {
                        return Problem("No previous order " + form["prevorderid"] + ".", form["prevorderid"]);
                    }
                    var again = Charged(Charge(order.Name, order.Number, order.Exp, form["card-amount"], null));
                    again["prevorderid"] = order.Id;
                    again["receiptcc"] = Masked(order.Number);
                    return again;
                case "mark":
                    if (!_orders.TryGetValue(form["orderID"] ?? "", out order) || order.Status != "success" || order.Voided)
                    {
                        return Problem("Order " + form["orderID"] + " is not an approved order.", form["orderID"]);
                    }
                    if (order.Marked)
                    {
                        var duplicate = Problem("Order " + order.Id + " was already marked.", order.Id);
                        duplicate["Duplicate"] = "yes";
                        return duplicate;
                    }
                    order.Marked = true;
                    return new Dictionary<string, string> { { "FinalStatus", "pending" }, { "success", "yes" }, { "orderID", order.Id } };
                case "void":
                    if (!_orders.TryGetValue(form["orderID"] ?? "", out order) || order.Voided)
                    {
                        return Problem("No open order " + form["orderID"] + " to void.", form["orderID"]);
                    }
                    order.Voided = true;
                    return new Dictionary<string, string> { { "FinalStatus", "success" }, { "success", "yes" }, { "orderID", order.Id } };
                case "query_trans":
                    if (!_orders.TryGetValue(form["orderID"] ?? "", out order))
                    {
                        return Problem("No order " + form["orderID"] + ".", form["orderID"]);
                    }
                    return new Dictionary<string, string>
                    {
                        { "FinalStatus", order.Voided ? "void" : order.Status }, { "orderID", order.Id }, { "card-name", order.Name },
                        { "card-number", Masked(order.Number) }, { "card-exp", order.Exp }, { "card-amount", order.Amount }, { "auth_date", order.Date }
                    };
                case "batchfile":
                    // The data is a header line, then one tab-separated storedata line a payment.
                    var batch = new List<Order>();
                    foreach (string[] row in (form["data"] ?? "").Split('\n').Select(l => l.Split('\t')).Where(r => r[0] == "storedata" && r.Length > 5))
                    {
                        batch.Add(Charge(row[2], row[3], row[4], row[1], row[5]));
                    }
                    _batches[form["batchid"] ?? ""] = batch;
                    return new Dictionary<string, string> { { "FinalStatus", "success" }, { "batchid", form["batchid"] }, { "num-txns", batch.Count.ToString() } };
                case "batchresults":
                    List<Order> sent;
                    if (!_batches.TryGetValue(form["batchid"] ?? "", out sent))
                    {
                        return Problem("No batch " + form["batchid"] + ".", null);
                    }
                    // Each row: status, message, response code, order id, auth code, three fields the
                    // library skips, then amount, name, card number, expiry and account code.
                    return new Dictionary<string, string>
                    {
                        { "FinalStatus", "success" },
                        { "results", string.Join("\n", sent.Select(o => string.Join("\t",
                            o.Status == "success" ? "success" : "problem", o.Message, o.RespCode, o.Id, o.AuthCode,
                            "", o.Date, "", o.Amount, o.Name, Masked(o.Number), o.Exp, o.AcctCode))) }
                    };
                default:
                    return Problem("Unknown mode " + mode + ".", null);
            }
        }

        private Order Charge(string name, string number, string exp, string amount, string acctCode)
        {
            var order = new Order
            {
                Id = DateTime.Now.ToString("yyyyMMddHHmmss") + (++_sequence).ToString("D5"),
                Name = name ?? "", Number = number ?? "", Exp = exp ?? "", Amount = amount ?? "0.00", AcctCode = acctCode ?? "",
                Date = DateTime.Today.ToString("yyyyMMdd")
            };
            if (_approving)
            {
                order.Status = "success";
                order.AuthCode = "TST" + _sequence.ToString("D3");
                order.RespCode = "00";
                order.Message = "Approved";
            }
            else
            {
                order.Status = "badcard";
                order.AuthCode = "";
                order.RespCode = "05";
                order.Message = "Card declined: the stand-in gateway approves no card unless a test sets it to.";
            }
            _orders[order.Id] = order;
            return order;
        }

        private static Dictionary<string, string> Charged(Order order)
        {
            var answer = new Dictionary<string, string>
            {
                { "FinalStatus", order.Status }, { "success", order.Status == "success" ? "yes" : "no" }, { "orderID", order.Id },
                { "resp-code", order.RespCode }, { "card-name", order.Name }, { "card-amount", order.Amount }, { "auth_date", order.Date }
            };
            if (order.Status == "success")
            {
                answer["auth-code"] = order.AuthCode;
                answer["avs-code"] = "Y";
                answer["cvvresp"] = "M";
            }
            else
            {
                answer["MErrMsg"] = order.Message;
            }
            return answer;
        }

        private static Dictionary<string, string> Problem(string message, string orderId)
        {
            var answer = new Dictionary<string, string> { { "FinalStatus", "problem" }, { "success", "no" }, { "MErrMsg", message } };
            if (!string.IsNullOrEmpty(orderId))
            {
                answer["orderID"] = orderId;
            }
            return answer;
        }

        private static string Masked(string number)
        {
            return number.Length > 8 ? number.Substring(0, 4) + new string('*', number.Length - 8) + number.Substring(number.Length - 4) : number;
        }

        private class Order
        {
            public string Id, Name, Number, Exp, Amount, AcctCode, Date, Status, AuthCode, RespCode, Message;
            public bool Marked, Voided;
        }
    }
}
