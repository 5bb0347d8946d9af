/*
 * Runs PerformTransaction on a request that lacks productName and checks both the failure JSON it
 * returns and the masked pin in its log.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Paytm.Tests
{
    public class PerformTransactionTests
    {
        [Fact]
        public void RequestWithoutProductName_FailsWithErrorMessage_AndLogsPinMasked()
        {
            // Json.NET accepts this relaxed JSON with single quotes and bare names. With no
            // productName the call hits a null reference, which comes back in message.
            string request = "{ billId: 'B-17', Amount: '100', TransactionType: 'WITHDRAW', RefundId: '', customer: { mobile: '9800000000', cardNo: '5555', pin: '8642', name: 'Asha' } }";

            JObject result = JObject.Parse(new PaytmIntegrationClass().PerformTransaction(request));

            Assert.Equal("failure", (string)result["status"]);
            Assert.StartsWith("Object reference not set to an instance of an object", (string)result["message"]);
            string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Paytm.log"));
            // The log keeps the pin field but masks its value, and the raw pin must appear nowhere
            // in the file.
            Assert.Contains("\"pin\": \"****\"", log);
            Assert.DoesNotContain("8642", log);
        }
    }
}
