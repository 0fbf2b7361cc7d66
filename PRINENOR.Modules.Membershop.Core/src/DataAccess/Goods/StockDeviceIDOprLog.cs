/*
 * Reads and writes rows of the prefixed ChargeItem_Stock_DeviceID_OprLogs table, each linking a
 * StockID and a DeviceID string to an operator code, name, description, IP and date. Single-row
 * calls bind values through arrays from GetParameters or GetKeyParameter, and rows become
 * StockDeviceIDOprLogInfo either from a SqlDataReader through FillEntity or from a DataRow through
 * ConvertDataRowToEntity. List, count and top-N queries splice caller-written filter and order
 * text into the SQL, while the paged list passes them to the Pager201301 procedure. Insert runs on
 * the caller's SqlTransaction; every other call opens its own connection, and failures are
 * rethrown as a plain Exception with a method prefix.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
	/// 包装品序列号变动日志数据访问类。
	/// </summary>
    public class StockDeviceIDOprLog : DAOBase
    {
        /// <summary>
        /// Copied from DBConfig when the type is first initialised; every SQL string and the
        /// procedure name below are built from this copy, so they all share one table prefix.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private const string CODE_PATH = "DAL.StockDeviceI顄OprLog.";
        /// <summary>
        /// Instance field that Insert and Update overwrite with their parameter arrays; Delete, the
        /// Exists methods and GetEntity declare a local of the same name instead, which hides this
        /// field.
        /// </summary>
        private SqlParameter[] parms;

        #region 定义SQL语句常量
        //插入
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs(StockID,DeviceID,Operator_Code,Operator_Name,Opr_Desc,Opr_IP,Opr_Date)"
         + "VALUES(@StockID,@DeviceID,@Operator_Code,@Operator_Name,@Opr_Desc,@Opr_IP,@Opr_Date)";

        //删除
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs WHERE RID=@RID";

        //更新
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs SET RID=@RID,StockID=@StockID,DeviceID=@DeviceID,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Opr_Desc=@Opr_Desc,Opr_IP=@Opr_IP,Opr_Date=@Opr_Date WHERE RID=@RID";

        //为个实体类获取数据
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs WHERE RID=@RID";

        //根据ID判断实体是否存在
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs WHERE RID=@RID";

        //根据Name判断实体是否存在
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs WHERE Operator_Name=@Operator_Name";

        //获取列表
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs";

        //获取列表记录数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs";

        //获取前几条记录
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs";

        //存储过程
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 增加一个实体
        /// <summary>
        /// 添加实体。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <returns>布尔值。</returns>
        public bool Insert(StockDeviceIDOprLogInfo entity,SqlTransaction trans)
        {
            try
            {
                // GetParameters builds the same eight-parameter set Update uses; this INSERT lists
                // seven columns and leaves RID out.
                parms = GetParameters(entity);
                // Runs on trans's connection, so the row only persists if the caller commits; the
                // rows-affected count decides the result, so one inserted row gives true.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                // Only the message text is kept, prefixed with the class and method so the failing
                // call can be found; the original exception type becomes plain Exception.
                throw new Exception("DAL.StockDeviceIDOprLog.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region 删除一个实体
        /// <summary>
		///  删除实体。
		/// </summary>
		/// <param name="rID">编号。</param>
		/// <returns>布尔值。</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Opens its own connection from DBConfig.ConnectionString, so it is not part of
                // any transaction given to Insert; returns false when no row has that RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region 更新一个实体
        /// <summary>
        /// 更新实体。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <returns>布尔值。</returns>
        public bool Update(StockDeviceIDOprLogInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // The row is chosen by @RID, so entity.RID must hold an existing key; an RID
                // matching no row updates nothing and yields false. The SET list also writes RID
                // back with the same value.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 检测实体是否存在(若存在则返回true，否则为false)
        /// <summary>
        /// 检测实体是否存在。
        /// </summary>
        /// <param name="rID">编号。</param>
        /// <returns>布尔值。</returns>
        public bool ExistsByID(int rID)
        {
            bool returnValue = false;

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // SELECT * returns whole rows, but only whether a first row exists matters here.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                // Read is called once, so one match or many both give true.
                if (dr.Read())
                {
                    returnValue = true;
                }

                dr.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检测实体是否存在。
        /// </summary>
        /// <param name="operator_Name">操作员姓名。</param>
        /// <returns>布尔值</returns>
        public bool ExistsByName(string operator_Name)
        {
            bool returnValue = false;

            try
            {
                // Compares Operator_Name with SQL equality; any log row written under that name
                // makes the result true.
                SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, operator_Name) };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                if (dr.Read())
                {
                    returnValue = true;
                }

                dr.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.ExistsByName(...):" + ex.Message);
            }
        }

        #endregion

        #region 根据编号ID获取一个实体
        /// <summary>
        /// 获取一个实体。
        /// </summary>
        /// <param name="rID">编号ID。</param>
        /// <returns>实体对象。</returns>
        public StockDeviceIDOprLogInfo GetEntity(int rID)
        {
            // Created before the query so a missing RID returns this unfilled instance instead of
            // null; callers detect a miss from its fields, not from null.
            StockDeviceIDOprLogInfo entity = new StockDeviceIDOprLogInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (dr.Read())
                {
                    // Only the first row is mapped; RID is the lookup key.
                    FillEntity(entity, dr);
                }

                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 填充实体对象
        /// <summary>
        /// 填充实体对象。
        /// </summary>
        /// <param name="entity">实体。</param>
        /// <param name="dr">SqlDataReader。</param>
        private void FillEntity(StockDeviceIDOprLogInfo entity, SqlDataReader dr)
        {
            // Unlike ConvertDataRowToEntity there are no DBNull checks: a NULL in RID, StockID or
            // Opr_Date makes Convert throw InvalidCastException, which GetEntity wraps, while NULL
            // text columns become empty strings through DBNull.ToString.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.StockID = Convert.ToInt32(dr["StockID"]);
            entity.DeviceID = dr["DeviceID"].ToString();
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Opr_Desc = dr["Opr_Desc"].ToString();
            entity.Opr_IP = dr["Opr_IP"].ToString();
            entity.Opr_Date = Convert.ToDateTime(dr["Opr_Date"]);
        }
        #endregion

        #region  获取全部记录
        /// <summary>
        /// 获取全部记录
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件。(示例："ORGAN_NAME LIKE 'T%'")</param>
        /// <param name="orderBy">排序字段。(示例："ORGAN_NAME DESC")</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated the same as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The trimmed, upper-cased copy makes the check ignore case and leading spaces. It
            // exists because the filter is appended after WHERE 1=1 AND, so "and StockID=5" would
            // produce AND and. Any filter whose first letters are AND or WHERE is refused,
            // including one that starts with a column name beginning with those letters.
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
                // Example: sqlFilter "StockID=5" and orderBy "Opr_Date DESC" give SELECT * FROM
                // <prefix>ChargeItem_Stock_DeviceID_OprLogs WHERE 1=1 AND StockID=5 ORDER BY
                // Opr_Date DESC. Both strings go in verbatim, untrimmed, so they must already be
                // valid SQL.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // Appended after the WHERE part so ORDER BY always follows it in the statement.
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                // The statement yields one result set, so the first table holds all matches; no
                // match gives a table with columns but no rows.
                return ds.Tables[0];

            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.GetDataList(...):" + ex.Message);
            }

        }
        #endregion

        #region 获取分页记录(通用分页)
        /// <summary>
        /// 获取分页记录
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">查询过滤条件。(示例："ORGAN_NAME LIKE 'T%'")</param>
        /// <param name="orderBy">排序字段。(示例："ORGAN_NAME DESC")</param>
        /// <returns>DataTable</returns>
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

            //构造参数数组
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "ChargeItem_Stock_DeviceID_OprLogs"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // Passes the table name, the filter, key column RID, ordering, page index and page
                // size to the Pager201301 procedure. Unlike the text queries, no WHERE is added to
                // the filter here, and the connection comes from the inherited ConnectionString
                // rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                // Only the procedure's first result set is returned; the total count needed for
                // paging comes from GetDataListCnt called with the same filter.
                return ds.Tables[0];

            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取分页记录的总记录数(用于分页统计)
        /// <summary>
        /// 获取分页记录的总记录数
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件。(示例："ORGAN_NAME LIKE 'T%'")</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {

                // These checks sit inside try, so their messages reach the caller prefixed with
                // the GetDataListCnt path.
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
                    // Here the filter gets a bare WHERE rather than WHERE 1=1 AND: "StockID=5"
                    // gives SELECT COUNT(*) FROM <prefix>ChargeItem_Stock_DeviceID_OprLogs WHERE
                    // StockID=5, and an empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back as an int, so the direct unboxing cast fits; it counts every
                // matching row regardless of page size.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 获取前几条记录
        /// <summary>
        /// 获取前几条记录
        /// </summary>
        /// <param name="topNum">前N条记录</param>
        /// <param name="sqlFilter">查询过滤条件。(示例："ORGAN_NAME LIKE 'T%'")</param>
        /// <param name="orderBy">排序字段。(示例："ORGAN_NAME DESC")</param>
        /// <returns>DataTable</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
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

            // topNum is formatted into the TOP clause as text: 10 gives SELECT TOP 10 * FROM ...,
            // and 0 returns an empty table. Without orderBy, which rows form the top N is left to
            // SQL Server.
            string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Same splicing as GetDataList, with the filter and order text inserted verbatim
                // after TOP.
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                return ds.Tables[0];

            }
            catch (Exception ex)
            {
                throw new Exception("DAL.StockDeviceIDOprLog.GetTopXDataList(...):" + ex.Message);
            }

        }
        #endregion

        // 获取参数数组
        private SqlParameter[] GetParameters(StockDeviceIDOprLogInfo entity)
        {
            // Names match the @ placeholders in SQL_INSERT and SQL_UPDATE, and all text fields go
            // as VarChar; a new column needs a placeholder in both statements and an entry here.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@StockID", SqlDbType.Int, entity.StockID),
				SQLHelper.MakeInParam("@DeviceID", SqlDbType.VarChar, entity.DeviceID),
				SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
				SQLHelper.MakeInParam("@Opr_Desc", SqlDbType.VarChar, entity.Opr_Desc),
				SQLHelper.MakeInParam("@Opr_IP", SqlDbType.VarChar, entity.Opr_IP),
				SQLHelper.MakeInParam("@Opr_Date", SqlDbType.DateTime, entity.Opr_Date)
 			};
            return parms;
        }

        // 获取主键参数数组
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter used by Delete, ExistsByID and GetEntity, whose statements all
            // filter on RID=@RID.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
            return parms;
        }

        // 将数据记录转为实体。
        public StockDeviceIDOprLogInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is copied only when not DBNull, so a NULL leaves the property at its
            // value in a new StockDeviceIDOprLogInfo. Suits rows from GetDataList or
            // GetTopXDataList, which select every column; a row lacking one of these columns makes
            // the DataRow indexer throw ArgumentException.
            StockDeviceIDOprLogInfo entity = new StockDeviceIDOprLogInfo();

            if (row["RID"] != DBNull.Value)
            {
                entity.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["StockID"] != DBNull.Value)
            {
                entity.StockID = Convert.ToInt32(row["StockID"]);
            }
            if (row["DeviceID"] != DBNull.Value)
            {
                entity.DeviceID = row["DeviceID"].ToString();
            }
            if (row["Operator_Code"] != DBNull.Value)
            {
                entity.Operator_Code = row["Operator_Code"].ToString();
            }
            if (row["Operator_Name"] != DBNull.Value)
            {
                entity.Operator_Name = row["Operator_Name"].ToString();
            }
            if (row["Opr_Desc"] != DBNull.Value)
            {
                entity.Opr_Desc = row["Opr_Desc"].ToString();
            }
            if (row["Opr_IP"] != DBNull.Value)
            {
                entity.Opr_IP = row["Opr_IP"].ToString();
            }
            if (row["Opr_Date"] != DBNull.Value)
            {
                entity.Opr_Date = Convert.ToDateTime(row["Opr_Date"]);
            }
            return entity;
        }
    }
}
