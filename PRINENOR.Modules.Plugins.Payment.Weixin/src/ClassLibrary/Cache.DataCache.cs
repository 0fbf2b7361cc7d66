using System.Data.SqlClient;
using PRINENOR.Utils; 

namespace PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary
{
	/// <summary>
	/// 数据缓存信息类
	/// </summary>
	public class Cache
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public Cache()
		{

		}

		#region 缓存Key
		/// <summary>
		/// 缓存Key
		/// </summary>
		public class CacheKey
		{
            /// <summary>
            /// 配置信息，基础设置
            /// </summary>
            public const string PAYMENT_INTERFACE_WEIXIN_CONFIGINFO_BASIC = @"PAYMENT_INTERFACE_WEIXIN_CONFIGINFO_BASIC";
            /// <summary>
            /// 配置信息，JSAPI支付类型
            /// </summary>
            public const string PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO = @"PAYMENT_INTERFACE_WEIXIN_JSAPI_CONFIGINFO";
            /// <summary>
            /// 配置信息，NATIVE支付类型
            /// </summary>
            public const string PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO = @"PAYMENT_INTERFACE_WEIXIN_NATIVE_CONFIGINFO";
            /// <summary>
            /// 配置信息，MICROPAY支付类型
            /// </summary>
            public const string PAYMENT_INTERFACE_WEIXIN_MICROPAY_CONFIGINFO = @"PAYMENT_INTERFACE_WEIXIN_MICROPAY_CONFIGINFO";
            
        }
		#endregion 缓存Key

	}//Class_End
}
