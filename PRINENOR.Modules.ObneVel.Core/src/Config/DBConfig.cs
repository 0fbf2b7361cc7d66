/*
 * Gives the module's connection string, taken from the framework-level DBConfig on every read, and
 * the name prefixes for database objects.
 */
namespace PRINENOR.Modules.ObneVel.Core.Config
{	
	/// <summary>
	/// 数据库配置
	/// </summary>
	public class DBConfig
	{
	    private static string _ConnectionString;
        public static string ConnectionString
        {
            get { return PRINENOR.FX.Core.Config.DBConfig.ConnectionString; }
        }

        /// <summary>
        /// 数据表前缀
        /// </summary>
        public static string Tb_Prefix
        {
            // All four prefixes are "va_", so SystemConfig's queries target the table
            // va_System_Params.
            get { return "va_"; }
        }
        /// <summary>
        /// 数据库视图前缀
        /// </summary>
        public static string View_Prefix
        {
            get { return "va_"; }
        }
        /// <summary>
        /// 数据库函数前缀
        /// </summary>
        public static string Function_Prefix
        {
            get { return "va_"; }
        }
        /// <summary>
        /// 数据库存储过程前缀
        /// </summary>
        public static string Sp_Prefix
        {
            get { return "va_"; }
        }
	}
}
