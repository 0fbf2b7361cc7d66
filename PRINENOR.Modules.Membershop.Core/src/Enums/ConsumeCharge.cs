/*
 * Defines the code sets for a consumption charge bill, fixed item and category codes for special
 * charge lines, and converters that turn stored values into display text. Every converter follows
 * one path. Null or empty input is returned unchanged. Otherwise the string, a number or a member
 * name in any case, is parsed with Enum.Parse and a switch picks a Chinese label. A parsed number
 * with no named member falls to the default and is returned as given. The two-argument overloads
 * return the same labels wrapped in an HTML font tag. Bill status uses green for valid and grey
 * for canceled, and every other wrapper uses black.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    using System;

    /// <summary>
    /// 消费收银头表
    /// </summary>
    public class ConsumeCharge
    {
        #region 枚举成员

        /// <summary>
        /// 客户类别
        /// </summary>
        public enum CustomerType
        {
            /// <summary>
            /// 会员
            /// </summary>
            Member = 1,
            /// <summary>
            /// 散客
            /// </summary>
            FreeCustomer = 2
        }

        /// <summary>
        /// 消费收银的业务类型
        /// </summary>
        public enum ChargeBizType
        {
            /// <summary>
            /// 普通收银
            /// </summary>
            NormalConsumeCharge = 1,
            /// <summary>
            /// 划次收银
            /// </summary>
            PointCardConsumeCharge = 2,
            /// <summary>
            /// 赠品划次
            /// </summary>
            NormalPointConsumeCharge = 3,
            /// <summary>
            /// 快速消费
            /// </summary>
            SimpleConsumeCharge = 4,
            /// <summary>
            /// 服务续期
            /// </summary>
            ServiceRenewCharge = 5
        }
         
        /// <summary>
        /// 操作类型
        /// </summary>
        public enum OperateType
        {
            /// <summary>
            /// 收银
            /// </summary>
            Charge = 1,
            /// <summary>
            /// 退费
            /// </summary>
            Refund = 2
        }

        /// <summary>
        /// 单据状态。1：正常，2: 作废。
        /// </summary>
        public enum BillStatus
        {
            /// <summary>
            /// 有效
            /// </summary>
            Valid = 1,
            /// <summary>
            /// 已作废
            /// </summary>
            Canceled=2
        }
        #endregion

        #region 属性（项目编码）
        //简单消费
        public class SimpleConsumeCharge
        {
            /// <summary>
            /// Fixed item details for the quick-consumption line. All three item classes share type
            /// "1" and category "9999", and only the item codes differ.
            /// </summary>
            public const string ITEM_TYPE = "1"; //项目类型
            public const string ITEM_CATEGORY = "9999";//项目分类
            /// <summary>
            /// Item codes form a series: "00000" is the quick-consumption item, "00001" the overall
            /// discount, and "00002" the service renewal.
            /// </summary>
            public const string ITEM_CODE = "00000";//项目编码
            public const string ITEM_NAME = "快速消费专用项癭";//项目名称
            public const string ITEM_UNIT = "次";//项目单位
        }

        //快速收银中的整体优惠
        public class FreeDiscountItemInfo
        {
            /// <summary>
            /// The overall discount in quick charging is stored as its own item line, using the
            /// same type and category as the other special items.
            /// </summary>
            public const string ITEM_TYPE = "1"; //项目类型
            public const string ITEM_CATEGORY = "9999";//项目分类
            /// <summary>
            /// This code must stay different from the other special items so that each line type
            /// can be told apart.
            /// </summary>
            public const string ITEM_CODE = "00001";//项目编码
            public const string ITEM_NAME = "整体优惠项目";//项目名称
            public const string ITEM_UNIT = "次";//项目单位
        }

        //服务续期专用项目：00002
        public class ServiceRenewItemInfo
        {
            /// <summary>
            /// The service renewal line uses the same type and category, with code "00002".
            /// </summary>
            public const string ITEM_TYPE = "1"; //项目类型
            public const string ITEM_CATEGORY = "9999";//项目分类
            public const string ITEM_CODE = "00002";//项目编码
            public const string ITEM_NAME = "服务续期";//项目名称
            public const string ITEM_UNIT = "次";//项目单位
        }
        #endregion

        #region 属性（项目类别）
        //整体优惠项目类别
        public class FreeDiscountItemCategoryInfo
        {
            public const string ITEM_TYPE = "1"; //项目类型
            /// <summary>
            /// This category code is the same "9999" that the three special items use as
            /// ITEM_CATEGORY, so this class describes the category those items belong to.
            /// </summary>
            public const string CATEGORY_CODE = "9999";//类别编码
            public const string CATEGORY_NAME = "其它";//类别名称
        }
        #endregion
    }

    /// <summary>
    /// 消费收银头表
    /// </summary>
    public class ConsumeChargeConverter
    {
        #region CustomerType转换

        /// <summary>
        /// 将sqlDataReader读出来的字符转换为CustomerType枚举类型
        /// </summary>
        public class CustomerTypeConverter
        {            
            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value)
            {
                // An empty customer type returns before parsing.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Trace: "1" or "member" gives Member and "会员", and "2" gives FreeCustomer and
                // "散客". Any text that is neither a defined name nor a number throws
                // ArgumentException.
                ConsumeCharge.CustomerType currValue = (ConsumeCharge.CustomerType)Enum.Parse(typeof(ConsumeCharge.CustomerType), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.CustomerType.FreeCustomer:
                        return "散客";
                    case ConsumeCharge.CustomerType.Member :
                        return "会员"; 
                    // A number that parses but has no member, such as "3", is returned as "3".
                    default:
                        return value.ToString();
                }
            }

            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                // The HTML overload also returns null or empty input unchanged, with no font tag.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                ConsumeCharge.CustomerType currValue = (ConsumeCharge.CustomerType)Enum.Parse(typeof(ConsumeCharge.CustomerType), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.CustomerType.FreeCustomer:
                        // Both customer types use the same black colour, so the markup looks like
                        // the plain text.
                        return "<font color='#000000'>散客</font>";
                    case ConsumeCharge.CustomerType.Member:
                        return "<font color='#000000'>会员</font>";
                    default:
                        // Unknown numbers are returned without the font tag.
                        return value.ToString();
                }
            }			
        }
        #endregion

        #region ChargeBizType转换

        /// <summary>
        /// 将sqlDataReader读出来的字符转换为ConsumeBizType枚举类型
        /// </summary>
        public class ChargeBizTypeConverter
        {
            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value)
            {
                // An empty business type returns before parsing.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Accepts 1 to 5 or the member names. For example, "4" gives SimpleConsumeCharge
                // and the label "快速收银".
                ConsumeCharge.ChargeBizType currValue = (ConsumeCharge.ChargeBizType)Enum.Parse(typeof(ConsumeCharge.ChargeBizType), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.ChargeBizType.NormalConsumeCharge:
                        return "普通收银";
                    case ConsumeCharge.ChargeBizType.PointCardConsumeCharge:
                        return "划次收银";
                    case ConsumeCharge.ChargeBizType.NormalPointConsumeCharge:
                        return "赠品划次";
                    case ConsumeCharge.ChargeBizType.SimpleConsumeCharge:
                        return "快速收银";
                    case ConsumeCharge.ChargeBizType.ServiceRenewCharge:
                        return "服务续期";
                    // A number outside 1 to 5 is returned as its own text.
                    default:
                        return value.ToString();
                }
            }

            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // The same parse as the plain overload. Every known case gets the black font
                // wrapper.
                ConsumeCharge.ChargeBizType currValue = (ConsumeCharge.ChargeBizType)Enum.Parse(typeof(ConsumeCharge.ChargeBizType), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.ChargeBizType.NormalConsumeCharge:
                        return "<font color='#000000'>普通收银</font>";
                    case ConsumeCharge.ChargeBizType.PointCardConsumeCharge:
                        return "<font color='#000000'>划次收银</font>";
                    case ConsumeCharge.ChargeBizType.NormalPointConsumeCharge:
                        return "<font color='#000000'>赠品划次</font>";
                    case ConsumeCharge.ChargeBizType.SimpleConsumeCharge:
                        return "<font color='#000000'>快速收银</font>";
                    case ConsumeCharge.ChargeBizType.ServiceRenewCharge:
                        return "<font color='#000000'>服务续期</font>";
                    default:
                        // Unknown numbers are returned without markup.
                        return value.ToString();
                }
            }
        }
        #endregion

        #region ConsumeBizType转换

        /// <summary>
        /// 将sqlDataReader读出来的字符转换为ConsumeBizType枚举类型
        /// </summary>
        public class ConsumeBizTypeConverter
        {
            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value)
            {
                // Reads the same ChargeBizType enum as ChargeBizTypeConverter but uses consumption
                // wording ("普通消费", "快速消费") where that converter uses charging wording. Pick the
                // converter by the label the screen needs.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // Trace: "1" gives NormalConsumeCharge and "普通消费". "3" and "5" give the same
                // labels as the charging converter.
                ConsumeCharge.ChargeBizType currValue = (ConsumeCharge.ChargeBizType)Enum.Parse(typeof(ConsumeCharge.ChargeBizType), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.ChargeBizType.NormalConsumeCharge:
                        return "普通消费";
                    case ConsumeCharge.ChargeBizType.PointCardConsumeCharge:
                        return "划次消费";
                    case ConsumeCharge.ChargeBizType.NormalPointConsumeCharge:
                        return "赠品划次";
                    case ConsumeCharge.ChargeBizType.SimpleConsumeCharge:
                        return "快速消费";
                    case ConsumeCharge.ChargeBizType.ServiceRenewCharge:
                        return "服务续期";
                    default:
                        // Unmapped numbers pass through unchanged.
                        return value.ToString();
                }
            }

            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // The markup version of the consumption labels, parsed the same way.
                ConsumeCharge.ChargeBizType currValue = (ConsumeCharge.ChargeBizType)Enum.Parse(typeof(ConsumeCharge.ChargeBizType), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.ChargeBizType.NormalConsumeCharge:
                        return "<font color='#000000'>普通消费</font>";
                    case ConsumeCharge.ChargeBizType.PointCardConsumeCharge:
                        return "<font color='#000000'>划次消费</font>";
                    case ConsumeCharge.ChargeBizType.NormalPointConsumeCharge:
                        return "<font color='#000000'>赠品划次</font>";
                    case ConsumeCharge.ChargeBizType.SimpleConsumeCharge:
                        return "<font color='#000000'>快速消费</font>";
                    case ConsumeCharge.ChargeBizType.ServiceRenewCharge:
                        return "<font color='#000000'>服务续期</font>";
                    default:
                        // Unmapped numbers pass through with no font tag.
                        return value.ToString();
                }
            }
        }
        #endregion

        #region OperateType转换

        /// <summary>
        /// 将sqlDataReader读出来的字符转换为OperateType枚举类型
        /// </summary>
        public class OperateTypeConverter
        {
            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value)
            {
                // An empty operation type returns before parsing.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // "1" or "charge" gives Charge and "收银", and "2" or "refund" gives Refund and
                // "退费".
                ConsumeCharge.OperateType currValue = (ConsumeCharge.OperateType)Enum.Parse(typeof(ConsumeCharge.OperateType), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.OperateType.Charge:
                        return "收银";
                    case ConsumeCharge.OperateType.Refund:
                        return "退费";
                    default:
                        // Any other number, for example "0", is returned as it came in.
                        return value.ToString();
                }
            }

            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                // The markup overload keeps the same empty-input rule.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                ConsumeCharge.OperateType currValue = (ConsumeCharge.OperateType)Enum.Parse(typeof(ConsumeCharge.OperateType), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.OperateType.Charge:
                        // Both operation types use black, so the markup does not change how the
                        // label looks.
                        return "<font color='#000000'>收银</font>";
                    case ConsumeCharge.OperateType.Refund:
                        return "<font color='#000000'>退费</font>";
                    default:
                        return value.ToString();
                }
            }	
        }
        #endregion

        #region BillStatus转换

        /// <summary>
        /// 将sqlDataReader读出来的字符转换为BillStatus枚举类型。1：正常，2: 作废。
        /// </summary>
        public class BillStatusConverter
        {
            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value)
            {
                // An empty bill status returns before parsing.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // "1" gives Valid and the label "正常", and "2" gives Canceled and "作废".
                ConsumeCharge.BillStatus currValue = (ConsumeCharge.BillStatus)Enum.Parse(typeof(ConsumeCharge.BillStatus), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.BillStatus.Valid:
                        return "正常"; //有效
                    case ConsumeCharge.BillStatus.Canceled:
                        return "作废";//已作废
                    default:
                        // A number outside 1 and 2 is shown as given.
                        return value.ToString();
                }
            }

            /// <summary>
            /// 转换函数
            /// </summary>           
            public static string Convert_Value_ToText(string value, bool showColor)
            {
                // The markup overload keeps the same empty-input rule.
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }
                // The same case-insensitive parse. Text that is neither a name nor a number throws
                // ArgumentException.
                ConsumeCharge.BillStatus currValue = (ConsumeCharge.BillStatus)Enum.Parse(typeof(ConsumeCharge.BillStatus), value.ToString(), true);
                switch (currValue)
                {
                    case ConsumeCharge.BillStatus.Valid:
                        // Valid bills are shown in green and canceled ones in grey, so voided
                        // bills stand out in a list.
                        return "<font color='green'>正常</font>"; //有效
                    case ConsumeCharge.BillStatus.Canceled:
                        return "<font color='#aaaaaa'>作废</font>";//已作废
                    default:
                        // Unmapped numbers are returned without colour markup.
                        return value.ToString();
                }
            }
        }
        #endregion
    }    
}
