namespace PRINENOR.Modules.Membershop.Core.Enums.GiftShop
{
    /// <summary>
    /// The stored values are 1 for Released and 0 for UnReleased, so "0" and "1" both parse.
    /// </summary>
    public class Gift
    {
        /// <summary>
        /// 礼品上架状态枚举
        /// </summary>
        public enum ReleaseStatus
        {
            /// <summary>
            /// 已经上架
            /// </summary>
            Released = 1,
            /// <summary>
            /// 尚未上架
            /// </summary>
            UnReleased = 0
        }
    }
}
