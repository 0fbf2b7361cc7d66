/*
 * Turns a set of request parameters into a signed HTML form that submits itself to the configured
 * gateway.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_PC.ClassLibrary.SDK
{
    /// <summary>
    /// 请求：签名后生成自动提交到支付宝网关的表单
    /// </summary>
    public class Submit
    {
        private readonly Config config = new Config();

        /// <summary>
        /// 过滤、签名后的请求参数
        /// </summary>
        public Dictionary<string, string> BuildRequestPara(SortedDictionary<string, string> sParaTemp)
        {
            // The signature covers only the filtered parameters; sign and sign_type are added
            // afterwards, which matches how FilterPara leaves them out on the checking side.
            Dictionary<string, string> sPara = Core.FilterPara(sParaTemp);
            sPara.Add("sign", Core.Sign(Core.CreateLinkString(sPara), config.key, config.input_charset));
            sPara.Add("sign_type", config.sign_type);
            return sPara;
        }

        /// <summary>
        /// 建立请求，以表单HTML形式构造（默认自动提交）
        /// </summary>
        public string BuildRequest(SortedDictionary<string, string> sParaTemp, string strMethod, string strButtonValue, string logSource)
        {
            Dictionary<string, string> dicPara = BuildRequestPara(sParaTemp);
            StringBuilder sbHtml = new StringBuilder();
            // The gateway ends in "?", so the action becomes the gateway address with
            // _input_charset as its query; the method is lowercased.
            sbHtml.Append("<form id='alipaysubmit' name='alipaysubmit' action='" + config.gateway + "_input_charset=" + config.input_charset + "' method='" + strMethod.ToLower() + "'>");
            foreach (KeyValuePair<string, string> temp in dicPara)
            {
                // Values are HTML-attribute encoded so quotes and ampersands in them stay inside
                // the attribute.
                sbHtml.Append("<input type='hidden' name='" + temp.Key + "' value='" + HttpUtility.HtmlAttributeEncode(temp.Value) + "'/>");
            }
            sbHtml.Append("<input type='submit' value='" + strButtonValue + "' style='display:none;'></form>");
            // The script posts the form as soon as the page loads, which is why the button stays
            // hidden.
            sbHtml.Append("<script>document.forms['alipaysubmit'].submit();</script>");
            // The logged line is the signed parameter set joined as "k=v&k=v", including sign.
            LogHelper.Info(logSource, "请求参数：" + Core.CreateLinkString(dicPara));
            return sbHtml.ToString();
        }
    }
}
