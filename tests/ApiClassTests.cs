using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Paytm.Tests
{
    // Through ApiClass as UserControl1 calls it: credentials from the stand-in POS database
    // (stubs/pos-db.sql), URLs from PaytmIntegration.config, answers from stubs/PaytmServer.
    public class ApiClassTests
    {
        /// <summary>
        /// The bill amount is "100", which the add-money check expects back when no sub-wallet
        /// carries an amount. Card "5555" and pin "8642" are the values checked in the posted body.
        /// </summary>
        static RequestBody Bill()
        {
            return new RequestBody("RPOS7", "B-17", "100", "9800000000", "Asha", "5555", "8642", "COUNTER-1", "cashier", "WITHDRAW", "");
        }

        static ApiClass Api(RequestBody bill)
        {
            // pd is shared static state. Resetting it on every call keeps each test from depending
            // on what an earlier test left there.
            PaytmIntegrationClass.pd = new payConnectDatalayer.payConnectDatalayer("RPOS7", false);
            return new ApiClass(bill, "RPOS7");
        }

        [Fact]
        public void Url_CarriesDatabaseCredentials_ShopLicenceWithoutDashes_AndOtp()
        {
            ApiClass api = Api(Bill());

            Assert.Equal("http://localhost:8095/paytm/redeem?serviceUserId=shop-720&passCode=pass-720&rootOrderNo=RAD00022026&transactionType=WITHDRAW&skewCode=720&transactionId=prn&otp=123456",
                api.getURL("postRedeemAmtURL", ApiClass.requestParam, "123456", "prn"));
        }

        [Fact]
        public void WalletList_ComesBackWithDatabaseCredentialsAccepted()
        {
            // Start(null) listens on the config's alertURL. Disposing the listener at the end of
            // the block makes IsListening false, which ends the server's background loop and frees
            // the prefix for the no-server test.
            using (PaytmServer.Program.Start(null))
            {
                JObject wallets = (JObject)Api(Bill()).getRequest("postGetWalletURL");

                Assert.NotEmpty(wallets["subWallets"]);
            }
        }

        [Fact]
        public void PayAddAndCancel_PostTheBillWithPinCardAndSubWallets()
        {
            RequestBody bill = Bill();
            ApiClass api = Api(bill);
            // The amounts are strings, but the server sums them as doubles, so 30 + 45 gives the
            // 75 asserted below.
            JArray subWallets = new JArray(new JObject { ["type"] = "FOOD", ["amount"] = "30" }, new JObject { ["type"] = "GIFT", ["amount"] = "45" });
            string body = new JSONFormat(subWallets, bill).JSONString();
            JObject sent = JObject.Parse(body);
            Assert.Equal("8642", (string)sent["customer"]["pin"]);
            Assert.Equal("5555", (string)sent["customer"]["cardNo"]);
            Assert.Equal(new[] { "30", "45" }, sent["subWallet"].Select(w => (string)w["amount"]));

            using (PaytmServer.Program.Start(null))
            {
                JObject paid = (JObject)api.postRequest(body, "postRedeemAmtURL", "123456", "prn");
                Assert.True((bool)paid["status"]["success"]);
                Assert.Equal(75d, (double)paid["amount"]);

                JObject noOtp = (JObject)api.postRequest(body, "postRedeemAmtURL", "", "prn");
                Assert.False((bool)noOtp["status"]["success"]);

                // A zero sub-wallet total makes the server fall back to the body's own amount,
                // which is the bill's 100.
                JArray noAmounts = new JArray(new JObject { ["type"] = "FOOD", ["amount"] = "0" });
                JObject added = (JObject)api.postRequest(new JSONFormat(noAmounts, bill).JSONString(), "postAddAmtURL", "");
                Assert.True((bool)added["status"]["success"]);
                Assert.Equal(100d, (double)added["amount"]);

                JObject cancelled = (JObject)api.postRequest(body, "postCancelAmtURL", "");
                Assert.Contains("Transaction Cancelled", (string)cancelled["status"]["message"]);
            }
        }

        [Fact]
        public void Call_WithNoServerListening_ReturnsCode400Failure()
        {
            // Nothing is listening, so the call cannot connect. ApiClass reports this as a JObject
            // with code "400" and status "failure" instead of throwing.
            JObject res = (JObject)Api(Bill()).getRequest("postGetWalletURL");

            Assert.Equal("400", (string)res["code"]);
            Assert.Equal("failure", (string)res["status"]);
        }
    }
}
