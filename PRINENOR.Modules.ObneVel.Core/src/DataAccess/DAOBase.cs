/*
 * Base for data-access classes: it holds the connection string, taken from DBConfig or given by
 * the caller, and passes DBConfig's table, view, function and stored-procedure name prefixes on to
 * subclasses.
 */
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
	/// <summary>
	/// DAOBase 的摘要说明
	/// </summary>
	public class DAOBase
	{
        /// <summary>
        /// Public, and backs LangVersion, so the field and the property always hold the same value;
        /// it stays null until set.
        /// </summary>
        public string _langVersion;
        public string LangVersion
        {
            get { return _langVersion; }
            set { _langVersion = value; }
        }
        #region 数据库名称等软件常量
        /// <summary>
        /// 表名前缀
        /// </summary>
        protected string Tb_Prefix
        {
            // Read from DBConfig on every access, so these prefixes are not cached per instance.
            get { return DBConfig.Tb_Prefix; }
        }
        /// <summary>
        /// 视图名称前缀
        /// </summary>
        protected string View_Prefix
        {
            get { return DBConfig.View_Prefix; }
        }
        /// <summary>
        /// 函数名称前缀
        /// </summary>
        protected string Function_Prefix
        {
            get { return DBConfig.Function_Prefix; }
        }
        /// <summary>
        /// 存储过程名称前缀
        /// </summary>
        protected string Sp_Prefix
        {
            get { return DBConfig.Sp_Prefix; }
        }

        public string ConnectionString = string.Empty;
        #endregion

        #region 构造器
        /// <summary>
		/// DAOBase类的构造函数
		/// </summary>
		public DAOBase()
		{
            // Copied once here, so later changes to DBConfig.ConnectionString do not reach this
            // instance.
            ConnectionString = DBConfig.ConnectionString;
		}
        public DAOBase(string connectionString)
        {
            // Stored as given, with no check, in place of the configured string.
            ConnectionString = connectionString;
        }
        #endregion
    }
}
