/*
 * Defines one constant string key, nested in CacheKey, whose value equals its own name; Cache
 * itself holds no state.
 */
namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary
{
	/// <summary>
    /// Cache类的摘要说明
	/// </summary>	
	public class Cache
	{
		public Cache()
		{
		}


		/// <summary>
		/// 风格的Key值类
		/// </summary>	
		public class CacheKey
		{
			/// <summary>
			/// 短信
			/// </summary>
            public const string SMS_INTERFACE_SMSCAT_CONFIGINFO = "SMS_INTERFACE_SMSCAT_CONFIGINFO";
		}
	}
}
