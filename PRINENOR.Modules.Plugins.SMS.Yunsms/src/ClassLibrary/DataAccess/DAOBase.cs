/*
 * Base for data-access classes in this plugin. It holds the connection string a subclass uses and
 * exposes the configured name prefixes for tables, views, functions and stored procedures. The
 * parameterless constructor takes the connection string from DBConfig, and the other takes one
 * from the caller. LangVersion is a plain settable value for language-dependent queries.
 */
using System.Data.SqlClient;
using System.Data.OleDb;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess
{
    /// <remarks>
    /// 删除、更新和选择数据时判断此字段，按指点语言以逗号分割组成字段列表的字符串，从而构成查询字段集
    /// where (case when @LangVersion='CN' then Title_CN
    ///             when @LangVersion='TW' then Title_TW
    ///             when @LangVersion='US' then Title_US ) like '%aaaa%'
    ///order by (case when @LangVersion='CN' then Title_CN
    ///                when @LangVersion='TW' then Title_TW
    ///                when @LangVersion='US' then Title_US
    ///                end )
    /// </remarks>
    public class DAOBase
    {
        /// <summary>
        /// Backing field for LangVersion. Because it is public, setting it directly or through the
        /// property has the same effect.
        /// </summary>
        public string _langVersion;
        /// <summary>
        /// 多语言版本，若数型库中的表不包含多语言字段，在Insert,Update,Select时不用处理，但当有删除时，则把值赋为varchar，长度足够长即可
        /// </summary>
        public string LangVersion
        {
            get { return _langVersion; }
            set { _langVersion = value; }
        }

        /// <summary>
        /// 数据表的表名前缀
        /// </summary>
        protected string Tb_Prefix
        {
            // Each prefix getter forwards to DBConfig, so every subclass builds object names with
            // the same prefix.
            get { return Config.DBConfig.Tb_Prefix; }
        }

        /// <summary>
        /// 视图名的前缀
        /// </summary>
        protected string View_Prefix
        {
            get { return Config.DBConfig.View_Prefix; }
        }

        /// <summary>
        /// 函数名的前缀
        /// </summary>
        protected string Function_Prefix
        {
            get { return Config.DBConfig.Function_Prefix; }
        }

        /// <summary>
        /// 存储过程名的前缀
        /// </summary>
        protected string Sp_Prefix
        {
            get { return Config.DBConfig.Sp_Prefix; }
        }

        /// <summary>
        /// Sql数据库连接字符串
        /// </summary>
        public string ConnectionString = string.Empty;

        public DAOBase()
        {
            // Read once, at construction. A later change to the framework connection string does
            // not reach an existing instance.
            ConnectionString = Config.DBConfig.ConnectionString;            
        }

        public DAOBase(string connectionString)
        {
            // Stored as given, without validation, so a null or empty value is kept as is.
            ConnectionString = connectionString;
        }
    }
}
