/*
 * Supplies the module's database settings. The connection string is read on each access from the
 * framework-level DBConfig. The table, view, function and stored-procedure prefixes are fixed
 * literals that share one value.
 */
namespace PRINENOR.Modules.Membershop.Core.Config
{
    public class DBConfig
    {
        private static string _ConnectionString;

        public static string ConnectionString
        {
            get
            {
                // Reads through to the framework setting on every get, so this module always uses
                // whatever connection string the framework holds at that moment.
                return PRINENOR.FX.Core.Config.DBConfig.ConnectionString;
            }
        }

        /// <summary>
        /// 返回当数据表前缀
        /// </summary>
        public static string Tb_Prefix
        {
            get
            {
                // Each prefix getter returns its own literal, so changing one prefix leaves the
                // other three as they are.
                return "va_";
            }
        }

        /// <summary>
        /// 返回当前视图前缀
        /// </summary>
        public static string View_Prefix
        {
            get
            {
                return "va_";
            }
        }

        /// <summary>
        /// 返回当前函数前缀
        /// </summary>
        public static string Function_Prefix
        {
            get
            {
                return "va_";
            }
        }

        /// <summary>
        /// 返回当前存储过程前缀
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
