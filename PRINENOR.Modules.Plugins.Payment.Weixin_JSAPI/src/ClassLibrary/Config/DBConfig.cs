/*
 * Supplies database naming values. The connection string is read from the core framework's
 * DBConfig each time it is asked for, and the table, view, function and stored-procedure prefixes
 * all return the same fixed string.
 */
namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Config
{
	/// <summary>
	/// DBConfig 的摘要说明。
	/// </summary>
	public class DBConfig
	{
		private static string _ConnectionString;
		public static string ConnectionString
		{
			get { return PRINENOR.FX.Core.Config.DBConfig.ConnectionString; }
		}
		
		//表名前缀
		public static string Tb_Prefix
		{
			get
			{

				return "va_";
			}
		}

		//试图名前缀
		public static string View_Prefix
		{
			get
			{

				return "va_";
			}
		}

		//函数名前缀
		public static string Function_Prefix
		{
			get
			{

				return "va_";
			}
		}

		//存储过程名前缀
		public static string Sp_Prefix
		{
			get
			{

				return "va_";
			}
		}
	}
}
