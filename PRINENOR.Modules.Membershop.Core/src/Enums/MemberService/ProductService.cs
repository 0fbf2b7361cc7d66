namespace PRINENOR.Modules.Membershop.Core.Enums.MemberService
{
    public class ProductService
    {
        /// <summary>
        /// 续期意向  1-不确定 2- 不续期 3-续期
        /// </summary>
        public enum RenewIntention
        {
            /// <summary>
            /// The members number 1, 2 and 3 in order, matching the stored codes.
            /// </summary>
            NotSure = 1,
            NotRenew,
            Renew,
        }

        /// <summary>
        /// 状态枚举  1-有效 2-已作废
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Invalid is 2, following Normal.
            /// </summary>
            Normal = 1,
            Invalid,
        }
    }
}
