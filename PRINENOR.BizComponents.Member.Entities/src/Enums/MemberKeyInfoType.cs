/*
 * Lists kinds of member key information as explicit integer codes, 1 to 10 and then 99, so stored
 * numbers stay fixed if members are reordered.
 */
namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    public enum MemberKeyInfoType
    {
        CardNo = 1,
        MemberLevel = 2,
        MobileNo = 3,
        Password = 4,
        MemberStatus = 5,
        MemberAccountBalance = 6,
        MemberAccountPoints = 7,
        IntroducerID = 8,
        SalesmanCode = 9,
        /// <summary>
        /// 基本信息
        /// </summary>
        BasicInfo = 10,
        Other = 99
    }
}
