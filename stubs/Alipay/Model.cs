// Stand-in for Alipay.F2FPay's builders, results and result states (the members plugin 034 calls).
using System.Collections.Generic;

namespace Alipay.F2FPay.Model
{
    public enum ResultEnum { SUCCESS, FAILED, UNKNOWN }
}

namespace Alipay.F2FPay.Domain
{
    public class GoodsInfo
    {
        public string goods_id;
        public string goods_name;
        public string price;
        public string quantity;
    }

    /// <summary>alipay.trade.pay 的业务参数</summary>
    public class AlipayTradePayContentBuilder
    {
        public string out_trade_no, scene, auth_code, total_amount, discountable_amount, undiscountable_amount, operator_id,
            subject, timeout_express, body, store_id, seller_id;
        public List<GoodsInfo> goods_detail;
    }

    /// <summary>alipay.trade.refund 的业务参数</summary>
    public class AlipayTradeRefundContentBuilder
    {
        public string out_trade_no, trade_no, out_request_no, refund_amount, refund_reason, store_id, operator_id;
    }
}

namespace Alipay.F2FPay.Business
{
    /// <summary>开放平台接口的应答：应答节点的 JSON 原文（Body）与其中的字段</summary>
    public class AopResponse
    {
        public string Body;
        public string Code, Msg, SubCode, SubMsg;
        public string TradeNo, OutTradeNo, BuyerLogonId, BuyerUserId, TradeStatus, TotalAmount, RefundFee;
    }

    public class AlipayF2FPayResult
    {
        /// <summary>
        /// The Alipay SDK types this result's response as AlipayTradePayResponse, and the refund
        /// result's as AlipayTradeRefundResponse; here both hold the one shared AopResponse.
        /// </summary>
        public Alipay.F2FPay.Model.ResultEnum Status;
        public AopResponse response;
    }

    public class AlipayF2FRefundResult
    {
        public Alipay.F2FPay.Model.ResultEnum Status;
        public AopResponse response;
    }

}
