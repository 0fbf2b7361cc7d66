/*
 * Supplies static database settings: the connection string is read from the shared framework
 * configuration on every access, and every object prefix is the fixed text "va_".
 */
namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Config
{
	/// <summary>
	/// 数据库配置
	/// </summary>
	public class DBConfig
	{
		private static string _ConnectionString;
		public static string ConnectionString
		{
			get
            {
                return PRINENOR.FX.Core.Config.DBConfig.ConnectionString;
            }
		}

		

		/// <summary>
		/// 是否声明表的前缀，如果有前缀，请赋值。
		/// </summary>
		public static string Tb_Prefix
		{
			// Fixed value, so table names built from it always begin with "va_"; the view,
			// function and procedure prefixes below match it.
			get { return "va_"; }
		}
		/// <summary>
		/// 是否声明视图的前缀，如果有前缀，请赋值
		/// </summary>
		public static string View_Prefix
		{
			get { return "va_"; }
		}
		/// <summary>
		/// 是否声明函数的前缀，如果有前缀，请赋值
		/// </summary>
		public static string Function_Prefix
		{
			get { return "va_"; }
		}
		/// <summary>
		/// 是否声明存储过程的前缀，如果有前缀，请赋值
		/// </summary>
		public static string Sp_Prefix
		{
			get { return "va_"; }
		}
	}
}
