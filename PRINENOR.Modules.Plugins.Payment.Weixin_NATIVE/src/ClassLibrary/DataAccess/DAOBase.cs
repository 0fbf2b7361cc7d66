/*
 * Base for data-access classes, holding the connection string they use and exposing the name
 * prefixes from DBConfig. The parameterless constructor takes the connection string from DBConfig,
 * which reads the framework setting. The other constructor lets a caller supply its own connection
 * string instead.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.DataAccess
{
	/// <summary>
	/// 数据访问基类
	/// </summary>
    public class DAOBase
    {
        /// <summary>
        /// Backing field for LangVersion; no constructor sets it, so it stays null until assigned.
        /// </summary>
        public String _langVersion;
        /// <summary>
        /// 语言版本号
        /// </summary>
        public String LangVersion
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
            get { return DBConfig.Tb_Prefix; }
        }
        protected string View_Prefix
        {
            get { return DBConfig.View_Prefix; }
        }
        protected string Function_Prefix
        {
            get { return DBConfig.Function_Prefix; }
        }
        protected string Sp_Prefix
        {
            get { return DBConfig.Sp_Prefix; }
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string ConnectionString = string.Empty;

        public DAOBase()
        {
            // The value is copied once here, so later changes to the framework setting do not
            // reach an existing instance.
            ConnectionString = DBConfig.ConnectionString;
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        /// <param name="connectionString"></param>
        public DAOBase(string connectionString)
        {
            ConnectionString = connectionString;
        }
    }
}
