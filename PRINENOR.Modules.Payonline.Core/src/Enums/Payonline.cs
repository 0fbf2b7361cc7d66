/*
 * Defines the payment module's string IDs for each payment interface, plus enums for order
 * business type, paid flag, transaction type and processing result, all nested under one outer
 * class. The converter classes turn a stored value string into a Chinese display label. Each one
 * parses the string into its enum with a case-insensitive Enum.Parse, so callers may pass either a
 * member name or its numeric text. A value that parses but matches no case falls back to the input
 * text. BizTransactionType has no converter.
 */
using System;

namespace PRINENOR.Modules.Payonline.Core.Enums
{
    public class Payonline
    {
        /// <summary>
        /// These are const strings, so their values are compiled into every caller; changing one
        /// requires rebuilding the assemblies that reference it.
        /// </summary>
        public class PaymentInterfaces
        {
            /// <summary>
            /// PC端支付接口标识
            /// </summary>
            public const string Interface_ID_zhifubao_PC = "zhifubao_PC";
            /// <summary>
            /// 移动端支付接口标识
            /// </summary>
            public const string Interface_ID_zhifubao_WAP = "zhifubao_WAP";
            /// <summary>
            /// 当面付支付接口标识
            /// </summary>
            public const string Interface_ID_zhifubao_F2FTM = "zhifubao_F2FTM";
            /// <summary>
            /// 微信扫码支付
            /// </summary>
            public const string Interface_ID_weixin_NATIVE = "weixin_NATIVE";
            /// <summary>
            /// 微信刷卡支付
            /// </summary>
            public const string Interface_ID_weixin_MICROPAY = "weixin_MICROPAY";
            /// <summary>
            /// 微信公众号支付
            /// </summary>
            public const string Interface_ID_weixin_JSAPI = "weixin_JSAPI";
            /// <summary>
            /// 微信APP支付
            /// </summary>
            public const string Interface_ID_weixin_APP = "weixin_APP";
        }

        public enum OrderBizType
        {
            /// <summary>
            /// 账户充值
            /// </summary>
            WalletCharge = 1,
            /// <summary>
            /// 商品订购
            /// </summary>
            ProductOrder = 2
        }

        /// <summary>
        /// No is 0, so default(OrderIsPayed) and an uninitialised field of this type both read as
        /// unpaid.
        /// </summary>
        public enum OrderIsPayed
        {
            /// <summary>
            /// 未支付
            /// </summary>
            No = 0,
            /// <summary>
            /// 已支付
            /// </summary>
            Yes = 1
        }

        public enum BizTransactionType
        {
            /// <summary>
            /// 网银支付
            /// </summary>
            Pay_Online = 1,
            /// <summary>
            /// 扫码支付
            /// </summary>
            Pay_F2F = 2
        }

        /// <summary>
        /// FAILED is 0, so an unset BizProcessResult reads as a failure.
        /// </summary>
        public enum BizProcessResult
        {
            /// <summary>
            /// 失败
            /// </summary>
            FAILED = 0,
            /// <summary>
            /// 成功
            /// </summary>
            SUCCESSFUL = 1
        }
    }

    public class PayonlineConverter
    {
        public class OrderBizTypeConverter
        {
            /// <summary>
            /// 将状态值转为标签
            /// </summary>
            /// <param name="value">值</param>
            /// <returns>返回标签文本</returns>
            public static string Convert_Value_ToText(string value)
            {
                // Null or empty input is returned unchanged without parsing, but a whitespace-only
                // string goes on to Enum.Parse and throws.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // With ignoreCase true, "WalletCharge", "walletcharge" and "1" all parse to
                // WalletCharge. A numeric string with no defined member, such as "7", still parses
                // and reaches the default branch. An unknown name such as "abc" throws
                // ArgumentException, which is not caught here.
                Payonline.OrderBizType result = (Payonline.OrderBizType)Enum.Parse(typeof(Payonline.OrderBizType), value.ToString(), true);
                switch (result)
                {
                    case Payonline.OrderBizType.WalletCharge:
                        return "账户充值";
                    case Payonline.OrderBizType.ProductOrder:
                        return "商品订购";
                    default:
                        // Returns the caller's original text, so "7" comes back as "7", not a
                        // label.
                        return value.ToString();
                }
            }
        }

        public class OrderIsPayedConverter
        {
            /// <summary>
            /// 将状态值转为标签
            /// </summary>
            /// <param name="value">值</param>
            /// <returns>返回标签文本</returns>
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Same parsing rules as the converter above: "0" or "no" gives 未支付, and "1" or
                // "YES" gives 已支付.
                Payonline.OrderIsPayed result = (Payonline.OrderIsPayed)Enum.Parse(typeof(Payonline.OrderIsPayed), value.ToString(), true);
                switch (result)
                {
                    case Payonline.OrderIsPayed.No:
                        return "未支付";
                    case Payonline.OrderIsPayed.Yes:
                        return "已支付";
                    default:
                        return value.ToString();
                }
            }
        }

        public class BizProcessResultConverter
        {
            /// <summary>
            /// 将状态值转为标签
            /// </summary>
            /// <param name="value">值</param>
            /// <returns>返回标签文本</returns>
            public static string Convert_Value_ToText(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Case-insensitive parsing means "successful", "SUCCESSFUL" and "1" all map to 成功.
                Payonline.BizProcessResult result = (Payonline.BizProcessResult)Enum.Parse(typeof(Payonline.BizProcessResult), value.ToString(), true);
                switch (result)
                {
                    case Payonline.BizProcessResult.SUCCESSFUL:
                        return "成功";
                    case Payonline.BizProcessResult.FAILED:
                        return "失败";
                    default:
                        return value.ToString();
                }
            }
        }
    }
}
