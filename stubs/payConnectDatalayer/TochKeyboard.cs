// Stand-in for the POS maker's on-screen keyboard (TochKeyboard in payConnectDatalayer.dll),
// a Windows device helper that is not rebuilt here: opening and closing do nothing.
namespace payConnectDatalayer
{
    public class TochKeyboard
    {
        public void callTouchKeyboard(double x, double y)
        {
        }

        public void killTouchKeyboard()
        {
        }
    }
}
