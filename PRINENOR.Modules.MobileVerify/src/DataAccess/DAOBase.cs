/*
 * Base for the module's data-access classes, giving each instance its own connection string and
 * passing the DBConfig prefixes through to subclasses.
 */
using PRINENOR.Modules.MobileVerify.Config;

namespace PRINENOR.Modules.MobileVerify.DataAccess
{
    public class DAOBase
    {
        public string ConnectionString = string.Empty;
        public string _langVersion;
        public string LangVersion { get { return _langVersion; } set { _langVersion = value; } }

        public DAOBase()
        {
            // Captured once here, so a later change to the framework setting does not reach
            // instances that were already built.
            ConnectionString = DBConfig.ConnectionString;
        }

        /// <summary>
        /// Lets a caller point one instance at another database; the value is stored exactly as
        /// given.
        /// </summary>
        public DAOBase(string connectionString)
        {
            ConnectionString = connectionString;
        }

        protected string Tb_Prefix
        {
            get
            {
                return DBConfig.Tb_Prefix;
            }
        }

        protected string View_Prefix
        {
            get
            {
                return DBConfig.View_Prefix;
            }
        }

        protected string Function_Prefix
        {
            get
            {
                return DBConfig.Function_Prefix;
            }
        }

        protected string Sp_Prefix
        {
            get
            {
                return DBConfig.Sp_Prefix;
            }
        }
    }
}
