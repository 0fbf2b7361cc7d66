/*
 * Stores and reads records of failed SMS sends in the SMS_SendFailed_Logs table, whose name starts
 * with the configured table prefix, mapping each row to and from SMSSendFailedLogInfo. Its insert,
 * update, delete, existence checks and single-row lookup all bind values through parameter arrays
 * from GetParameters or GetKeyParameter, and each call opens its own connection. The list, paged
 * list and count methods first check that the caller's filter text does not begin with WHERE or
 * AND. The list and count queries then splice that filter into SQL text, while the paged query
 * passes it to a stored procedure. Every database failure is thrown again as a new Exception
 * carrying only the original message behind a fixed path prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.SMS
{
    /// <summary>
    /// @CreateDate:2013/01/28<br/>
    /// @Description:数据访问层类。[增、改、查、删]<br/>
    /// </summary>
    public class SMSSendFailedLog: DAOBase
    {
        //异常时的固定路径前缀
        private const string CODE_PATH = "DAL.SMSSendFailedLog.";

        /// <summary>
        /// Read from DBConfig once when the type initializes; the instance SQL strings below
        /// concatenate it when each object is built.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region 执行T-SQL文本

        //定义当前对象操作的数据表映射的SQL格式化字符串:插入
        private string SQL_INSERT = "INSERT INTO " + SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs(" +
                                        "Interface_ID," +
                                        "Interface_Name," +
                                        "MobileNos," +
                                        "SMS_Content," +
                                        "Send_Date," +
                                        "Failed_Reason" +
                                        ")" +
                                    "VALUES(" +
                                        "@Interface_ID," +
                                        "@Interface_Name," +
                                        "@MobileNos," +
                                        "@SMS_Content," +
                                        "@Send_Date," +
                                        "@Failed_Reason" +
                                        ")";

        //定义当前对象操作的数据表映射的SQL格式化字符串:删除
        private string SQL_DELETE = "DELETE FROM " + SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs" + " WHERE RID=@RID";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:更新
        private string SQL_UPDATE =   "UPDATE " + SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs SET " +        
                                                        "Interface_ID=@Interface_ID," +
                                                        "Interface_Name=@Interface_Name," +
                                                        "MobileNos=@MobileNos," +
                                                        "SMS_Content=@SMS_Content," +
                                                        "Send_Date=@Send_Date," +
                                                        "Failed_Reason=@Failed_Reason" +
                                                    " WHERE " +
                                                        "RID=@RID";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:查找一个实体
        private string SQL_GETENTITY =  "SELECT * FROM " + SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs WHERE RID=@RID";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:关键字是否已存在(主键[ID]是否已存在)
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs WHERE RID=@RID";

        //定义当前对象操作的数据表映射的SQL格式化字符串:关键字是否已存在([Name]是否已存在)
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs WHERE Interface_Name=@Interface_Name";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:查找数据列表
        private string SQL_GETLIST = "SELECT * FROM " + SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs";
        
        //定义当前对象操作的数据表映射的SQL格式化字符串:查找数据列表的总数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs";

        //定义当前对象操作的数据表映射的SQL格式化字符串:调用存储过程[数据分页]
        private string PRO_GETLIST = SMSSendFailedLog.Tb_Prefix + "Pager201301";

        #endregion

        #region 其他变量

        /// <summary>
        /// Written only by Insert and Update; Delete, ExistsByID, GetEntity and the paged list
        /// declare a local with the same name that hides this field.
        /// </summary>
        private SqlParameter[] parms;

        #endregion

        #region 执行数据访问操作的一系列重载方法

        /// <summary>
        /// 添加数据。
        /// </summary>
        /// <param name="entity">需要添加的数据。[实体类的一个实例]</param>
        /// <returns>成功：true/失败：false</returns>
        public bool Insert(SMSSendFailedLogInfo entity)
        {
            // Unlike SMSSend.Insert, this insert takes no transaction and does not read back the
            // identity, so the caller never learns the new RID.
            try
            {
                //创建要执行的参数
                parms = GetParameters(entity);
                //执行SQL语句
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                // The statement inserts a single row, so a successful insert reports 1 and gives
                // true.
                return iRet > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The new Exception keeps only ex.Message, so the original exception type and
                // stack trace do not reach the caller.
                throw new Exception(CODE_PATH + "SMSSendFailedLog.Insert(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据关键码删除数据。
        /// </summary>
        /// <param name="rID">关键码。</param>
        /// <returns>成功：true/失败：false</returns>
        public bool Delete(int rID)
        {
            try
            {
                //创建要执行的参数
                SqlParameter[] parms = GetKeyParameter(rID);
                //执行删除操作
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                // A RID with no matching row gives 0 and returns false; it does not throw.
                return iRet > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.Delete(...):" + ex.Message);
            }
        }
        

        /// <summary>
        /// 根据ID更新一个对象的所有属性。
        /// </summary>
        /// <param name="entity">需要更新的模型。</param>
        /// <returns>成功：true/失败：false</returns>
        public bool Update(SMSSendFailedLogInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // Every column except RID is overwritten from the entity. A property the caller
                // left unset replaces the stored value with whatever value SQLHelper sends for it.
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                // false means no row has entity.RID.
                return iRet > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 检查一个关键码是否已存在。
        /// </summary>
        /// <param name="rID">关键码。</param>
        /// <returns>已存在：true/不存在：false</returns>
        public bool ExistsByID(int rID)
        {
            bool bExists = false;
            try
            {
                //创建要执行的参数
                SqlParameter[] parms = GetKeyParameter(rID);

                // SQL_EXISTS_BY_ID selects whole rows, but only whether a first row exists matters
                // here.
                SqlDataReader rd = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                if (rd.Read())
                {
                    bExists = true;
                }

                // The reader is closed only when no exception occurs before this line.
                rd.Close();

                return bExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查一个接口名称是否已存在。
        /// </summary>
        /// <param name="interface_Name">接口名称。</param>
        /// <returns>已存在：true/不存在：false</returns>
        public bool ExistsByName(string interface_Name)
        {
            bool bExists = false;
            try
            {
                //创建要执行的参数
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Interface_Name",SqlDbType.VarChar,interface_Name)
                };

                // Matches Interface_Name exactly as the column comparison in the database defines
                // it, so any case or trailing-space handling is set by the database, not by this
                // code.
                SqlDataReader rd = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                if (rd.Read())
                {
                    bExists = true;
                }

                rd.Close();

                return bExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.ExistsByName(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据关键码查找一个实体对象。
        /// </summary>
        /// <param name="rID">主键码</param>
        /// <returns>一个实体类的实例</returns>
        public SMSSendFailedLogInfo GetEntity(int rID)
        {
            // This instance is returned even when no row matches, so a miss looks like an entity
            // left in its constructed state.
            SMSSendFailedLogInfo entity = new SMSSendFailedLogInfo() ;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader rd = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                // RID is the key, so at most one row is expected and only the first one is mapped.
                if (rd.Read())
                {
                    entity.RID = Convert.ToInt32(rd["RID"]);
                    entity.Interface_ID = rd["Interface_ID"].ToString();
                    entity.Interface_Name = rd["Interface_Name"].ToString();
                    // MobileNos is copied as a single string; this code never splits or checks it.
                    entity.MobileNos = rd["MobileNos"].ToString();
                    entity.SMS_Content = rd["SMS_Content"].ToString();
                    // A NULL Send_Date makes Convert.ToDateTime throw, and that exception is
                    // reported through the wrapped message below; NULL text columns become empty
                    // strings.
                    entity.Send_Date = Convert.ToDateTime(rd["Send_Date"]);
                    entity.Failed_Reason = rd["Failed_Reason"].ToString();
                }

                rd.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetEntity(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 查找列表。
        /// </summary>
        /// <param name="sqlFilter">查询条件。[不含WHERE]</param>
        /// <param name="orderBy">排序字段。[不含ORDER BY]</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            //过滤危险参数
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The checks use the trimmed, upper-cased copy, so "  where Send_Date>..." is rejected
            // as well. They run before the try, so these exceptions reach the caller without the
            // CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //执行的SQL语句
            string sSQLText = SQL_GETLIST;

            //过滤条件
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The 1=1 lets the filter always follow an AND. For example, "Interface_ID='01'"
                // gives "SELECT * FROM <prefix>SMS_SendFailed_Logs WHERE 1=1 AND
                // Interface_ID='01'".
                sSQLText += " WHERE 1=1 AND " + sqlFilter;
            }

            //排序条件
            if (!string.IsNullOrEmpty(orderBy))
            {
                // The caller's text is appended as it is, for example "Send_Date DESC"; a null or
                // empty value adds no ORDER BY.
                sSQLText += " ORDER BY " + orderBy;
            }
            try
            {
                // Runs the assembled text with no parameters, because every value it needs is
                // already written into the SQL.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sSQLText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取分页列表。
        /// </summary>
        /// <param name="currPage">页索引。</param>
        /// <param name="pageSize">页大小。</param>
        /// <param name="sqlFilter">参数。[不含WHERE]</param>
        /// <param name="orderBy">排序字段。[不含ORDER BY]</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            #region 过滤危险参数

            // A null filter becomes empty, so the upper-case call below cannot fail; an empty
            // filter is then passed on to the procedure as an empty string.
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

            #endregion

            #region 执行SQL存储过程

            // The procedure receives the prefixed table name, RID as the key field, the raw filter
            // and order clause, and the page index and page size exactly as given. What the
            // procedure does with an out-of-range page is decided inside it.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,SMSSendFailedLog.Tb_Prefix + "SMS_SendFailed_Logs"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };

            try
            {
                // ConnectionString here is the one inherited from DAOBase, while the non-paged
                // methods use DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetDataList(...):" + ex.Message);
            }

            #endregion
        }

        /// <summary>
        /// 查找列表行数。
        /// </summary>
        /// <param name="sqlFilter">查询条件。</param>
        /// <returns>Int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // The filter checks sit inside this try, so a filter starting with WHERE or AND fails
            // with a message that carries the CODE_PATH prefix.
            try
            {

                #region 处理查询参数

                // A null filter becomes empty, so the count below covers every row in the table.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                //过滤危险参数
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                //过滤条件
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Here the filter follows a plain WHERE with no 1=1. For example,
                    // "Failed_Reason<>''" gives "SELECT COUNT(*) FROM <prefix>SMS_SendFailed_Logs
                    // WHERE Failed_Reason<>''"; an empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                #endregion

                //执行的SQL语句
                string sSQLText = SQL_GETLIST_CNT + " " + sqlFilter;

                //执行计数
                return (int)(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sSQLText));
            }
            catch (Exception ex)
            {
                // This wraps SQL errors and the filter exceptions above alike, so both reach the
                // caller as a plain Exception.
                throw new Exception(CODE_PATH + "SMSSendFailedLog.GetDataListCnt(...):" + ex.Message);
            }
        }


        #endregion


        #region 组合对象字段成数组对象

        /// <summary>
        /// 将对象的字段值组合成所有参数，以便执行T-SQL文本。
        /// </summary>
        /// <param name="entity">一个模型类对象。</param>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetParameters(SMSSendFailedLogInfo entity)
        {
            // Shared by Insert and Update. @RID is needed only by the UPDATE's WHERE clause, and
            // the INSERT ignores it because RID is not in its column list.
            SqlParameter[] myParms = new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@Interface_ID",SqlDbType.VarChar,entity.Interface_ID),
                SQLHelper.MakeInParam("@Interface_Name",SqlDbType.VarChar,entity.Interface_Name),
                SQLHelper.MakeInParam("@MobileNos",SqlDbType.VarChar,entity.MobileNos),
                SQLHelper.MakeInParam("@SMS_Content",SqlDbType.VarChar,entity.SMS_Content),
                SQLHelper.MakeInParam("@Send_Date",SqlDbType.DateTime,entity.Send_Date),
                SQLHelper.MakeInParam("@Failed_Reason",SqlDbType.VarChar,entity.Failed_Reason)
                                          };
           

            // A new array is built on every call, so one call's parameter objects are never reused
            // by another.
            return myParms;
        }


        /// <summary>
        /// 根据关键码生成用于执行T-SQL文本的参数数组(用于根据关键码查找、删除)。
        /// </summary>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Used by Delete, ExistsByID and GetEntity, whose statements all take @RID as their
            // only parameter.
            SqlParameter[] myParms = new SqlParameter[] {
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
            return myParms;
        }
        #endregion
    }
}
