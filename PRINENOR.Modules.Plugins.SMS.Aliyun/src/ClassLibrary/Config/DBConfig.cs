/*
 * Supplies database settings for the plugin's data access: the connection string is read from
 * PRINENOR.FX.Core.Config.DBConfig on every get, and the four name prefixes are fixed literals.
 */
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Config
{
    /// <summary>
    /// 数据库连接类
    /// </summary>
    public class DBConfig
    {
        private static string _ConnectionString = null;

        /// <summary>
        /// ConnectionString
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                // Nothing is cached in this property; each read asks the core configuration again.
                return PRINENOR.FX.Core.Config.DBConfig.ConnectionString;
            }
        }

        /// <summary>
        /// 数据表名称前缀
        /// </summary>
        public static string Tb_Prefix
        {
            get {
                // All four prefix properties return this same literal, so tables, views, functions
                // and stored procedures share one prefix.
                return "va_";
            }
        }
        /// <summary>
        /// 视图名称前缀
        /// </summary>
        public static string View_Prefix
        {
            get
            {
                return "va_";
            }
        }
        /// <summary>
        /// 标量函数名称前缀
        /// </summary>
        public static string Function_Prefix
        {
            get
            {
                return "va_";
            }
        }
        /// <summary>
        /// 存储过程名称前缀
        /// </summary>
        public static string Sp_Prefix
        {
            get
            {
                return "va_";
            }
        }
    }//end DBConfig
}
