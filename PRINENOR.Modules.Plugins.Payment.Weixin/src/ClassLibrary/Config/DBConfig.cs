/*
 * Supplies the database connection string and the name prefixes used to build SQL in this plugin.
 */
namespace PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Config
{
    /// <summary>
    /// 数据访问配置
    /// </summary>
    public class DBConfig
    {
        private static string _ConnectionString;

        /// <summary>
        /// 数据库连接配置
        /// </summary>
        public static string ConnectionString
        {
            // Reads through to FX.Core.Config.DBConfig.ConnectionString on every access rather
            // than storing a value here.
            get { return FX.Core.Config.DBConfig.ConnectionString; }
        }

        /// <summary>
        /// 表名前缀
        /// </summary>
        public static string Tb_Prefix
        {
            // Every prefix is "va_", so the settings table resolves to
            // va_Payment_Interface_Weixin.
            get { return "va_"; }
        }

        /// <summary>
        /// 视图名前缀
        /// </summary>
        public static string View_Prefix
        {
            get { return "va_"; }
        }

        /// <summary>
        /// 函数名前缀
        /// </summary>
        public static string Function_Prefix
        {
            get { return "va_"; }
        }

        /// <summary>
        /// 存储过程名前缀
        /// </summary>
        public static string Sp_Prefix
        {
            get { return "va_"; }
        }
    }//Class_end
}
