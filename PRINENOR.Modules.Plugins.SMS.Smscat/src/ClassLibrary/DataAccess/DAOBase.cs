/*
 * Base class for data-access objects. Each instance carries its own connection string and a
 * language version. The parameterless constructor copies the connection string from DBConfig, and
 * the other constructor takes it as given. The protected prefix properties forward to DBConfig, so
 * subclasses share the same naming settings.
 */
namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.DataAccess
{
	using System;
	using System.Data.SqlClient;
	//
	using PRINENOR.Utils;
	using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Config;

    /// <summary>
    /// DAOBase
    /// </summary>
    public class DAOBase
    {
        /// <summary>
        /// LangVersion
        /// </summary>
        public string _langVersion;
        /// <summary>
        /// LangVersion（这是要重点理解：用法是：当前操作数据库的的语言版本，用于包含视图和存储过程的模块的API）
        /// </summary>
        public String LangVersion
        {
            // Backed by the public _langVersion field, so a write through either is seen by both;
            // it stays null until set.
            set { _langVersion = value; }
            get { return _langVersion; }
        }

        /// <summary>
        /// 数据库表名前缀
        /// </summary>
        protected string Tb_Prefix
        {
            // Read from DBConfig on every access rather than captured at construction.
            get { return DBConfig.Tb_Prefix; }
        }
        /// <summary>
        /// 视图表名前缀
        /// </summary>
        protected string View_Prefix
        {
            get { return DBConfig.View_Prefix; }
        }
        /// <summary>
        /// 函数表名前缀
        /// </summary>
        protected string Function_Prefix
        {
            get { return DBConfig.Function_Prefix; }
        }
        /// <summary>
        /// 存储过程表名前缀
        /// </summary>
        protected string Sp_Prefix
        {
            get { return DBConfig.Sp_Prefix; }
        }

        #region 构造函数
        /// <summary>
        /// 默认配置数据库连接字符串
        /// </summary>
        public string ConnectionString = string.Empty;
        /// <summary>
        /// 构造函数
        /// </summary>
        public DAOBase()
        {
            // Copies the configured value once, so later changes to the configured source do not
            // reach an existing instance.
            ConnectionString = DBConfig.ConnectionString;
        }
        /// <summary>
        /// 带数据库连接的构造函数
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        public DAOBase(string connectionString)
        {
            // Stored as given with no check, so a null or empty argument replaces the configured
            // default.
            ConnectionString = connectionString;
        }
        #endregion
    }
}
