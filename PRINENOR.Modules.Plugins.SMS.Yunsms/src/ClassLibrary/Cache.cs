/*
 * Holds the cache key string under which this plugin's SMS configuration is stored; the class has
 * no state and an empty constructor.
 */
using PRINENOR.FX.Core;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary
{
    public class Cache
    {
        public Cache()
        {

        }

        /// <summary>
        /// 缓存键信息
        /// </summary>
        public class CacheKey
        { 
            /// <summary>
            /// 云讯短信设置项
            /// </summary>
            public const string SMS_INTERFACE_YUNSMS_CONFIGINFO = "SMS_INTERFACE_YUNSMS_CONFIGINFO";

        }

    }
}
