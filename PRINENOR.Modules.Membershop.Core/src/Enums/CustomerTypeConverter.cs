
/*
 * Parses a stored customer type case-insensitively into CustomerType and returns its Chinese
 * label, member or walk-in customer; null or empty input is returned as given.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    /// <summary>
    /// 消费的单据的会员类型
    /// </summary>
    public class CustomerTypeConverter
    {
        /// <summary>
        /// 消费的单据的会员类型的枚举描述信息获取函数
        /// </summary>
        /// <param name="value">消费的单据的会员类型枚举对应的键值</param>
        /// <returns>消费的单据的会员类型的枚举对应描述信息</returns>
        public static string Convert_Value_ToText(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            CustomerType vc = (CustomerType)(System.Enum.Parse(typeof(CustomerType), value.ToString(), true));
            switch (vc)
            {
                case CustomerType.Member:
                    return "会员";
                case CustomerType.FreeCustomer:
                    return "散客";
                default:
                    // Text that parses to an unnamed numeric value falls through to here and is
                    // echoed back.
                    return value.ToString();
            }
        }
    }
}
