namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public class SaleActivity
    {
        /// <summary>
        /// 会员优惠活动策略的业务类型
        /// </summary>
        public enum BizType
        {
            /// <summary>
            /// The stored codes are 1 for Charge and 2 for Consume.
            /// </summary>
            Charge = 1, Consume = 2,
        }

        /// <summary>
        /// 会员优惠活动的适应客户类型
        /// </summary>
        public enum LimitCustomerType
        {
            /// <summary>
            /// 会员
            /// </summary>
            Member = 1,
            /// <summary>
            /// 散客
            /// </summary>
            FreeCustomer = 2,
            /// <summary>
            /// 全部
            /// </summary>
            All = 3,
        }

        /// <summary>
        /// 会员优惠活动策略的状态
        /// </summary>
        public enum StrategyStatus
        {
            /// <summary>
            /// 已初始化
            /// </summary>
            Initial = 0,
            /// <summary>
            /// 启用
            /// </summary>
            Enabled = 1,
            /// <summary>
            /// 已停用
            /// </summary>
            Disabled = 2
        }

    }
}
