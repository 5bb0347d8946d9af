/*
 * Carries the query values that getURL appends to every request; FetchParamValues fills all of
 * them except id, outletId and otp, which stay null.
 */
namespace Paytm
{
    public class RequestParams
    {
        public string id { get; set; }
        public string serviceUserId { get; set; }
        public string passCode { get; set; }
        public string rootOrderNo { get; set; }
        public string transType { get; set; }
        public string outletId { get; set; }
        public string otp { get; set; }
        public string skewCode { get; set; }
    }
}
