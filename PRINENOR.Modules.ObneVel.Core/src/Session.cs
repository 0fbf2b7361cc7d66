namespace PRINENOR.Modules.ObneVel.Core
{
    /// <summary>
    /// Session对象类
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Session存储键的枚举
        /// </summary>
        public class SessionKey
        {
            /// <summary>
            /// 会员导入错误信息
            /// </summary>
            public const string MEMBER_IMPORTERRORS = "MEMBER_IMPORTERRORS";
            /// <summary>
            /// 商品导入错误信息
            /// </summary>
            public const string GOODS_DICT_IMPORTERRORS = "GOODS_DICT_IMPORTERRORS";
            /// <summary>
            /// 商品库存导入错误信息
            /// </summary>
            public const string GOODS_STOCK_IMPORTERRORS = "GOODS_STOCK_IMPORTERRORS";
            /// <summary>
            /// 礼品导入错误信息
            /// </summary>
            public const string GIFT_DICT_IMPORTERRORS = "GIFT_DICT_IMPORTERRORS";
            /// <summary>
            /// 礼品库存导入错误信息
            /// </summary>
            public const string GIFT_STOCK_IMPORTERRORS = "GIFT_STOCK_IMPORTERRORS";
            /// <summary>
            /// 批量发送短信时会员ID字符串
            /// </summary>
            public const string SMS_MEMBERIDSTRING = "SMS_MEMBERIDSTRING";
        }
    }
}
