/*
 * Shared base for data-access classes: the four name prefixes are read from DBConfig on each get,
 * while the connection string is copied once at construction and may later be overwritten through
 * its public field.
 */
using PRINENOR.FX.Core.Config;

namespace PRINENOR.FX.Log.Model
{
    public class DAOBase
    {
        /// <summary>
        /// 数据表名称前缀
        /// </summary>
        protected string Tb_Prefix
        {
            get { return DBConfig.Tb_Prefix; }
        }

        /// <summary>
        /// 数据视图名称前缀
        /// </summary>
        protected string View_Prefix
        {
            get { return DBConfig.View_Prefix; }
        }

        /// <summary>
        /// 数据方法名称前缀
        /// </summary>
        protected string Function_Prefix
        {
            get { return DBConfig.Function_Prefix; }
        }

        /// <summary>
        /// 数据过程名称前缀
        /// </summary>
        protected string Sp_Prefix
        {
            get { return DBConfig.Sp_Prefix; }
        }

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string ConnectionString = string.Empty;

        /// <summary>
        /// Later changes to DBConfig.ConnectionString do not reach an instance that is already
        /// built.
        /// </summary>
        public DAOBase()
        {
            ConnectionString = DBConfig.ConnectionString;
        }

        /// <summary>
        /// Stores the argument unchecked, so a null or empty string passes through.
        /// </summary>
        public DAOBase(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Public field backing LangVersion, so it can be written directly; neither constructor
        /// sets it, so it starts null.
        /// </summary>
        public string _langVersion;

        public string LangVersion
        {
            get { return _langVersion; }
            set { _langVersion = value; }
        }
    }
}
