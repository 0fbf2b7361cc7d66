/*
 * Describes one customer visit: type, business type, ID, member level, name, age and sex as
 * strings, plus charge and consume amounts. Clone copies every property into a new instance. Since
 * all of them are strings or decimals, the copy shares no mutable state.
 */
namespace PRINENOR.Modules.Membershop.Core.Business.Sale.Activity
{
    public class CustomerVisitInfo
    {
        /// <summary>
        /// Unlike the activity entities, these auto-properties keep null as null, and Clone carries
        /// nulls over unchanged.
        /// </summary>
        public string CustomerType { get; set; }

        public string BizType { get; set; }

        public string CustomerID { get; set; }

        public string MemberLevelCode { get; set; }

        public string CustomerName { get; set; }

        /// <summary>
        /// Age and sex stay as strings, with no parsing or range check in this class.
        /// </summary>
        public string CustomerAge { get; set; }

        public string CustomerSex { get; set; }

        public decimal ChargeAmount { get; set; }

        public decimal ConsumeAmount { get; set; }

        public CustomerVisitInfo Clone()
        {
            CustomerVisitInfo cloneInfo = new CustomerVisitInfo();
            cloneInfo.CustomerType = this.CustomerType;
            cloneInfo.BizType = this.BizType;
            cloneInfo.CustomerID = this.CustomerID;
            cloneInfo.MemberLevelCode = this.MemberLevelCode;
            cloneInfo.CustomerName = this.CustomerName;
            cloneInfo.CustomerSex = this.CustomerSex;
            cloneInfo.CustomerAge = this.CustomerAge;
            cloneInfo.ChargeAmount = this.ChargeAmount;
            cloneInfo.ConsumeAmount = this.ConsumeAmount;
            return cloneInfo;
        }
    }
}
