/*
 * Base class for the plugin's data-access objects, giving them a connection string and the name
 * prefixes from DBConfig.
 */
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Config;
using System.Data.SqlClient;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.DataAccess
{
    public class DAOBase
    {

        #region 子类可访问属性
        //语言版本 变量语言包
		public string _langVersion;
		public string LangVersion{
			set{_langVersion=value;}
			get{return _langVersion;}
		}

        /// <summary>
        /// 数据库表名前缀
        /// </summary>
        protected string Tb_Prefix
        {
            // Forwards on each read, so all four prefix properties here return "va_".
            get { return DBConfig.Tb_Prefix; }
        }

        /// <summary>
        /// 数据库视图名前缀
        /// </summary>
        protected string View_Prefix
        {
            get { return DBConfig.View_Prefix; }
        }

        /// <summary>
        /// 数据库函数名前缀
        /// </summary>
        protected string Function_Prefix
        {
            get { return DBConfig.Function_Prefix; }
        }

        /// <summary>
        /// 数据库存储过程名前缀
        /// </summary>
        protected string Sp_Prefix
        {
            get { return DBConfig.Sp_Prefix; }
        }
        #endregion

        /// <summary>
        /// Set once by a constructor. The parameterless one copies DBConfig.ConnectionString at
        /// creation, so the object keeps that value even if the core setting later changes. The
        /// other takes whatever string the caller passes, including null or empty.
        /// </summary>
        public string ConnectionString = string.Empty;
        #region 构造器
        /// <summary>
        /// 构造器
        /// </summary>
        public DAOBase()
        {
            this.ConnectionString = DBConfig.ConnectionString;
        }
        /// <summary>
        /// 构造器
        /// </summary>
        public DAOBase(string connectionString)
        {
            this.ConnectionString = connectionString;
        }
        #endregion
    }
}
