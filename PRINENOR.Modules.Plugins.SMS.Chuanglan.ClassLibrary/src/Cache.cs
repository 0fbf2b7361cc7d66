/*
 * Holds only the name of the cache key for this SMS interface's configuration; neither class here
 * stores or reads any cache.
 */
namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary
{
    public class Cache
    {
        public Cache()
        {
        }

        public class CacheKey
        {
            public const string SMS_INTERFACE_CHUANGLAN_CONFIGINFO = "SMS_INTERFACE_CHUANGLAN_CONFIGINFO";

            /// <summary>
            /// 缓存键的构造函数
            /// </summary>
            public CacheKey()
            {
            }
        }
    }
}
