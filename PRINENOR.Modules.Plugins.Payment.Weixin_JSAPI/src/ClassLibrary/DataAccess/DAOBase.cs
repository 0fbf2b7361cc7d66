/*
 * Base for data-access classes. It holds the connection string chosen when the object is built and
 * passes on the naming prefixes from DBConfig, so derived classes can build object names. The
 * default constructor takes the framework connection string, and the other takes one from the
 * caller.
 */
namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.DataAccess
{
	using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Config;

	public class DAOBase
	{
		/// <summary>
		/// 默认版。
		/// </summary>
		public string _langVersion;
		/// <summary>
		/// Reads and writes the public _langVersion field directly, and nothing here assigns it, so
		/// it stays null until a caller sets it.
		/// </summary>
		public string LangVersion
		{
			get { return _langVersion; }
			set { _langVersion = value; }
		}

		/// <summary>
		/// 表名前缀。
		/// </summary>
		protected string Tb_Prefix
		{
			get
			{
				return DBConfig.Tb_Prefix;
			}
		}

		/// <summary>
		/// 视图名前缀。
		/// </summary>
		protected string View_Prefix
		{
			get
			{
				return DBConfig.View_Prefix;
			}
		}

		/// <summary>
		/// 函数名前缀。
		/// </summary>
		protected string Function_Prefix
		{
			get
			{
				return DBConfig.Function_Prefix;
			}
		}

		/// <summary>
		/// 存储过程前缀。
		/// </summary>
		protected string Sp_Prefix
		{
			get
			{
				return DBConfig.Sp_Prefix;
			}
		}

		/// <summary>
		/// Set by whichever constructor runs, and because it is a public field, a caller can also
		/// replace it later.
		/// </summary>
		public string ConnectionString = string.Empty;

		/// <summary>
		/// 构造器，使用默认字符串连接数据库。
		/// </summary>
		public DAOBase()
		{
			// 默认数据库连接字符串
			ConnectionString = DBConfig.ConnectionString;
		}

		/// <summary>
		/// 构造器，自定义字符串连接数据库。
		/// </summary>
		public DAOBase(string connectionString)
		{
			ConnectionString = connectionString;
		}
	}
}
