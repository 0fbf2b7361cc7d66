/*
 * Reads SMS interface rows from the prefixed SMS_Interfaces table, keyed by a string Interface_ID,
 * and returns them as SMSInterfaceInfo entities or DataTables. The SQL strings are instance fields
 * built from the static Tb_Prefix when the object is created, and each public method sends one
 * statement through SQLHelper. The list and count methods take sqlFilter as a bare condition and
 * add WHERE themselves, so a filter starting with WHERE or AND is refused. Failures are rethrown
 * as plain Exceptions whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    ///数据库访问类:SMSInterface
    /// </summary>
    public class SMSInterface:DAOBase
    {
        #region 常数变量定义
        /// <summary>
        /// 数据表前缀
        /// </summary>
        static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// 数据存取代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.SMSInterface.";

        #region 定义SQL语句常数

        /// <summary>
        /// Interface_ID is matched against a parameter, which GetKeyParameter builds as VarChar for
        /// the string key.
        /// </summary>
        string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "SMS_Interfaces WHERE Interface_ID=@Interface_ID";
        string SQL_GETLIST       = "SELECT * FROM " + Tb_Prefix + "SMS_Interfaces";
        string SQL_GETLIST_CNT   = "SELECT COUNT(*) FROM "+ Tb_Prefix + "SMS_Interfaces";
        /// <summary>
        /// Paging procedure name, prefixed like the table names; the paged GetDataList passes it
        /// the table, filter, key field, order, page index and page size.
        /// </summary>
        string PRO_GETLIST = Tb_Prefix+"Pager201301";

        #endregion

        private SqlParameter[] parms;
        #endregion

        /// <summary>
        /// 根据提供的Id(interface_ID)返回一个实体对象
        /// </summary>
        /// <param name="interface_ID">数据记录Id</param>
        /// <returns>作为一个Entity的数据实体</returns>
        public Entities.Models.SMSInterfaceInfo GetEntity(string interface_ID)
        {
            // Built first, so an id with no row comes back as an entity with default values rather
            // than null.
            SMSInterfaceInfo entity = new SMSInterfaceInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(interface_ID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                // Only the first matching row is read. Every column goes through ToString, so a
                // NULL column becomes an empty string and no conversion can fail; a column missing
                // from the result still throws.
                if (dr.Read())
                {
                    entity.Interface_ID = dr["Interface_ID"].ToString();
                    entity.Interface_Name = dr["Interface_Name"].ToString();
                    entity.Interface_ConfigPage_URL = dr["Interface_ConfigPage_URL"].ToString();
                    entity.Interface_NotifyPage_URL = dr["Interface_NotifyPage_URL"].ToString();
                    entity.Interface_SendPage_URL = dr["Interface_SendPage_URL"].ToString();
                    entity.Interface_VerificationCodeSendPage_URL = dr["Interface_VerificationCodeSendPage_URL"].ToString();
                    entity.Interface_Status = dr["Interface_Status"].ToString();
                    entity.Interface_Desc = dr["Interface_Desc"].ToString();
                    entity.Interface_SendType = dr["Interface_SendType"].ToString();
                    entity.Signature = dr["Signature"].ToString();
                    entity.Signature_Position = dr["Signature_Position"].ToString();
                }

                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                // With CODE_PATH in front, the message reads
                // DAL.SMSInterface.SMSInterface.GetEntity(...): followed by the original message,
                // and the caught exception is not attached.
                throw new Exception(CODE_PATH + "SMSInterface.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个符合[sqlFilter]条件的列表数据集
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty. The checks look at the trimmed uppercase copy, so "
            // and x=1" is refused, and they throw before the try, so they reach the caller
            // unwrapped.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Filter "Interface_Status='1'" gives SELECT * FROM (prefix)SMS_Interfaces WHERE
                // 1=1 AND Interface_Status='1'. The 1=1 lets the filter follow a fixed AND.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            // Without orderBy, no ORDER BY is added and row order is left to the database.
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个符合[sqlFilter]条件的列表数据集
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter">查询条件</param>
        /// <param name="orderBy">排序表达式</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The paging procedure receives the table, the bare filter, Interface_ID as the key
            // field, the order expression and the page values. currPage and pageSize go through
            // unchecked.
            SqlParameter[] parms =
            	{ 
                    SQLHelper.MakeInParam("@TableName" , SqlDbType.VarChar , Tb_Prefix + "SMS_Interfaces" ) ,
                    SQLHelper.MakeInParam("@SqlFilter" , SqlDbType.VarChar , sqlFilter ) ,
                    SQLHelper.MakeInParam("@KeyFieldName" , SqlDbType.VarChar , "Interface_ID" ) ,
                    SQLHelper.MakeInParam("@OrderBy" , SqlDbType.VarChar , orderBy) ,
                    SQLHelper.MakeInParam("@PageIndex" , SqlDbType.Int ,currPage),
                    SQLHelper.MakeInParam("@PageSize" , SqlDbType.Int ,pageSize)
                };

            try
            {
                // Uses the unqualified ConnectionString, while GetEntity and the unpaged
                // GetDataList use DBConfig.ConnectionString.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个符合[sqlFilter]条件的总记录数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The checks sit inside the try, so a WHERE or AND filter comes back wrapped with
                // the GetDataListCnt tag.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // The count adds a bare WHERE, not WHERE 1=1 AND. "Interface_Status='1'" gives
                    // SELECT COUNT(*) FROM (prefix)SMS_Interfaces WHERE Interface_Status='1', and
                    // an empty filter leaves a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;

                // In SQL Server, COUNT(*) comes back as a boxed int, which the cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSInterface.GetDataListCnt(...):" + ex.Message);
            }
        }

        #region 私有和保护方法

        #region 关于一些重复SQL参数的快速构造方法

        private SqlParameter[] GetKeyParameter(string interface_ID)
        {
            SqlParameter[] parms =
            {	
                SQLHelper.MakeInParam("@Interface_ID" , SqlDbType.VarChar , interface_ID)
            };
            return parms;
        }
        #endregion

        #endregion
    }
}
