/*
 * Groups, under one outer class, the constant item and category codes and the enums that describe
 * a charge record: how it was paid, whether it is a charge or a refund, who the customer is, and
 * whether the bill still stands. The nested classes hold only constants, whose values are compiled
 * into callers as literals, so callers in other assemblies keep the old values until they are
 * rebuilt.
 */
namespace PRINENOR.Modules.ObneVel.Core.Enums
{
    using System.Data.SqlClient;

    /// <summary>
    /// [MODEL]:收费明细实体
    /// </summary>
    public class ConsumeCharge
    {
        public ConsumeCharge()
        {
        }

        /// <summary>
        /// 简洁模式收银开单项目专用
        /// </summary>
        public class SimpleConsumeCharge
        {
            /// <summary>
            /// 类别
            /// </summary>
            public const string ITEM_TYPE = "1";

            /// <summary>
            /// 类别Code
            /// </summary>
            public const string ITEM_CATEGORY = "0999";

            /// <summary>
            /// 项目编码
            /// </summary>
            public const string ITEM_CODE = "00000";

            /// <summary>
            /// 项目名称
            /// </summary>
            public const string ITEM_NAME = "快速收银专用项目";

            /// <summary>
            /// 项目单位
            /// </summary>
            public const string ITEM_UNIT = "次";
        }

        /// <summary>
        /// Fixed item for a whole-bill discount. It shares type, category and unit with the
        /// simple-mode item and differs only in code and name, so the item code is what tells the
        /// two apart.
        /// </summary>
        public class FreeDiscountItemInfo
        {
            /// <summary>
            /// 类别
            /// </summary>
            public const string ITEM_TYPE = "1";

            /// <summary>
            /// 类别Code
            /// </summary>
            public const string ITEM_CATEGORY = "0999";

            /// <summary>
            /// 项目编码
            /// </summary>
            public const string ITEM_CODE = "00001";

            /// <summary>
            /// 项目名称
            /// </summary>
            public const string ITEM_NAME = "整体优惠项目";

            /// <summary>
            /// 项目单位
            /// </summary>
            public const string ITEM_UNIT = "次";
        }

        /// <summary>
        /// Category whose CATEGORY_CODE equals the ITEM_CATEGORY of both fixed items above.
        /// </summary>
        public class FreeDiscountItemCategoryInfo
        {
            /// <summary>
            /// 类别
            /// </summary>
            public const string ITEM_TYPE = "1";

            /// <summary>
            /// 类别Code
            /// </summary>
            public const string CATEGORY_CODE = "0999";

            /// <summary>
            /// 类别名称
            /// </summary>
            public const string CATEGORY_NAME = "其它";
        }

        /// <summary>
        /// Explicit values keep the stored integers fixed if members are reordered or added.
        /// </summary>
        public enum OperateType
        {
            Charge = 1,
            Refund = 2
        }

        /// <summary>
        /// 收费记录车主类型
        /// </summary>
        public enum CustomerType
        {
            /// <summary>
            /// 已登记会员
            /// </summary>
            Member = 1,

            /// <summary>
            /// 散客
            /// </summary>
            FreeCustomer = 2
        }

        public enum BillStatus
        {
            Valid = 1,
            Canceled = 2
        }

        /// <summary>
        /// The member SimpleConsumeCharge is an enum value, reached as
        /// ChargeBizType.SimpleConsumeCharge, and is unrelated to the nested constant class of the
        /// same name.
        /// </summary>
        public enum ChargeBizType
        {
            /// <summary>
            /// 使用[钱包账户余额]支付的收费记录
            /// </summary>
            NormalConsumeCharge = 1,

            /// <summary>
            /// 使用[计次卡划次]支付的收费记录
            /// </summary>
            PointCardConsumeCharge = 2,

            /// <summary>
            /// 使用[赠品划次]支付的收费记录
            /// </summary>
            NormalPointConsumeCharge = 3,

            /// <summary>
            /// [简洁模式]使用[钱包账户余额]支付的收费记录
            /// </summary>
            SimpleConsumeCharge = 4
        }
    }
}
