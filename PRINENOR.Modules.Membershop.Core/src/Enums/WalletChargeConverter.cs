/*
 * Translates a wallet charge type, stored as text, into the in-store or online recharge label by
 * parsing it as WalletCharge.ChargeType.
 */
using System;

namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// WalletCharge转换器
    /// </summary>
    public class WalletChargeConverter
    {
        /// <summary>
        /// 充值类型
        /// </summary>
        public class ChargeTypeConverter
        {
            /// <summary>
            /// 将值转换为文本
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            public static string Convert_Value_ToText(string value)
            {
                // Null or empty text is returned without parsing.
                if (string.IsNullOrEmpty(value)) return value;

                // Both names and numbers work, ignoring case. For example, "1" gives
                // ChargeByOperator and "chargebypayonline" gives ChargeByPayOnline.
                WalletCharge.ChargeType enumChargeType = (WalletCharge.ChargeType)System.Enum.Parse(typeof(WalletCharge.ChargeType), value.ToString(), true);
                
                switch (enumChargeType)
                {
                    case WalletCharge.ChargeType.ChargeByOperator: return "店内充值";
                    case WalletCharge.ChargeType.ChargeByPayOnline: return "在线充值";
                    // A number such as "3" parses but matches no member, so "3" itself is
                    // returned.
                    default: return value.ToString();
                }
            }
        }
    }
}
