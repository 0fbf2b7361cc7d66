/*
 * Holds the cache key names shared by code that stores and reads cached values, such as the key
 * that Config uses for the JSAPI settings.
 */
namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary
{
    /// <summary>
    /// 缓存相关类。
    /// </summary>
    public class Cache
    {
        public Cache()
        { }

        // 缓存键名。
        public class CacheKey
        {
			// 接口配置信息
			public const string PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO = "PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO";

		}
	}
}
