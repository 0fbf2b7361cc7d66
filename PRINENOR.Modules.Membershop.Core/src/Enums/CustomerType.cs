/*
 * Numbers customer kinds: members are 1, free customers are 2.
 */
namespace PRINENOR.Modules.Membershop.Core.Enums
{
    public enum CustomerType
    {
        Member = 1,

        /// <summary>
        /// 免费客户
        /// </summary>
        FreeCustomer = 2
    }
}
