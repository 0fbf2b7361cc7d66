namespace PRINENOR.BizComponents.Member.Entities.Enums
{
    /// <summary>
    /// Holds the stored option codes for a member record. The numbers matter because
    /// MemberBasicInfo keeps these as strings, and the converters turn them back into text with
    /// Enum.Parse.
    /// </summary>
    public class Member
    {
        /// <summary>
        /// Numbered from 1, so a zero or empty card type never matches a named member.
        /// </summary>
        public enum CardType
        {

            /// <summary>
            /// 实体会员卡
            /// </summary>
            EntityCard = 1,

            /// <summary>
            /// 电子会员卡
            /// </summary>
            ElectronicCard = 2
        }

        /// <summary>
        /// These values match the codes listed on MemberBasicInfo.Create_Type: 1 is in-shop, 2 is
        /// the website and 3 is self-service.
        /// </summary>
        public enum CreateType
        {
            /// <summary>
            /// 店内办理
            /// </summary>
            CreateInShop = 1,

            /// <summary>
            /// 网站注册
            /// </summary>
            CreateOnPortal = 2,

            /// <summary>
            /// 自助办理
            /// </summary>
            CreateBySelf = 3
        }

        /// <summary>
        /// No is 0, so it is also the default value of this enum. It matches the "1-已领取,0-未领取"
        /// codes on MemberBasicInfo.Got_MemberCard_Flag.
        /// </summary>
        public enum GotCardFlag
        {
            /// <summary>
            /// 否，默认
            /// </summary>
            No = 0,

            /// <summary>
            /// 是
            /// </summary>
            Yes = 1
        }
    }
}
