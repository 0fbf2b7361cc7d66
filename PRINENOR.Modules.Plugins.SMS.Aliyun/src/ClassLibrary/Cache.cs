using System.Web;
using PRINENOR.FX.Core;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary
{
    /// <summary>
    /// 缓存相关操作
    /// </summary>
    public class Cache
    {
        /// <summary>
        /// 缓存健
        /// </summary>
        public class CacheKey
        {
            /// <summary>
            /// 阿里云配置信息缓存key
            /// </summary>
            public const string SMS_INTERFACE_ALIYUN_CONFIGINFO = "SMS_INTERFACE_ALIYUN_CONFIGINFO";
        }
    }
}
