namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary
{
    /// <summary>
    /// 缓存静态类
    /// </summary>
    public class Cache
    {
        /// <summary>
        /// 相应的缓存名称
        /// </summary>
        public class CacheKey
        {
            /// <summary>
            /// 权限接口配置缓存
            /// </summary>
            public const string PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO = "PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO";
        }
    }
}
