/*
 * Holds the cache key under which Config stores the WeChat micropay settings array.
 */
namespace PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY.ClassLibrary
{
    /// <summary>
    /// 缓存相关类（030 的配置页保存后清除此键）
    /// </summary>
    public class Cache
    {
        public class CacheKey
        {
            // 接口配置信息
            public const string PAYMENT_INTERFACE_WEIXIN_MICROPAY_CONFIGINFO = "PAYMENT_INTERFACE_WEIXIN_MICROPAY_CONFIGINFO";
        }
    }
}
