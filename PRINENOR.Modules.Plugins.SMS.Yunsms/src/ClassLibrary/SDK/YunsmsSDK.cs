/*
 * Sends SMS messages by posting a form-encoded request to a configured HTTP endpoint. SendMsg
 * builds the body from the account ID, an MD5 hash of the password, and the GBK URL-encoded mobile
 * numbers and content, then passes the bytes to doPostRequest. doPostRequest writes the body,
 * reads the reply as ASCII and returns it, or returns an empty string when either stage throws.
 * SendMsg treats a reply of exactly "100" as success; any other reply is handed back as the error
 * message.
 */
using System;
using System.Net;
using System.IO;
using System.Text;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.SDK
{
    /// <summary>
    /// 云信短信平台通讯接口类
    /// </summary>
    public class YunsmsSDK
    {
        //请求方式，目前只支持 POST 
        string SMSPostURL = "http://http.yunsms.cn/tx/";
        string balanceQueryURL;
        string accountID;
        string accountPwd;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="SMSPostURL"></param>
        /// <param name="balanceQueryURL"></param>
        /// <param name="accountID"></param>
        /// <param name="accountPwd"></param>
        public YunsmsSDK(string SMSPostURL, string balanceQueryURL, string accountID, string accountPwd)
        {
            // Every instance is created through this constructor, so the field's initial URL is
            // always overwritten, even with null if null is passed.
            this.SMSPostURL = SMSPostURL;
            this.balanceQueryURL = balanceQueryURL;
            this.accountID = accountID;
            this.accountPwd = accountPwd;
        }
       

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="mobileNos"></param>
        /// <param name="msgContent"></param>
        /// <returns></returns>
        public bool SendMsg(string mobileNos, string msgContent,out string errorMsg)
        {
            // Assigned first because an out parameter must be set on every path. It stays null on
            // success.
            errorMsg = null;
            string url = this.SMSPostURL;
            string phoneNumber = mobileNos;
            string contentmsg = msgContent;

            // The body takes the form uid=...&pwd=...&mobile=...&content=... Only mobile and
            // content are URL-encoded; uid and the hash are appended as they are.
            StringBuilder sb = new StringBuilder();

            string m_uid = this.accountID;
            string m_pwds = this.accountPwd;
            // The password is sent as its MD5 digest, which HashPasswordForStoringInConfigFile
            // returns as uppercase hex, rather than as the plain value.
            string Md5_pwds = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(m_pwds, "MD5");

            //参数说明
            //* uid              account SID 查看
            //* pwd              密码 Auth token 
            //* mobile           手机号码，多个以英文逗号隔开 
            //* content          短信内容,标准内容长度不超过 70 个字符 目前对应短信内容长度150字符
            sb.Append("uid=" + m_uid + "&pwd=" + Md5_pwds + "&mobile=" + System.Web.HttpUtility.UrlEncode(phoneNumber, System.Text.Encoding.GetEncoding("GBK")) + "&content=" + System.Web.HttpUtility.UrlEncode(contentmsg, System.Text.Encoding.GetEncoding("GBK")));

            //与接口平台通讯获取数据 
            Byte[] PostData = System.Text.Encoding.GetEncoding("GBK").GetBytes(sb.ToString());

            string returnData = "";
            //doPostRequest 发送短信
            returnData = doPostRequest(url, PostData);  

            //3. 短信返回值处理
            if (returnData=="100")
            {
                // Only the exact string "100" counts as success. Any extra whitespace or a
                // trailing newline in the reply makes the comparison fail.
                return true;           
            }
            else
            {
                // Any other reply becomes the error message and the result is false. This includes
                // the empty string doPostRequest returns after an exception, so errorMsg is then
                // "".
                errorMsg = returnData;
                return false;            
            }
            
        }
        /// <summary>
        /// 底层数据交互
        /// </summary>
        /// <param name="url"></param>
        /// <param name="bData"></param>
        /// <returns></returns>
        static string doPostRequest(string url, Byte[] bData)
        {

            System.Net.HttpWebRequest req;
            System.Net.HttpWebResponse rsp;
            string result = string.Empty;
            Stream reqStream;
            try
            {
                req = (HttpWebRequest)System.Net.WebRequest.Create(url);
                // Timeout of 5000 milliseconds. A slower endpoint makes GetRequestStream or
                // GetResponse throw, and the exception is caught below.
                req.Timeout = 5000;
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                // ContentLength must equal the number of bytes written below, or the request
                // fails.
                req.ContentLength = bData.Length;
                reqStream = req.GetRequestStream();
                reqStream.Write(bData, 0, bData.Length);
                reqStream.Close();
            }
            catch (Exception ex)
            {
                // A failure while connecting or writing returns the empty result at once, so no
                // response is read.
                WriteErrLog(ex.ToString());
                return result;
            }
            try
            {
                rsp = (HttpWebResponse)req.GetResponse();
                // The reply is decoded as ASCII, so only ASCII status text arrives intact; any
                // non-ASCII byte becomes '?'.
                StreamReader reader = new StreamReader(rsp.GetResponseStream(), Encoding.ASCII);
                result = reader.ReadToEnd();
                reader.Close();
                rsp.Close();
            }
            catch (Exception ex)
            {
                // A failure while reading leaves result empty, or as assigned before the failure,
                // and falls through to the return.
                WriteErrLog(ex.ToString());
            }
            return result;
        }


        /// <summary>
        /// 输出错误日志
        /// </summary>
        /// <param name="strErr"></param>
        static void WriteErrLog(string strErr)
        {
        }
    }
}
