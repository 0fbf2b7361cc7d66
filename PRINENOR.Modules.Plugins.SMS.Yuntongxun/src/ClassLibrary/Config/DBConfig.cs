/*
 * Supplies static database settings for this plugin. The connection string is taken from the
 * framework-wide PRINENOR.FX.Core.Config.DBConfig, and the table, view, function and
 * stored-procedure prefixes are fixed literals.
 */
namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Config
{
    /// <summary>
    /// 数据库配置
    /// </summary>
    public class DBConfig
    {
        private static string _ConnectionString;

        public static string ConnectionString
        {
            get
            {
                // Not cached here: each read goes back to the framework setting, so a change there
                // shows on the next access.
                return PRINENOR.FX.Core.Config.DBConfig.ConnectionString;
            }
        }

        /// <summary>
        /// 表前缀
        /// </summary>
        public static string Tb_Prefix
        {
            get
            {
                 // All four prefixes are the same literal, so a table named users is addressed as
                 // va_users.
                 return "va_";             
            }
        }

        /// <summary>
        /// 视图前缀
        /// </summary>
        public static string View_Prefix
        {
            get
            {                 
                return "va_";
                
            }
        }
        /// <summary>
        /// 函数前缀
        /// </summary>
        public static string Function_Prefix
        {
            get
            {
                return "va_";

            }
        }

        /// <summary>
        /// 存储过程前缀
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
