// Stand-in for the Paytm wallet payment server (a billing service that can't be had here).
// Plain: no state beyond the request. Listens with HttpListener on PaytmIntegration.config's
// alertURL, or on the prefix given as its argument, and answers the config's endpoints.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace PaytmServer
{
    public class Program
    {
        static void Main(string[] args)
        {
            HttpListener listener = Start(args.Length > 0 ? args[0] : null);
            Console.WriteLine("Paytm stand-in server listening on " + listener.Prefixes.First());
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string prefix)
        {
            string config = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "PaytmIntegration.config");
            var settings = XDocument.Load(config).Descendants("add").ToDictionary(a => (string)a.Attribute("key"), a => (string)a.Attribute("value"));
            prefix = prefix ?? settings["alertURL"];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context = null;
                    try
                    {
                        context = listener.GetContext();
                        string endPoint = context.Request.Url.AbsolutePath.Substring(new Uri(prefix).AbsolutePath.Length) + "?";
                        string key = settings.Keys.FirstOrDefault(k => k != "alertURL" && settings[k] == endPoint);
                        JObject answer = key == null ? null : Answer(key, context.Request);
                        context.Response.StatusCode = answer == null ? 404 : 200;
                        using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                            writer.Write(answer == null ? "" : answer.ToString());
                    }
                    catch (Exception)
                    {
                        if (context != null)
                            context.Response.Abort();
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static JObject Answer(string key, HttpListenerRequest request)
        {
            JObject body = new JObject();
            if (request.HasEntityBody)
                using (StreamReader reader = new StreamReader(request.InputStream))
                    body = JObject.Parse(reader.ReadToEnd());
            if (string.IsNullOrEmpty(request.QueryString["serviceUserId"]) || string.IsNullOrEmpty(request.QueryString["passCode"]))
                return Status(false, "Service user or pass code is missing.");
            switch (key)
            {
                case "postGetWalletURL":
                    return new JObject { ["subWallets"] = new JArray("FOOD", "GIFT", "FUEL") };
                case "postRedeemAmtURL":
                case "postAddAmtURL":
                    if (key == "postRedeemAmtURL" && string.IsNullOrEmpty(request.QueryString["otp"]))
                        return Status(false, "OTP is missing.");
                    double paid = body["subWallet"] == null ? 0 : body["subWallet"].Sum(w => (double)w["amount"]);
                    return Status(true, "Transaction Successful", paid > 0 ? paid : (double)body["amount"]);
                case "postCancelAmtURL":
                    return Status(true, "Transaction Cancelled");
                case "postGetSubWalletURL":
                    return Status(true, "Transaction Status", (double)body["amount"]);
            }
            return null;
        }

        static JObject Status(bool success, string message, double? amount = null)
        {
            JObject answer = new JObject { ["status"] = new JObject { ["code"] = "200", ["success"] = success, ["message"] = message } };
            if (amount != null)
                answer["amount"] = amount;
            return answer;
        }
    }
}
