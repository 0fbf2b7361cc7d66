/*
 * Supplies static database settings for this plugin's data access: the connection string is read
 * from the shared framework configuration, and each database object-name prefix is the same fixed
 * literal.
 */
using System.Data.SqlClient;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Config
{
    /// <summary>
    /// 数据库配置类
    /// </summary>
    public class DBConfig
    {
        /// <summary>
        /// Sql数据库连接字符串
        /// </summary>
        private static string _ConnectionString;
        public static string ConnectionString
        {
            // Forwards to the framework's DBConfig on every read, so this value always matches the
            // shared setting.
            get { return FX.Core.Config.DBConfig.ConnectionString; }
        }

        /// <summary>
        /// 数据表的表名前缀
        /// </summary>
        public static string Tb_Prefix
        {
            get
            {
                // Tables, views, functions and stored procedures all get this prefix, so Tb_Prefix
                // + "X" gives "va_X".
                return "va_";
            }
        }

        /// <summary>
        /// 视图名的前缀
        /// </summary>
        public static string View_Prefix
        {
            get
            {
                return "va_";
            }
        }

        /// <summary>
        /// 函数名的前缀
        /// </summary>
        public static string Function_Prefix
        {
            get
            {
                return "va_";
            }
        }

        /// <summary>
        /// 存储过程名的前缀
        /// </summary>
        public static string Sp_Prefix
        {
            get
            {
                return "va_";
            }
        }
    }
}
