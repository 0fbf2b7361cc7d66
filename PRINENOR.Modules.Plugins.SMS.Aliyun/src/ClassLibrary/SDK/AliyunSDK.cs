/*
 * Sends SMS messages through the Aliyun Dysmsapi service. The constructor stores the access key
 * pair, and each SendMsg call builds a client profile for the cn-hangzhou region, registers the
 * product endpoint, creates a client and sends one SendSmsRequest. A response code of OK gives
 * true; any other code, or an SDK server or client exception, gives false with the message in
 * errorMsg.
 */
using Aliyun.Acs.Core;
using Aliyun.Acs.Core.Exceptions;
using Aliyun.Acs.Core.Profile;
using Aliyun.Acs.Dysmsapi.Model.V20170525;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.SDK
{
    /// <summary>
    /// 阿里云SDK
    /// </summary>
    public class AliyunSDK
    {
        /* 阿里云的产品 */
        private string product = "Dysmsapi";
        /* 阿里云的域名 */
        private string domain = "dysmsapi.aliyuncs.com";

        /// <summary>
        /// 阿里云 KeyId
        /// </summary>
        private string accessKeyId = "";
        /// <summary>
        /// 阿里云 KeySecret
        /// </summary>
        private string accessKeySecret = "";


        /// <summary>
        /// 构造函数
        /// </summary>
        public AliyunSDK(string accessKeyId, string accessKeySecret)
        {
            // The keys are stored unchecked; empty or wrong values show up only when SendMsg calls
            // the service.
            this.accessKeyId = accessKeyId;
            this.accessKeySecret = accessKeySecret;
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="mobileNos">手机号</param>
        /// <param name="templateCode">短信模板code,例：SMS_154950909</param>
        /// <param name="templateParms">短信模板的替换参数,例：{"code":"1234","product":"阿里通信"}</param>
        /// <param name="signature">短信签名。签名内容不允许重复。</param>
        /// <param name="outID">外部流水扩展字段。可选</param>
        /// <param name="errorMsg">错误时返回错误信息</param>
        /// <returns>true:发送成功</returns>
        public bool SendMsg(string mobileNos, string templateCode, string templateParms, string signature, string outID,out string errorMsg)
        {
            errorMsg = null;

            /* 初始化InitProfile */
            IClientProfile profile = DefaultProfile.GetProfile("cn-hangzhou", accessKeyId, accessKeySecret);

            /* 增加终端Endpoint */
            DefaultProfile.AddEndpoint("cn-hangzhou", "cn-hangzhou", this.product, this.domain);

            /* 创建AcsClient实例 */
            IAcsClient acsClient = new DefaultAcsClient(profile);

            /* 短信请求对象 */
            SendSmsRequest request = new SendSmsRequest();

            try
            {
                // mobileNos goes into PhoneNumbers as one string, and templateParms must be the
                // JSON text the template expects, as in the summary's example.
                request.PhoneNumbers = mobileNos;
                request.SignName = signature;
                request.TemplateCode = templateCode;
                request.TemplateParam = templateParms;
                request.OutId = outID;

                /* 发送短信 */
                SendSmsResponse response = acsClient.GetAcsResponse<SendSmsResponse>(request);
                string msgCode = response.Code;

                // Only the exact code "OK" counts as success; any other code returns false, with
                // response.Message as the error text.
                if (msgCode == "OK")
                {
                    return true;
                }
                else
                {
                    errorMsg = response.Message;
                    return false;
                }
            }
            catch (ServerException e)
            {
                // Service errors become a false result instead of an exception; exceptions of
                // other types still reach the caller.
                errorMsg = e.Message;
                return false;
            }
            catch (ClientException e)
            {
                errorMsg = e.Message;
                return false;
            }
        }
    }
}
