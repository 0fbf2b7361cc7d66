/*
 * Sends data to an SMS gateway as a form-encoded HTTP POST. PostToSMSInterface joins the
 * dictionary entries into a key=value&key=value body, encodes it as UTF-8 and hands it to
 * doPostRequest. That method writes the body, reads the reply and reports the outcome as a bool,
 * putting the exception message in errorMsg on failure.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Security.Cryptography;

using PRINENOR.FX.Exceptions;
using PRINENOR.Utils;


namespace PRINENOR.Modules.MobileVerify
{
    /// <summary>
    /// 短信
    /// </summary>
    public class SMS
    {
        #region 使用的变量
        private const string CODE_PATH = "SMS.";
        #endregion

        #region 向短信接口发送
        /// <summary>
        /// 向短信接口发送
        /// </summary>
        /// <param name="url">短信接口模块所在的url地址</param>
        /// <param name="dataDict">参数字典</param>
        public static bool PostToSMSInterface(string url, Dictionary<string,string> dataDict, out string errorMsg)
        {
            StringBuilder sb=new StringBuilder();
            string tmpValue=null;
            foreach(string key in dataDict.Keys){
                tmpValue=null;
                // Always succeeds for a key taken from Keys; a null value appends nothing after
                // the equals sign.
                if(dataDict.TryGetValue(key,out tmpValue))
                {
                    sb.Append("&"+key+"="+tmpValue);
                }
            }
            string reqStr=sb.ToString();
            // Strips the separator added before the first pair: {"a":"1","b":"2"} builds
            // "&a=1&b=2" and leaves "a=1&b=2"; an empty dictionary gives an empty body.
            if(reqStr.StartsWith("&")){
                reqStr=reqStr.Remove(0,"&".Length);
            }
            byte[] bData=System.Text.Encoding.GetEncoding("utf-8").GetBytes(reqStr);

            return doPostRequest(url,bData,out errorMsg);
        }
        #endregion

        #region request
        public static bool doPostRequest(string url, byte[] bData, out string errorMsg)
        {
            errorMsg = null;

            string respStr = string.Empty;
            HttpWebRequest req;
            Stream stream;
            try
            {
                req = (HttpWebRequest)WebRequest.Create(url);
                // The 5 second limit covers both opening the request stream and waiting for the
                // response.
                req.Timeout = 5 * 1000;//5000ms=5s
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = bData.Length;
                stream = req.GetRequestStream();
                stream.Write(bData, 0, bData.Length);
                stream.Close();
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            StreamReader reader;
            try
            {
                // A non-success HTTP status makes GetResponse throw a WebException, so that case
                // also ends in false.
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                reader = new StreamReader(resp.GetResponseStream(), Encoding.UTF8);
                respStr = reader.ReadToEnd();
                reader.Close();
                resp.Close();
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            // True means only that the exchange completed; the reply text is not examined.
            return true;
        }

        #endregion

    }

}
