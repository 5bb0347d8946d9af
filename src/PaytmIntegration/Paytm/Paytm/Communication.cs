/*
 * Performs blocking HTTP GET and POST calls with HttpWebRequest, accepts gzip- or deflate-encoded
 * replies, and turns the whole response body into a Json.NET object. Neither method throws. Any
 * failure, including a non-success HTTP status that GetResponse raises as a WebException, is
 * returned as a JObject with code "400", status "failure" and a message tagged "[Get]" or
 * "[Post]". ApiClass calls both methods and passes their result to ParseResponse.
 */
using System;
using System.Text;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace Paytm
{
    class Communication
    {
        public object Get(string uri)
        {
            object res = new object();
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                // The using chain disposes the reader, the stream and the response in reverse
                // order once the body has been read.
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())

                using (Stream stream = response.GetResponseStream())

                using (StreamReader reader = new StreamReader(stream))

                    res = JsonConvert.DeserializeObject<object>(reader.ReadToEnd().ToString());
            }
            catch (Exception e)
            {

                return new JObject
                {
                    ["code"] = "400",
                    ["status"] = "failure",
                    ["message"] = "[Get] " + e.Message
                };
            }
            
            return res;
        }


        public object Post(string uri, string data, String contentType = "application/json", String method = "POST")
        {
            object res = new object();
            try
            {
                Byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(data);
                System.Net.HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                // ContentLength counts UTF-8 bytes, not characters, so "é" counts as 2. It must be
                // set before GetRequestStream opens the body.
                request.ContentLength = byteArray.Length;
                request.ContentType = contentType;
                request.Method = method;

                using (Stream dataStream = request.GetRequestStream())
                {
                    // The request stream is closed before GetResponse sends the request and waits
                    // for the reply.
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }

                using (System.Net.HttpWebResponse response2 = (HttpWebResponse)request.GetResponse())
                using(Stream stream = response2.GetResponseStream())
                using(StreamReader reader = new StreamReader(stream))
                { 
                    // The result is a JObject, a JArray or a plain value, depending on the reply;
                    // callers receive it typed as object.
                    res = JsonConvert.DeserializeObject<object>(reader.ReadToEnd().ToString());
                }
                    
            }
            catch (Exception e)
            {

                return new JObject
                {
                    ["code"] = "400",
                    ["status"] = "failure",
                    ["message"] = "[Post] " + e.Message
                };

            }
            return res;
        }
    }
}
