/*
 * Base class for data-access objects. It carries a connection string, a language-version setting
 * and protected shortcuts to the DBConfig name prefixes for subclasses.
 */
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Core.Config;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// DAO基础类
    /// </summary>
    public class DAOBase
    {
        /// <summary>
        /// The backing field is public, so callers can skip the LangVersion property; both read and
        /// write the same value.
        /// </summary>
        public string _langVersion;
        public string LangVersion
            {
            get
                {
                return _langVersion;
                }
            set
                {
                _langVersion = value;
                }
        }
        /// <summary>
        /// The prefix properties read DBConfig on every access instead of storing values.
        /// </summary>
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

        public string ConnectionString = string.Empty;
        /// <summary>
        /// Copies DBConfig.ConnectionString once at construction, so later config changes don't
        /// reach this instance.
        /// </summary>
        public DAOBase()
            {
            this.ConnectionString = DBConfig.ConnectionString;
            }
        public DAOBase(string connectionString)
            {
            this.ConnectionString = connectionString;
            }
    }
}
