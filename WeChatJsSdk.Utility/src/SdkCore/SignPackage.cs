/*
 * Carries JSSDK.GetSignPackage's result to the page. timestamp and nonceStr must reach wx.config
 * exactly as they were signed, or the signature will not match.
 */
using System;

namespace WeChatJsSdk.SdkCore
{
    /// <summary>
    /// 页面调用 wx.config 的参数（序列化为 JSON 后原样交给 wx.config，故属性名与其字段同名）
    /// </summary>
    public class SignPackage
    {
        public bool debug { get; set; }
        public string appId { get; set; }
        public long timestamp { get; set; }
        public string nonceStr { get; set; }
        public string signature { get; set; }
        public string[] jsApiList { get; set; }
    }
}
