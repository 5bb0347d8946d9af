/*
 * Shapes a RequestBody into a nested JSON request: a body object that holds a customer object plus
 * the bill, amount, client, transaction and refund fields. The first constructor also adds a
 * subWallet array, and the second leaves that property out. JSONString renders body as text.
 */
using Newtonsoft.Json.Linq;


namespace Paytm
{
    public class JSONFormat
    {
        public JObject customer { get; set; }
        public JObject body { get; set; }

        /// <summary>
        /// Properties are added in this order: customer, subWallet, then the bill fields. Apart
        /// from subWallet, the order matches the other constructor. ja is placed under subWallet as
        /// given.
        /// </summary>
        public JSONFormat(JArray ja,RequestBody requestBody)
        {
           
               customer = new JObject();
               body = new JObject();

              customer["mobile"] = requestBody.mobileNumber;
              customer["name"] = requestBody.custName;
              customer["pin"] = requestBody.custpin;
              customer["cardNo"] = requestBody.custCardNo;
              body["customer"] = customer;
              body["subWallet"] = ja;
              body["billId"] = requestBody.billId;
              body["amount"] = requestBody.amount;
              body["machineName"] = requestBody.machineName;
              body["operatorName"] = requestBody.operatorName;
              body["transactionType"] = requestBody.transType;
              body["refundId"] = requestBody.refundId;
        }

        /// <summary>
        /// Same layout as the constructor above, without the subWallet property.
        /// </summary>
        public JSONFormat(RequestBody requestBody)
        {
            customer = new JObject();
            body = new JObject();

            customer["mobile"] = requestBody.mobileNumber;
            customer["name"] = requestBody.custName;
            customer["pin"] = requestBody.custpin;
            customer["cardNo"] = requestBody.custCardNo;
            body["customer"] = customer;
            body["billId"] = requestBody.billId;
            body["amount"] = requestBody.amount;
            body["machineName"] = requestBody.machineName;
            body["operatorName"] = requestBody.operatorName;
            body["transactionType"] = requestBody.transType;
            body["refundId"] = requestBody.refundId;
        }

        /// <summary>
        /// JObject.ToString() produces indented JSON.
        /// </summary>
        public string JSONString()
        {
            return body.ToString();
        }
    }
}
