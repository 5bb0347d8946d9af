/*
 * Holds the per-transaction data that PerformTransaction extracts from the input JSON and passes
 * to the dialog and to JSONFormat. The constructor fills every property except message and status,
 * which start null.
 */
using System;
using Newtonsoft.Json.Linq;



namespace Paytm
{
    public class RequestBody
    {
        public string productname { get; set; }
        public string billId { get; set; }
  
        public string amount { get; set; }
        /// <summary>
        /// Copy of the amount given at construction; it keeps that value even if amount is
        /// reassigned later.
        /// </summary>
        public string amountFromPos { get; set; }
        public string mobileNumber { get; set; }

        public string custName { get; set; }
     
        public string custpin { get; set; }
    
        public string custCardNo { get; set; }

        public string machineName { get; set; }

        public string operatorName { get; set; }

        /// <summary>
        /// Starts at "0" rather than null.
        /// </summary>
        public string unpaidBalance { get; set; }
        public string message { get; set; }

        public string status { get; set; }

        public string transType { get; set; }

        public string refundId { get; set; }

        public bool isClientOffline { get; set; }

        public bool IsTouchDevice { get; set; }
        /// <summary>
        /// Both flags default to false, which matches PerformTransaction's fallback when they are
        /// absent or cannot be parsed.
        /// </summary>
        public RequestBody(String prdName, string billId, string amt, string mobNo, string name, string cardNo, string pinno,string macName,string oprName, string transtype, string refundId, bool isClientOffline = false, bool IsTouchDevice = false)
        {
            productname = prdName;
            this.billId = billId;
            amount = amt;
            amountFromPos = amount;
            mobileNumber = mobNo;
            custName = name;
            machineName = macName;
            operatorName = oprName;
            custCardNo = cardNo;
            custpin = pinno;
            transType = transtype;
            this.refundId = refundId;
            unpaidBalance = "0";
            this.isClientOffline = isClientOffline;
            this.IsTouchDevice = IsTouchDevice;
        }
    }
}
