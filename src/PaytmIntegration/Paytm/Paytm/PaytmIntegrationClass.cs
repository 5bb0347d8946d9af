/*
 * Runs one wallet payment from a JSON request. PerformTransaction reads the input, creates the
 * shared datalayer pd and builds a RequestBody. It then shows a modal dialog on a separate STA
 * thread while the calling thread spins on Notclosed. When the dialog closes, show copies
 * ApiClass.result into res and clears Notclosed; PerformTransaction then maps res into a
 * status/amount/message JSON string. State passes between the threads and ApiClass through static
 * fields, and only the constructor resets them, so each transaction needs a new instance.
 */
using System;
using System.Windows;
using System.Threading;

using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using payConnectDatalayer;

namespace Paytm
{
    public class PaytmIntegrationClass
    {
        public SQLModel sqlmodel;
        /// <summary>
        /// Outcome copied from ApiClass.result by show; the catch in PerformTransaction also uses
        /// it for the error reply.
        /// </summary>
        public static JObject res;
        public static JObject result;
        public RequestBody requestBody { get; set; }

        /// <summary>
        /// Set true only by the constructor and false only by show; the spin loop in
        /// PerformTransaction waits on it.
        /// </summary>
        public static bool Notclosed;

        static string productname = "";

        public string r { get; set; }

        /// <summary>
        /// Datalayer shared with ApiClass.FetchParamValues; it is created for each transaction and
        /// cleared once the dialog closes.
        /// </summary>
        public static payConnectDatalayer.payConnectDatalayer pd;
 

        public PaytmIntegrationClass()
        {
            res = new JObject();
            result = new JObject();
            Notclosed = true;
            ApiClass.result = new JObject();
        }

        public string PerformTransaction(string jsonIp)
        {
            try
            {
                JObject initialResult = JObject.Parse(jsonIp);

                // The log receives a deep copy with customer.pin replaced by "****", so the input
                // used below keeps the real pin.
                JObject loggedRequest = (JObject)initialResult.DeepClone();
                JObject loggedCustomer = loggedRequest["customer"] as JObject;
                if (loggedCustomer != null && loggedCustomer["pin"] != null)
                    loggedCustomer["pin"] = "****";
                log(loggedRequest.ToString());
                // If ProductName is missing, SelectToken returns null and this line throws, which
                // sends the whole call to the failure reply in the catch.
                productname = initialResult.SelectToken("ProductName").ToString();


                bool isClientOffline = false;
                try
                {
                      // A missing or non-boolean value leaves the flag false: "True" and "false"
                      // parse, but "1" does not.
                      isClientOffline = System.Convert.ToBoolean(initialResult.SelectToken("isClientOffline").ToString());
                    
                }catch
                {
                    // parsing exception not required
                }
                

                pd = new payConnectDatalayer.payConnectDatalayer(productname, isClientOffline);

                bool isTouchDevice = false;
                try
                {
                    isTouchDevice = System.Convert.ToBoolean(initialResult.SelectToken("isTouchDevice").ToString());
                }catch
                {
                    //parsing exception not needed
                }

                // These four fields and the four customer fields are required; if any is missing,
                // the request fails through the catch.
                string billId = initialResult.SelectToken("billId").ToString();
                string amount = initialResult.SelectToken("Amount").ToString();
                string transType = initialResult.SelectToken("TransactionType").ToString();
                string refundId = initialResult.SelectToken("RefundId").ToString();

                JToken jToken = initialResult.SelectToken("customer");
                string mobileno = jToken["mobile"].ToString();
                string cardNo = jToken["cardNo"].ToString();
                string pin = jToken["pin"].ToString();
                string name = jToken["name"].ToString();

                string macName = "";
                string oprName = "";
                // clientdet is optional. If it or either name is missing, the machine name is read
                // from counter_name, and the operator is the mah_tran_user of the highest
                // audit_rowid row in the audit database.
                try
                {
                     JToken token = initialResult.SelectToken("clientdet");
                     macName = token["machineName"].ToString();
                     oprName = token["operatorName"].ToString();
                } catch
                {
                    macName = pd.getValueFromTbl("select cn_sys_name from counter_name where cn_ctr_code = 'SERVE'", pd.baseDbName, false);
                    oprName = pd.getValueFromTbl("select TOP 1 mah_tran_user from med_aud_header order by  audit_rowid desc", pd.AudDbName, false);

                }
                
                requestBody = new RequestBody(productname, billId, amount, mobileno, name, cardNo, pin, macName, oprName, transType, refundId, isClientOffline, isTouchDevice);
                
                Thread dialogThread = new Thread(show);
                // WPF windows need an STA thread, so the dialog runs on its own thread instead of
                // the caller's.
                dialogThread.SetApartmentState(ApartmentState.STA);

                dialogThread.Start();
                // Busy-waits until show clears Notclosed after ShowDialog returns.
                do
                { }
                while (Notclosed);

                // Example: res {status:{success:true,message:"Paid"},amount:150} gives
                // {status:"success",amount:150,message:"Paid"}. A success whose message contains
                // "transaction cancelled" in any case is still reported as a failure. An empty
                // res, left when ApiClass.result was never replaced, gives the "Transaction
                // Cancelled." failure.
                if(res!= null && res["status"] != null)
                {
                    JToken jtoken = res["status"];
                    // success is compared as upper-cased text, so a JSON true and the string
                    // "true" both match.
                    if(jtoken["success"].ToString().ToUpper() == "TRUE")
                    {
                        if(jtoken["message"].ToString().ToUpper().Contains("TRANSACTION CANCELLED"))
                            result["status"] = "failure" ;
                        else
                        {
                            result["status"] = "success";
                            result["amount"] = res["amount"];
                        }

                    }
                    else
                    {
                        result["status"] = "failure";
                        
                    }
                    // The message is copied on success and failure alike.
                    result["message"] = jtoken["message"];
                    

                }
                else
                {
                    result["status"] = "failure";
                    result["message"] = "Transaction Cancelled.";
                }

                log(result.ToString());
                dialogThread.Abort();
                return result.ToString();
            }
            catch (Exception e)
            {
                // Errors are written into the static res, not result, and returned from there.
                res["status"] = "failure";
                res["message"] = e.Message;
                log(res.ToString());
                return res.ToString();
            }
        }

        /// <summary>
        /// Runs on the dialog thread and blocks in ShowDialog until the window closes. res must be
        /// assigned before Notclosed is cleared, because the waiting thread reads res as soon as
        /// the flag drops.
        /// </summary>
        public void show()
        {

            UserControl1 uControl = new UserControl1(requestBody, productname);

            Window dialogWindow = new Window()
            {
                Title = "EvveVo Paytm Wallet Payment",
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                ResizeMode = ResizeMode.NoResize,
                Height = 450d,
                Width = 400d,
                Content = uControl,
                Focusable = true,
                SizeToContent = SizeToContent.Manual
            };
            dialogWindow.Activate();
            dialogWindow.Focus();

            dialogWindow.ShowDialog();
            res = ApiClass.result;
            killTouchKeyboard();
            Notclosed = false;
        }

         /// <summary>
         /// Keyboard cleanup failures are ignored. The finally clears pd, so nothing may use the
         /// datalayer after the dialog closes until PerformTransaction creates a new one.
         /// </summary>
         void killTouchKeyboard()
        {
            try
            {
                TochKeyboard keyboard = new TochKeyboard();
                keyboard.killTouchKeyboard();
            }
            catch
            {
               // do not propogate as the transaction is not dependent
            }
            finally{
                pd = null;
            }
        }

        /// <summary>
        /// Creates a logger named "Paytm" for each message and ignores any logging failure, so
        /// logging cannot change the transaction outcome.
        /// </summary>
        public void log(string msg)
        {
            try
            { 
                    clsLogs objLogs = new clsLogs("Paytm");
                    objLogs.info(msg);
               

            }
            catch
            {
                //do not return as the transaction is not dependent on log
            }
            finally
            {

            }
        }
    }
}
