/*
 * Describes one customer visit: identity, type, member level, age and sex as strings, plus
 * recharge and consumption amounts as decimals. Age is held as text, so any numeric use has to
 * parse it. All members are plain auto-properties with no validation.
 */
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy
{
    /// <summary>
    /// 该类使用Pipline Script（CQS原则），不要修改该类属性
    /// </summary>
    public class CustomerVisitInfo
    {
        /// <summary>
        /// 会员客户类型
        /// </summary>
        public string CustomerType { get; set; }

        /// <summary>
        /// 业务类型（充值/消费）
        /// </summary>
        public string BizType { get; set; }

        /// <summary>
        /// 会员客户编码
        /// </summary>
        public string CustomerID { get; set; }

        /// <summary>
        /// 会员等级编码
        /// </summary>
        public string MemberLevelCode { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 客户年龄
        /// </summary>
        public string CustomerAge { get; set; }

        /// <summary>
        /// 客户性别
        /// </summary>
        public string CustomerSex { get; set; }

        /// <summary>
        /// 充值金额（充值时有效）
        /// </summary>
        public decimal ChargeAmount { get; set; }

        /// <summary>
        /// 消费金额（消费时有效）
        /// </summary>
        public decimal ConsumeAmount { get; set; }

        /// <summary>
        /// Builds a new instance from the source's current values; every copied member is a string
        /// or a decimal, so a later change to either object does not show in the other.
        /// </summary>
        public CustomerVisitInfo Clone()
        {
            return new CustomerVisitInfo
            {
                CustomerType = this.CustomerType,
                CustomerID = this.CustomerID,
                MemberLevelCode = this.MemberLevelCode,
                CustomerName = this.CustomerName,
                CustomerSex = this.CustomerSex,
                CustomerAge = this.CustomerAge,
                ChargeAmount = this.ChargeAmount,
                ConsumeAmount = this.ConsumeAmount,
            };
        }
    }
}
