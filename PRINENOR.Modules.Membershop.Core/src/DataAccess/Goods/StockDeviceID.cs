/*
 * Maintains rows of the prefixed ChargeItem_Stock_DeviceIDs table, each tying a device identifier
 * string to a stock record through StockID, with a creation type, date and remark. Insert and both
 * deletes run inside the caller's SqlTransaction, while Update, the existence check and the reads
 * run on connection strings. The list, page and count queries read a projection that joins each
 * device row to its stock row to add Shop_Code and Item_Code, so caller filters and orderings may
 * name those columns; GetTopXDataList reads the bare table. FillEntity maps reader rows and
 * ConvertDataRowToEntity maps DataTable rows to StockDeviceIDInfo.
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
	/// 包装品序列号数据访问类。
	/// </summary>
    public class StockDeviceID : DAOBase
    {
        /// <summary>
        /// Read once at type initialisation; the instance SQL strings below are assembled from it
        /// when each StockDeviceID is constructed.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Start of wrapped error messages, giving for example "DAL.StockDeviceID.Insert(...):"
        /// followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.StockDeviceID.";
        /// <summary>
        /// Written by Insert and Update; the other methods use locals with the same name that hide
        /// it.
        /// </summary>
        private SqlParameter[] parms;

        #region 定义SQL语句常量
        //插入
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Stock_DeviceIDs(StockID,DeviceID,Create_Type,Create_Date,Remark)"
         + "VALUES(@StockID,@DeviceID,@Create_Type,@Create_Date,@Remark)";

        //删除
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceIDs WHERE RID=@RID";

        //删除
        private string SQL_DELETE_BY_DEVICEID = "DELETE FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceIDs WHERE StockID=@StockID AND DeviceID=@DeviceID";


        //更新
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Stock_DeviceIDs SET StockID=@StockID,DeviceID=@DeviceID,Create_Type=@Create_Type,Create_Date=@Create_Date,Remark=@Remark WHERE RID=@RID";

        //为个实体类获取数据
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceIDs WHERE RID=@RID";

        //根据ID判断实体是否存在
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceIDs WHERE StockID=@StockID AND DeviceID=@DeviceID";

        //根据Name判断实体是否存在
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceIDs WHERE ";

        //获取列表
        private string SQL_GETLIST = @"SELECT * FROM (SELECT sd.RID,sd.StockID,sd.DeviceID,sd.Create_Date,sd.Create_Type,sd.Remark,s.Shop_Code,s.Item_Code FROM va_ChargeItem_Stock_DeviceIDs sd LEFT JOIN va_ChargeItem_Stock s on sd.StockID=s.RID) AS T";

        //获取列表记录数
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        //获取前几条记录
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Stock_DeviceIDs";

        //存储过程
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 新增实体
        /// <summary>
        /// 在事务中新增实体。
        /// </summary>
        public bool Insert(StockDeviceIDInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs in the caller's transaction; RID is not in the insert's column list, so the
                // @RID parameter from GetParameters goes unused here.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                // Only the original message survives; no inner exception is attached.
                throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region 删除实体
        /// <summary>
		///  删除实体。
		/// </summary>
		/// <param name="rID">编号。</param>
		/// <returns>布尔值。</returns>
        public bool Delete(int rID, SqlTransaction trans)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Also bound to the caller's transaction, so the removal persists only on commit;
                // false means no row had that RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  删除实体。
        /// </summary>
        /// <param name="stockID">库存编号。</param>
        /// <param name="deviceID">序列号。</param>
        /// <returns>布尔值。</returns>
        public bool DeleteByDeviceID(int stockID, string deviceID, SqlTransaction trans)
        {
            try
            {
                SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@StockID", SqlDbType.Int, stockID),
                                                            SQLHelper.MakeInParam("@DeviceID", SqlDbType.VarChar, deviceID) };
                // Removes every row with this StockID and DeviceID pair, so duplicates of a pair
                // all go at once; true means at least one row was removed.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_DELETE_BY_DEVICEID, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "DelDeleteByDeviceIDete(...):" + ex.Message);
            }
        }
        #endregion

        #region 更新实体
        /// <summary>
        /// 更新实体。
        /// </summary>
        /// <param name="entity">实体对象。</param>
        /// <returns>布尔值。</returns>
        public bool Update(StockDeviceIDInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs on DBConfig.ConnectionString outside any transaction and overwrites every
                // column of the row whose RID equals entity.RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }
        #endregion

        #region 检测实体是否存在(若存在则返回true，否则为false)
        /// <summary>
        /// 检测实体是否存在。
        /// </summary>
        /// <param name="stockID">库存编号。</param>
        /// <param name="deviceID">序列号。</param>
        /// <returns>布尔值。</returns>
        public bool ExistsByID(int stockID, string deviceID)
        {
            bool returnValue = false;

            try
            {
                SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@StockID", SqlDbType.Int, stockID),
                                                            SQLHelper.MakeInParam("@DeviceID", SqlDbType.VarChar, deviceID) };
                // The lookup is by the StockID and DeviceID pair, not by RID; whether a first row
                // is read decides the result.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                if (dr.Read())
                {
                    returnValue = true;
                }

                // The result is settled before the reader is closed.
                dr.Close();
                return returnValue;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }
        #endregion

        #region 根据编号ID获取一个实体
        /// <summary>
        /// 获取一个实体。
        /// </summary>
        /// <param name="rID">编号ID。</param>
        /// <returns>实体对象。</returns>
        public StockDeviceIDInfo GetEntity(int rID)
        {
            // An RID with no row returns this blank instance with unset defaults rather than null.
            StockDeviceIDInfo entity = new StockDeviceIDInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (dr.Read())
                {
                    // FillEntity throws on a NULL RID, StockID or Create_Date because Convert
                    // rejects DBNull, which comes back as the wrapped GetEntity exception; a NULL
                    // DeviceID, Create_Type or Remark becomes an empty string.
                    FillEntity(entity, dr);
                }

                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        #region 填充实体对象
        /// <summary>
        /// 填充实体对象。
        /// </summary>
        /// <param name="entity">实体。</param>
        /// <param name="dr">SqlDataReader。</param>
        private void FillEntity(StockDeviceIDInfo entity, SqlDataReader dr)
        {
            // Reads columns by name from the reader's current row, so the caller must already have
            // called Read and got true.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.StockID = Convert.ToInt32(dr["StockID"]);
            entity.DeviceID = dr["DeviceID"].ToString();
            entity.Create_Type = dr["Create_Type"].ToString();
            entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
            entity.Remark = dr["Remark"].ToString();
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
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Trimmed upper-case copy used only for the first-word test: " and StockID=3" is
            // refused, while "StockID=3" passes and is appended as given.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter applies to the joined projection aliased T, so it may name RID, StockID,
            // DeviceID, Create_Date, Create_Type, Remark, Shop_Code and Item_Code. For example,
            // filter "Shop_Code='01'" with order "Create_Date DESC" appends " WHERE 1=1 AND
            // Shop_Code='01' ORDER BY Create_Date DESC".
            string strSql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                strSql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                strSql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
                // Only the first result table is returned.
                return ds.Tables[0];

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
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

            // The whole projection query wrapped in parentheses is passed as @TableName, so the
            // stored procedure receives a derived table instead of a plain table name, with RID as
            // the key field.
            string strTable = "(" + SQL_GETLIST + ")";

            //构造参数数组
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,strTable),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)};
            try
            {
                // Uses the ConnectionString member rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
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

                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                // These checks sit inside the try, so a refused filter reaches the caller
                // rewrapped with the "DAL.StockDeviceID.GetDataListCnt(...):" prefix.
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
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Counts over the same projection as the lists, so filter "StockID=3" yields
                // "SELECT COUNT(*) FROM (" + projection + ") as t WHERE StockID=3". An empty
                // filter leaves only a trailing space and every joined row is counted.
                string strSql = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t") + " " + sqlFilter;

                // COUNT(*) returns a boxed int, so the cast unboxes it directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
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

            // topNum is formatted into TOP {0}: 0 returns no rows, and a negative value makes the
            // server reject the statement, surfacing as the wrapped exception. This query reads
            // the bare table, so filters here cannot use Shop_Code or Item_Code.
            string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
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
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }

        }
        #endregion

        // 获取参数数组
        private SqlParameter[] GetParameters(StockDeviceIDInfo entity)
        {
            // Builds all six parameters including @RID; UPDATE uses @RID in its WHERE clause and
            // INSERT ignores it.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@StockID", SqlDbType.Int, entity.StockID),
				SQLHelper.MakeInParam("@DeviceID", SqlDbType.VarChar, entity.DeviceID),
				SQLHelper.MakeInParam("@Create_Type", SqlDbType.VarChar, entity.Create_Type),
				SQLHelper.MakeInParam("@Create_Date", SqlDbType.DateTime, entity.Create_Date),
				SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark)
 			};
            return parms;
        }

        // 获取主键参数数组
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Shared by Delete and GetEntity, both of which filter on RID=@RID.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)};
            return parms;
        }

        // 将数据记录转为实体。
        public StockDeviceIDInfo ConvertDataRowToEntity(DataRow row)
        {
            // Unlike FillEntity, each column is checked against DBNull first, so a NULL leaves the
            // entity's default instead of throwing. A column absent from the row's table still
            // makes the indexer throw; the tables from GetDataList and GetTopXDataList both carry
            // these six columns.
            StockDeviceIDInfo entity = new StockDeviceIDInfo();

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
            if (row["Create_Type"] != DBNull.Value)
            {
                entity.Create_Type = row["Create_Type"].ToString();
            }
            if (row["Create_Date"] != DBNull.Value)
            {
                entity.Create_Date = Convert.ToDateTime(row["Create_Date"]);
            }
            if (row["Remark"] != DBNull.Value)
            {
                entity.Remark = row["Remark"].ToString();
            }
            return entity;
        }
    }
}
