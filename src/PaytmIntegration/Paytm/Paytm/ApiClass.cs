/*
 * Builds and sends HTTP calls to configured endpoints for one transaction. The constructor loads
 * query values from the database into the static requestParam. Every later getRequest or
 * postRequest call reads that value through getURL, so an ApiClass must be constructed first.
 * getURL joins a configured base URL, a configured endpoint and the query string; Communication
 * performs the request, and ParseResponse passes the result on. Failures at each stage come back
 * as a JObject with code, message and status rather than as exceptions.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Configuration;
using System.Reflection;
using System.IO;


namespace Paytm
{
    public class ApiClass
    {

        private Communication comm;
        /// <summary>
        /// Static, so it is shared by every ApiClass instance, and each construction overwrites it
        /// for all of them.
        /// </summary>
        public static RequestParams requestParam;
        public RequestBody requestBody;
        public SQLModel sqlmodel;    
        /// <summary>
        /// Static result slot. PaytmIntegrationClass resets it when constructed and copies it into
        /// its own res after the dialog closes; if it is still an empty JObject then, the
        /// transaction is reported as cancelled.
        /// </summary>
        public static JObject result { get; set; }


        public ApiClass(RequestBody requestBody, string productname)
        {
            try
            {
                comm = new Communication();
                this.requestBody = requestBody;
                // FetchParamValues ignores the value passed in and returns a new object, which it
                // fills through PaytmIntegrationClass.pd, so this works only while pd is set. A
                // null requestBody throws here and is swallowed, which leaves requestParam
                // unchanged.
                requestParam = FetchParamValues(requestParam, this.requestBody.transType,this.requestBody.isClientOffline);
            }
            catch (System.Exception e)
            {

            }
            
        }

        public object getRequest(string apiBaseURL)
        {
            JObject error = new JObject();
            try
            {
                // The empty OTP keeps "&otp=" out of the query, and the default "totp" is sent as
                // transactionId.
                string fullURL = getURL(apiBaseURL, requestParam, "","totp");
                // Communication returns network and HTTP failures as a JObject instead of
                // throwing, so a failed call still goes through ParseResponse and is returned as
                // that JObject.
                object res = comm.Get(fullURL);
                res = ParseResponse(res);
                return res;
            }
            catch (Exception e)
            {

                error["code"] = "400";
                error["message"] = e.Message;
                error["status"] = "failure";
                return error;
            }
        }

        public object postRequest(string requestBody, string apiBaseURL, string OTP, string type = "totp")
        {
            JObject error = new JObject();
            try
            {
                string fullURL = getURL(apiBaseURL, requestParam,OTP,type);
                object res = comm.Post(fullURL, requestBody, "application/json", "POST");
                res = ParseResponse(res);
                return res;
            }
            catch (Exception e)
            {
                error["code"] = "400";
                error["message"] = e.Message;
                error["status"] = "failure";
                return error;
            }
        }

        /// <summary>
        /// request is a key into the appSettings of PaytmIntegration.config, which is read from the
        /// executing assembly's folder on every call. The result is alertURL + endpoint + query
        /// with nothing inserted between them, so the configured endpoint must end with the query
        /// separator. Example: base "B/", endpoint "pay?" and OTP "123" give
        /// "B/pay?serviceUserId=...&amp;transactionId=totp&amp;otp=123".
        /// </summary>
        public string getURL(string request, RequestParams requestParam,string OTP, string type = "totp")
        {
            try
            {
                var appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                System.Configuration.Configuration config = ConfigurationManager.OpenMappedMachineConfiguration(new System.Configuration.ConfigurationFileMap(Path.Combine(appPath, "PaytmIntegration.config")));
                string urlBase = config.AppSettings.Settings["alertURL"].Value;
                string endPoints;
                string urlParams = "serviceUserId=" + requestParam.serviceUserId + "&passCode=" + requestParam.passCode +
                     "&rootOrderNo=" + requestParam.rootOrderNo + "&transactionType=" + requestParam.transType + "&skewCode=" + requestParam.skewCode + "&transactionId=" + type;
                // A null OTP throws here and, like a missing config key, ends in the empty-string
                // return below.
                if(OTP.Length>0)
                {
                    urlParams = urlParams + "&otp=" + OTP;
                }
                endPoints = config.AppSettings.Settings[request].Value;
                return urlBase + endPoints + urlParams;
            }
            catch (Exception e)
            {
               
            }
            // Reached only when building the URL failed; the empty URL then makes the
            // Communication call fail and return its error JObject.
            return "";
        }

        /// <summary>
        /// Three values come from single-value queries through pd, and rootOrderNo has its hyphens
        /// removed, so "AB-12-3" becomes "AB123". skewCode repeats the literal that the two config
        /// queries filter on. If a query throws, the remaining fields stay null and the partly
        /// filled object is still returned.
        /// </summary>
        public RequestParams FetchParamValues(RequestParams requestParam, string type,bool isClientOffline)
        {
            try
            {
                requestParam = new RequestParams();
                requestParam.serviceUserId = PaytmIntegrationClass.pd.getValueFromTbl("select TOP 1 addon_service_user_id from addon_saas_config where addon_prod_code = 720", PaytmIntegrationClass.pd.baseDbName, isClientOffline);
                requestParam.passCode = PaytmIntegrationClass.pd.getValueFromTbl("select TOP 1 addon_passcode from addon_saas_config where addon_prod_code = 720", PaytmIntegrationClass.pd.baseDbName, isClientOffline);
                requestParam.rootOrderNo = PaytmIntegrationClass.pd.getValueFromTbl("select MSM_RAD_LIC_NO from med_shop_mast where msm_default = 1", PaytmIntegrationClass.pd.baseDbName, isClientOffline).ToString().Replace("-", "");
                requestParam.skewCode = "720";
                requestParam.transType = type;
            }
            catch (Exception e)
            {

            }
            return requestParam;
        }

        /// <summary>
        /// Passes any non-null response through unchanged; a null response becomes an empty JObject
        /// with no status field.
        /// </summary>
        public object ParseResponse(object response)
        {
            JObject error = new JObject();
            try
            {
                if (response != null)
                    return response;
            }
            catch (Exception e)
            {
                error["code"] = "400";
                error["message"] = e.Message;
                error["status"] = "failure";
                return error;
            }
            return error;
        }
    }
}
