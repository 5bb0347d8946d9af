/*
 * Runs one wallet transaction dialog. The constructor loads sub-wallet names through ApiClass,
 * lists them with zero amounts, and picks PAY mode for a withdrawal or ADD mode for anything else.
 * Keys and buttons lead to pay, Add or cancel, which reset the shared retry counter and call
 * DoOperation. DoOperation posts the wallet list and request body as JSON, stores the reply in the
 * static ApiClass.result and sets the static responseStatus. A 202 reply starts CheckStatus
 * polling. The caller reads the outcome from these statics once the host window closes.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Controls;
using payConnectDatalayer;


namespace Paytm
{
    public partial class UserControl1 : UserControl, IComponentConnector, IStyleConnector
    {
        public RequestBody requestBody { get; set; }
        private ApiClass apiclass;
        private List<SubWallet> subwallet { get; set; }
        public string state;
        public string productName;
        /// <summary>
        /// Static, so the poll count is shared between nested CheckStatus and DoOperation calls and
        /// between instances.
        /// </summary>
        public static int failedCount { get; set; }
        /// <summary>
        /// Holds SUCCESS, FAILURE or RETRY so the caller can read the final state after the window
        /// closes.
        /// </summary>
        public static string responseStatus { get; set; }


        public UserControl1(RequestBody requestBody, string productname)
        {
            try
            {
                InitializeComponent();
                failedCount = 0;
                this.requestBody = requestBody;
                this.productName = productname;
                apiclass = new ApiClass(this.requestBody, productname);
                subwallet = new List<SubWallet>();
                // Expects a JSON object whose "subWallets" array holds names. Each entry's text
                // becomes a row that starts at amount "0".
                foreach (JToken jToken in (JArray)((JObject)this.apiclass.getRequest("postGetWalletURL"))["subWallets"])
                {
                    SubWallet wallet = new SubWallet();
                    wallet.name = jToken.ToString();
                    wallet.price = "0";
                    this.subwallet.Add(wallet);
                }
                this.ListWallet.ItemsSource = this.subwallet;
                this.textCustName.Text = requestBody.custName;
                this.textMobileNumber.Text = requestBody.mobileNumber;
                this.tbxAmt.Text = requestBody.amountFromPos;
                this.tbxOTP.Focusable = true;
                // Starts as RETRY so the status is still undecided if the window closes before any
                // reply arrives.
                responseStatus = "RETRY";
                // The comparison is done in upper case, so "withdraw" also selects PAY. Every
                // other transType selects ADD, which hides the OTP box and both OTP-mode options.
                if (requestBody.transType.ToUpper() == "WITHDRAW")
                {
                    this.btnPay.Visibility = Visibility.Visible;
                    this.state = "PAY";
                }
                else
                {
                    this.btnAdd.Visibility = Visibility.Visible;
                    this.tbxOTP.Visibility = Visibility.Hidden;
                    this.textOTP.Visibility = Visibility.Hidden;
                    this.QRPRN.Visibility = Visibility.Hidden;
                    this.TOTP.Visibility = Visibility.Hidden;
                    this.state = "ADD";
                }
                // PRN is the default mode. In ADD mode the option is hidden but stays checked, so
                // posts go out as "prn".
                this.QRPRN.IsChecked = true;
            }
            catch (Exception ex)
            {
                // Setup errors are written to the shared result with an "[Initialize]" prefix
                // instead of being thrown, so the control is still built.
                ApiClass.result["status"] = "failure";
                ApiClass.result["message"] = "[Initialize] " + ex.Message;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Hooks the whole window, so the shortcuts work whatever control has focus.
            Window.GetWindow(this).KeyDown += new KeyEventHandler(this.HandleKeyPress);

            if (requestBody.IsTouchDevice)
            {
                callTouchKeyboard();
            }
        }

        private void HandleKeyPress(object sender, KeyEventArgs e)
        {
            // Ignores keys while the wait panel shows a request in progress, so an operation
            // cannot be started twice.
            if (this.gridPaymentWait.Visibility == Visibility.Visible)
                return;
            // F1 pays, F2 adds and Return runs the current mode's action. A key that belongs to
            // the other mode only shows a warning.
            if (e.Key == Key.F1 || e.Key == Key.F2 || e.Key == Key.Return)
            {
                if (this.state == "PAY" && e.Key == Key.F2)
                {
                    System.Windows.MessageBox.Show("Add amount will work on sales return only.", "Payment", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else if (this.state == "ADD" && e.Key == Key.F1)
                {
                    System.Windows.MessageBox.Show("Pay amount will work on sales only.", "Payment", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                else
                {
                    string OTP = "";
                    if (this.state == "PAY")
                    {
                        OTP = this.tbxOTP.Text;
                        // OTP is required only for PAY. ADD always sends an empty OTP.
                        if (OTP.Length == 0)
                        {
                            System.Windows.MessageBox.Show("Please enter the OTP.", "Payment", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return;
                        }
                    }
                    if (this.state == "PAY")
                        this.pay(OTP);
                    else
                        this.Add("");
                }
            }
            else
            {
                // Escape and F3 cancel. All other keys are ignored.
                if (e.Key != Key.Escape && e.Key != Key.F3)
                    return;
                this.cancel();
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Rejects the typed text if it contains any non-digit. For example, "7" gets through
            // but "7a" is marked handled and dropped.
            e.Handled = new Regex("[^0-9]+").IsMatch(e.Text);
        }

        private void btnPay_Click(object sender, RoutedEventArgs e)
        {
            string OTP = this.tbxOTP.Text;
            if (OTP.Length == 0)
            {
                System.Windows.MessageBox.Show("Please enter the OTP.", "Payment", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                this.pay(OTP);
            }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            this.Add("");
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.cancel();
        }

        /// <summary>
        /// Reads ListWallet.Items, the bound list as edited on screen, and builds an array such as
        /// [{"type":"x","amount":"0"}], with amounts kept as strings.
        /// </summary>
        private JArray getRequestBody()
        {
            JArray jarray = new JArray();
            foreach (SubWallet wallet in this.ListWallet.Items)
            {
                JObject jobject = new JObject();
                jobject["type"] = wallet.name;
                jobject["amount"] = wallet.price;
                jarray.Add(jobject);
            }
            return jarray;
        }

        private void DoOperation(string urlKey, string otp)
        {
            try
            {
                this.gridPaymentWait.Visibility = Visibility.Visible;
                this.gridPayment.Visibility = Visibility.Hidden;
                this.gridShortcut.Visibility = Visibility.Hidden;
                // Pumps pending UI work so the wait panel is drawn before the blocking post.
                System.Windows.Forms.Application.DoEvents();
                // Copies the number back from the screen, because the user may have edited it.
                this.requestBody.mobileNumber = this.textMobileNumber.Text;
                JSONFormat jsonFormat = new JSONFormat(this.getRequestBody(), this.requestBody);
                // The checked QRPRN option sends "prn". Otherwise "totp" is sent.
                object source = !this.QRPRN.IsChecked.Value ? this.apiclass.postRequest(jsonFormat.JSONString(), urlKey, otp, "totp") : this.apiclass.postRequest(jsonFormat.JSONString(), urlKey, otp, "prn");
                ApiClass.result = (JObject)source;
                JToken jToken = ApiClass.result["status"];
                // A status code of 200 means the call finished, and "success" then decides between
                // SUCCESS and FAILURE.
                if (jToken["code"].ToString().ToLower() == "200")
                {
                    if (jToken["success"].ToString().ToLower() == "true")
                    {
                        UserControl1.responseStatus = "SUCCESS";
                        Window window = Window.GetWindow(this);
                        try
                        {
                            // If the reply amount is more than the amount requested, the cashier
                            // is warned and the reply is capped. Example: requested 100, paid 120
                            // shows an excess of 20 and sets the amount to 100. A parse error
                            // skips this check, but the window still closes.
                            if (double.Parse(ApiClass.result["amount"].ToString()) > double.Parse(this.requestBody.amount.ToString()))
                            {
                                System.Windows.MessageBox.Show("Customer has Paid Excess Amount \nAmount to be Paid(Rs): " + this.requestBody.amount.ToString() + " \nAmount Paid(Rs): " + ApiClass.result["amount"].ToString() + "\n\nExcess Amount(Rs):" + (double.Parse(ApiClass.result["amount"].ToString()) - double.Parse(this.requestBody.amount.ToString())).ToString("0.##") + "\nKindly refund the Amount using PayTM Admin Panel", "Payment", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                ApiClass.result["amount"] = double.Parse(this.requestBody.amount);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        window.Close();
                    }
                    else
                    {
                        UserControl1.responseStatus = "FAILURE";
                        // On an unsuccessful 200, shows the server message and restores the form
                        // so the user can retry.
                        System.Windows.MessageBox.Show(jToken["message"].ToString(), "Payment", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        this.gridPaymentWait.Visibility = Visibility.Hidden;
                        this.gridPayment.Visibility = Visibility.Visible;
                        this.gridShortcut.Visibility = Visibility.Visible;
                    }
                }
                else if (jToken["code"].ToString() == "202")
                {
                    UserControl1.responseStatus = "RETRY";
                    this.CheckStatus();
                }
                else
                {
                    // Any other code counts as failure and ends the dialog at once.
                    UserControl1.responseStatus = "FAILURE";
                    Window.GetWindow(this).Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a reply that is missing expected fields, is recorded as
                // failure and shown. The form is then restored instead of closing the window.
                ApiClass.result["status"] = "failure";
                ApiClass.result["message"] = "[DoOperation] " + ex.Message;
                UserControl1.responseStatus = "FAILURE";
                System.Windows.MessageBox.Show(ApiClass.result["message"].ToString(), "Payment", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                this.gridPaymentWait.Visibility = Visibility.Hidden;
                this.gridPayment.Visibility = Visibility.Visible;
                this.gridShortcut.Visibility = Visibility.Visible;
            }
        }

        private void pay(string OTP)
        {
            try
            {
                // Resets the shared counter so each new operation gets the full polling budget.
                UserControl1.failedCount = 0;
                this.DoOperation("postRedeemAmtURL", OTP);
            }
            catch (Exception ex)
            {
                ApiClass.result["status"] = "failure";
                ApiClass.result["message"] = "[Pay] " + ex.Message;
            }
        }

        /// <summary>
        /// Polls after a 202 reply. DoOperation can re-enter this method on another 202, and the
        /// static counter limits all levels together. Trace: counts 1, 2 and 3 each wait and poll.
        /// Count 4 closes the window, and each outer loop then exits because its condition fails.
        /// </summary>
        private void CheckStatus()
        {
            try
            {
                while (UserControl1.failedCount <= 3)
                {
                    System.Windows.Forms.Application.DoEvents();
                    // A nested dispatcher loop keeps the UI responsive while waiting about ten
                    // seconds, until the delay's continuation clears Continue.
                    DispatcherFrame frame = new DispatcherFrame();
                    System.Threading.Tasks.Task.Delay(10000).ContinueWith(t => frame.Continue = false);
                    Dispatcher.PushFrame(frame);
                    ++UserControl1.failedCount;
                    if (UserControl1.failedCount > 3)
                    {
                        Window.GetWindow(this).Close();
                        break;
                    }
                    // Stops once a poll has set SUCCESS or FAILURE.
                    if (!(UserControl1.responseStatus == "RETRY"))
                        break;
                    this.DoOperation("postGetSubWalletURL", "");
                }
            }
            catch (Exception ex)
            {
                ApiClass.result["status"] = "failure";
                ApiClass.result["message"] = "[CheckStatus] " + ex.Message;
            }
        }

        /// <summary>
        /// Same pattern as pay, but for the add-amount endpoint and with an empty OTP.
        /// </summary>
        private void Add(string OTP)
        {
            try
            {
                failedCount = 0;
                DoOperation("postAddAmtURL", OTP);
            }
            catch (Exception ex)
            {
                ApiClass.result["status"] = "failure";
                ApiClass.result["message"] = "[Add] " + ex.Message;
            }
        }

        /// <summary>
        /// Cancel goes through the same request path. Its reply decides whether the window closes
        /// or the form comes back.
        /// </summary>
        private void cancel()
        {
            try
            {
                failedCount = 0;
                DoOperation("postCancelAmtURL", "");
            }
            catch (Exception ex)
            {
                ApiClass.result["status"] = "failure";
                ApiClass.result["message"] = "[Cancel] " + ex.Message;
            }
        }

        /// <summary>
        /// One status query that always uses "totp" and closes the window in both branches. The
        /// reply is left in ApiClass.result for the caller.
        /// </summary>
        private void check()
        {
            JSONFormat jsonFormat = new JSONFormat(this.getRequestBody(), this.requestBody);
            ApiClass.result = (JObject)this.apiclass.postRequest(jsonFormat.JSONString(), "postGetSubWalletURL", "", "totp");
            if (ApiClass.result.ToString().ToUpper().Contains("200"))
                Window.GetWindow(this).Close();
            else
                Window.GetWindow(this).Close();
        }

        private void btnCheck_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Pumps pending UI work before the blocking request.
            System.Windows.Forms.Application.DoEvents();
            check();
        }

        private void btn_keyboard_Click(object sender, RoutedEventArgs e)
        {
            callTouchKeyboard();
        }

        private void callTouchKeyboard()
        {
            // Passes the keyboard button's top-left corner, in screen coordinates, as the position
            // for the on-screen keyboard.
            System.Windows.Point point = btn_keyboard.PointToScreen(new System.Windows.Point(0, 0));
            try
            {
                payConnectDatalayer.TochKeyboard touch = new payConnectDatalayer.TochKeyboard();
                touch.callTouchKeyboard(point.X, point.Y);
            }
            catch { }
            finally { }
        }

        private void TOTP_Checked(object sender, RoutedEventArgs e)
        {
            // The label follows the chosen OTP mode, which DoOperation reads from QRPRN.
            textOTP.Text = "TOTP";
        }

        private void QRPRN_Checked(object sender, RoutedEventArgs e)
        {
            textOTP.Text = "PRN";
        }
    }
}
