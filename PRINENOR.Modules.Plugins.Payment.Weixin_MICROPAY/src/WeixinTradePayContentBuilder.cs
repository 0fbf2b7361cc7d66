/*
 * Holds the fields of a Weixin micropay request as public strings; each stays null until assigned.
 */
namespace PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY
{
    /// <summary>
    /// 微信支付请求内容构造类
    /// </summary>
    class WeixinTradePayContentBuilder
    {
        public string total_amount;
        public string subject;
        public string out_trade_no;
        public string seller_id;

        public string auth_code;
    }
}
