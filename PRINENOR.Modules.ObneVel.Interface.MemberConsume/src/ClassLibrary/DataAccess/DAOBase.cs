/*
 * Base class for data-access objects. It holds the connection string they use, a settable language
 * version, and the object-name prefixes forwarded from DBConfig.
 */
using System.Data.SqlClient;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.DataAccess
{
    public class DAOBase
    {
        #region LangVersion
        /// <summary>
        /// Public field that stores the same value the LangVersion property reads and writes, so
        /// setting either one changes both.
        /// </summary>
        public string _langVersion;//语言版本
        public string LangVersion
        {
            set
            {
                _langVersion = value;
            }
            get
            {
                return _langVersion;
            }
        }
        #endregion
        /// <summary>
        /// The four prefix properties read DBConfig on every access, and this class stores none of
        /// them.
        /// </summary>
        protected string Tb_Prefix
        {
            get
            {
                return Config.DBConfig.Tb_Prefix;
            }
        }
        protected string View_Prefix
        {
            get
            {
                return Config.DBConfig.View_Prefix;
            }
        }
        protected string Function_Prefix
        {
            get
            {
                return Config.DBConfig.Function_Prefix;
            }
        }
        protected string Sp_Prefix
        {
            get
            {
                return Config.DBConfig.Sp_Prefix;
            }
        }

        /// <summary>
        /// Starts empty, but both constructors overwrite it; it stays public and can be changed
        /// after construction.
        /// </summary>
        public string ConnectionString = string.Empty;
        public DAOBase()
        {
            // The default constructor uses the cached config value, so it throws if the config
            // entry is missing.
            ConnectionString = Config.DBConfig.ConnectionString;
        }
        public DAOBase(string connectionString)
        {
            // Takes the caller's string as given, which lets one object use a database other than
            // the configured one.
            ConnectionString = connectionString;
        }

    }
}
