/*
 * Static database settings for this plugin. The connection string is read from the core
 * framework's DBConfig on every access rather than stored here. The table, view, function and
 * stored-procedure prefixes all return the same literal "va_", so names built from any of them
 * share one prefix.
 */
namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Config
{
    public class DBConfig
    {
        static string _ConnectionString;

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnectionString
        {
            get { return PRINENOR.FX.Core.Config.DBConfig.ConnectionString; }
        }

        /// <summary>
        /// 数据库表名前缀
        /// </summary>
        public static string Tb_Prefix
        {
            get { return "va_"; }
        }

        /// <summary>
        /// 数据库视图名前缀
        /// </summary>
        public static string View_Prefix
        {
            get { return "va_"; }
        }

        /// <summary>
        /// 数据库函数名前缀
        /// </summary>
        public static string Function_Prefix
        {
            get { return "va_"; }
        }

        /// <summary>
        /// 数据库存储过程名前缀
        /// </summary>
        public static string Sp_Prefix
        {
            get { return "va_"; }
        }
    }
}
