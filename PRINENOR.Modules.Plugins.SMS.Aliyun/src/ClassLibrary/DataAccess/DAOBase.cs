/*
 * Base for data access objects. It holds a connection string, taken from DBConfig by the
 * parameterless constructor or from the caller otherwise, plus an optional language version. Its
 * protected prefix properties pass DBConfig's values through to subclasses.
 */
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Config;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.DataAccess
{
    public class DAOBase
    {
        /// <summary>
        /// 语言版本
        /// </summary>
        public string _langVersion;
        /// <summary>
        /// Reads and writes the public _langVersion field, so setting either one changes the other;
        /// both stay null until assigned.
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
        /// <summary>
        /// 数据库连接地址
        /// </summary>
        public string ConnectionString = string.Empty;

        /// <summary>
        /// 数据表名称前缀
        /// </summary>
        protected string Tb_Prefix
        {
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
        /// 标量函数名称前缀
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

        /// <summary>
        ///  默认构造函数
        /// </summary>
        public DAOBase()
        {
            // The value is copied once at construction, so a later change to the core connection
            // string does not reach an existing instance.
            ConnectionString = DBConfig.ConnectionString;
        }
        /// <summary>
        ///  构造函数
        /// </summary>
        public DAOBase(string connectionString)
        {
            // The given string is stored as is; null or empty is not checked here.
            ConnectionString = connectionString;
        }
    }
}
