/*
 * Base class for data-access objects in this plugin. It holds the connection string each instance
 * uses and passes DBConfig's object-name prefixes on to subclasses. The parameterless constructor
 * reads the framework connection string once, while the other constructor stores whatever string
 * the caller gives. LangVersion is a plain settable value with no default.
 */
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Config;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.DataAccess
{
    /// <summary>
    /// DAO基类
    /// </summary>
    public class DAOBase
    {
        // 数据库连接 
        public string ConnectionString = string.Empty;

        // 多语言
         public string _langVersion;
        /// <summary>
        /// 多语言版本
        /// </summary>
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
        /// 构造函数
        /// </summary>
        public DAOBase()
        {
            // Copied once at construction, so a later change to the framework setting does not
            // reach an instance that already exists.
            ConnectionString = DBConfig.ConnectionString;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionString">数据库连接串</param>
        public DAOBase(string connectionString )
        {
            ConnectionString = connectionString;
        }
    }
}
