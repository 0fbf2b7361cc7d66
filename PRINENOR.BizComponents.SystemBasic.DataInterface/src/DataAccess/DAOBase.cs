/*
 * Holds a database connection string and exposes configured name prefixes for tables, views,
 * functions and stored procedures, taking the connection string from DBConfig unless a caller
 * supplies one.
 */
namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// DAO基类
    /// </summary>
    public class DAOBase
    {
        public string _langVersion;
        public string LangVersion
        {
            get { return _langVersion; }
            set { _langVersion = value; }
        }
        
        /// <summary>
        /// Each prefix is read from DBConfig on every access rather than stored in the instance.
        /// </summary>
        protected string Tb_Prefix { get { return FX.Core.Config.DBConfig.Tb_Prefix; } }
        protected string View_Prefix { get { return FX.Core.Config.DBConfig.View_Prefix; } }
        protected string Function_Prefix { get { return FX.Core.Config.DBConfig.Function_Prefix; } }
        protected string Sp_Prefix { get { return FX.Core.Config.DBConfig.Sp_Prefix; } }

        public string ConnectionString = string.Empty;

        public DAOBase()
        {
            ConnectionString = FX.Core.Config.DBConfig.ConnectionString;
        }

        /// <summary>
        /// 有参构造函数(从上层调过来)
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        public DAOBase(string connectionString)
        {
            // There is no fallback to DBConfig here, so a null or empty argument is stored as
            // given.
            ConnectionString = connectionString;
        }
    }
}
