/*
 * Base for data-access classes: holds a connection string taken from DBConfig or from the caller,
 * and exposes DBConfig's table, view, function and stored-procedure name prefixes.
 */
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.Core.DataAccess
{
	/// <summary>
	/// 数据访问基础类
	/// </summary>
	public class DAOBase
	{
		public string _langVersion;

        public string LangVersion
        {
            get { return _langVersion; }
            set { _langVersion = value; }
        }

        protected string Tb_Prefix
        {
            // Read from DBConfig on every access rather than stored; the other three prefixes work
            // the same way.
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

		public string ConnectionString = string.Empty;

		public DAOBase()
		{
			// Copied once here, so later changes to DBConfig's value leave this instance
			// unchanged.
			ConnectionString = DBConfig.ConnectionString;
		}


		public DAOBase(string connectionString)
		{
			this.ConnectionString = connectionString;
		}
	}
}
