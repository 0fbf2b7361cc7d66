// Stand-in for Aliyun.Acs.Dysmsapi.Model.V20170525 of the Aliyun .NET SDK: the SendSms request and its answer.
using System.Collections.Generic;
using Aliyun.Acs.Core;

namespace Aliyun.Acs.Dysmsapi.Model.V20170525
{
    public class SendSmsRequest : AcsRequest<SendSmsResponse>
    {
        public SendSmsRequest() : base("Dysmsapi", "2017-05-25", "SendSms") { }

        public string PhoneNumbers { get; set; }
        public string SignName { get; set; }
        public string TemplateCode { get; set; }
        public string TemplateParam { get; set; }
        /// <summary>
        /// The SDK's SendSmsRequest also carries SmsUpExtendCode and owner fields; this stub has
        /// only these five.
        /// </summary>
        public string OutId { get; set; }

        internal override IDictionary<string, string> QueryParameters()
        {
            return new Dictionary<string, string>
            {
                { "PhoneNumbers", PhoneNumbers }, { "SignName", SignName }, { "TemplateCode", TemplateCode },
                { "TemplateParam", TemplateParam }, { "OutId", OutId }
            };
        }
    }

    public class SendSmsResponse : AcsResponse
    {
        public string RequestId { get; set; }
        public string BizId { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }

        internal override void Read(IDictionary<string, object> answer)
        {
            RequestId = Text(answer, "RequestId");
            BizId = Text(answer, "BizId");
            Code = Text(answer, "Code");
            Message = Text(answer, "Message");
        }
    }
}
