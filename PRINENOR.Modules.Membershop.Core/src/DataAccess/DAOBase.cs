/*
 * Base for the data-access classes, supplying a connection string and the table, view, function
 * and procedure name prefixes, which are read from DBConfig on every access.
 */
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Config;
using DBConfig = PRINENOR.Modules.Membershop.Core.Config.DBConfig;

namespace PRINENOR.Modules.Membershop.Core.DataAccess
{
	/// <summary>
	/// DAOBase 的摘要说明。
	/// </summary>
	public class DAOBase
	{
		//语言版本
		public string _langVersion;
		public string LangVersion
		{
			get
			{
				return _langVersion;
			}
			set
			{
				_langVersion = value;
			}
		}

		protected string Tb_Prefix
		{
			get
			{
				return DBConfig.Tb_Prefix;
			}
		}

		protected string View_Prefix
		{
			get
			{
				return DBConfig.View_Prefix;
			}
		}

		protected string Function_Prefix
		{
			get
			{
				return DBConfig.Function_Prefix;
			}
		}

		protected string Sp_Prefix
		{
			get
			{
				return DBConfig.Sp_Prefix;
			}
		}

		/// <summary>
		/// The parameterless constructor copies DBConfig.ConnectionString once; the other
		/// constructor or a later assignment changes it for this instance only.
		/// </summary>
		public string ConnectionString=string.Empty;
		public DAOBase()
		{
			this.ConnectionString=PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString;
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="connectionString"></param>
		public DAOBase(string connectionString)
		{
			this.ConnectionString=connectionString;
		}
	}
}
