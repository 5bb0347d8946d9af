/*
 * Plain holder pairing a sub-wallet name with its amount, kept as text.
 */
namespace Paytm
{
    public class SubWallet
    {
        public string name { get; set; }

        public string price { get; set; }
        public SubWallet() { }
    }
}
