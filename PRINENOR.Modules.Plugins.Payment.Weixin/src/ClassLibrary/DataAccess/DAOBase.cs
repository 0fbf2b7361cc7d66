/*
 * Base class for data-access objects. It exposes the DBConfig name prefixes as protected
 * properties and holds a connection string set at construction. DataAccess.Setting derives from it
 * without its own constructor, so the parameterless constructor runs and fills ConnectionString
 * from DBConfig.ConnectionString.
 */
using System.Data.SqlClient;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Model;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.DataAccess
{
    /// <summary>
    /// DAOBase
    /// </summary>
    public class DAOBase
    {
        #region 前缀
        /// <summary>
        /// 表名前缀
        /// </summary>
        protected string Tb_Prefix
        {
            get
            {
                // Forwards to DBConfig on each read. A subclass may hide this name, as
                // DataAccess.Setting does with a static field of the same name.
                return Config.DBConfig.Tb_Prefix;
            }
        }

        /// <summary>
        /// 视图名前缀
        /// </summary>
        protected string View_Prefix
        {
            get
            {
                return Config.DBConfig.View_Prefix;
            }
        }

        /// <summary>
        /// 函数名前缀
        /// </summary>
        protected string Function_Prefix
        {
            get
            {
                return Config.DBConfig.Function_Prefix;
            }
        }

        /// <summary>
        /// 存储过程名前缀
        /// </summary>
        protected string Sp_Prefix
        {
            get
            {
                return Config.DBConfig.Sp_Prefix;
            }
        }
        #endregion 前缀

        #region 语言版本
        /// <summary>
        /// 语言版本
        /// </summary>
        public string _langVersion;

        /// <summary>
        /// 语言版本BiaoShi,为 NULL 时使用公共配置
        /// </summary>
        public string LangVersion
        {
            get { return _langVersion; }
            set { _langVersion = value; }
        }
        #endregion 语言版本

        /// <summary>
        /// 构造函数
        /// </summary>
        public DAOBase()
        {
            // Reads the value once at construction, so a later change to the framework setting
            // does not reach an existing instance.
            ConnectionString = Config.DBConfig.ConnectionString;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionString"></param>
        public DAOBase(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string ConnectionString = string.Empty;

    }//Class_end
}
