/*
 * Turns a stored payment-method value into the Chinese label shown for it. It covers card and
 * account deductions, cash and bank cards, Alipay, WeChat and JD channels, vouchers, points,
 * credit on account and cash on delivery. Unlike the other converters, it has no coloured
 * overload.
 */
using System;

namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment
{
	/// <summary>
	/// 支付方式转换
	/// </summary>
	public class PayTypeConverter
    {
		#region 方法
        public static string Convert_Value_ToText(string value)
        {
            // Enum.Parse with ignoreCase accepts either a member name or its numeric value. A null
            // value throws NullReferenceException at ToString, and an unrecognised name throws
            // ArgumentException.
            PayType objValue = (PayType)Enum.Parse(typeof(PayType), value.ToString(), true);

            switch (objValue)
            {
                case PayType.PointCard:
                    return "计次卡划次";

                case PayType.Wallet:
                    return "会员账户";

                case PayType.Cash:
                    return "现金";

                case PayType.MasterCard:
                    return "信用卡";

                case PayType.DebitCard:
                    return "借记卡";

                // Provider channels differ by member suffix, so each label adds the channel in
                // parentheses. A new PayType member needs its own case here, or it shows as its
                // raw stored value.
                case PayType.Zhifubao_Offline:
                    return "支付宝(线下)";

                case PayType.Zhifubao_Online:
                    return "支付宝(网站在线支付)";

                case PayType.Zhifubao_Online_WAP:
                    return "支付宝(手机网站在线支付)";

                case PayType.Zhifubao_F2FTM:
                    return "支付宝(条码支付)";

                case PayType.Weixin_Offline:
                    return "微信(线下)";

                case PayType.Weixin_H5:
                    return "微信(公众号支付)";

                case PayType.Weixin_NATIVE:
                    return "微信(扫码支付)";

                case PayType.Weixin_MICROPAY:
                    return "微信(刷卡支付)";

                case PayType.JDPay_Offline:
                    return "京东(线下)";

                case PayType.JDPay_JDPay:
                    return "京东(京东支付)";

                case PayType.JDPay_Gateway:
                    return "京东(网关支付)";

                case PayType.JDPay_SM:
                    return "京东(扫码支付)";

                case PayType.JDPay_TM:
                    return "京东(条码支付)";

                case PayType.Voucher:
                    return "代金券";

                case PayType.Point:
                    return "积分抵扣";

                case PayType.NormalPoint:
                    return "赠品划次";

                case PayType.Qianfeijizhang:
                    return "欠费记账";

                case PayType.Huodaofukuan:
                    return "货到付款";

                default:
                    return value.ToString();
            }
        }
        #endregion
    }
}
