/*
 * Base for this module's data-access classes. It fixes a connection string at construction and
 * exposes DBConfig's object-name prefixes to subclasses.
 */
using System;
using PRINENOR.Modules.Payonline.Core.Config;

namespace PRINENOR.Modules.Payonline.Core.DataAccess {
    public class DAOBase {
        /// <summary>
        /// 存储语言版本
        /// </summary>
        public string _langVersion;
        /// <summary>
        /// 获取或设置语言版本，默认为：sc（简体中文）
        /// </summary>
        public string LangVersion {
            // Nothing in this class assigns a default, so LangVersion stays null until it is set.
            get {
                return _langVersion;
            }
            set {
                _langVersion = value;
            }
        }
        /// <summary>
        /// 获取数据库表名前缀
        /// </summary>
        protected string Tb_Prefix {
            get {
                // Each prefix reads through to DBConfig on every access instead of being stored on
                // the instance.
                return DBConfig.Tb_Prefix;
            }
        }
        /// <summary>
        /// 获取数据库视图名前缀
        /// </summary>
        protected string View_Prefix {
            get {
                return DBConfig.View_Prefix;
            }
        }

        /// <summary>
        /// 获取数据库方法名前缀
        /// </summary>
        protected string Function_Prefix {
            get {
                return DBConfig.Function_Prefix;
            }
        }

        /// <summary>
        /// 获取数据库存存储方法名前缀
        /// </summary>
        protected string Sp_Prefix {
            get {
                return DBConfig.Sp_Prefix;
            }
        }
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string ConnectionString = String.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        public DAOBase() {
            // Copies DBConfig's value once, so later changes to the framework setting do not reach
            // an existing instance.
            ConnectionString = DBConfig.ConnectionString;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        public DAOBase(string connectionString) {
            // Lets a caller point a data-access object at another database; the value is stored
            // exactly as given, including null or empty.
            this.ConnectionString = connectionString;
        }
    }
}
