/*
 * Reads and writes the item lines of gift stock-in bills in the prefixed Gift_In_Items table, and
 * lists them joined with their master rows from Gift_In_Master. Insert runs inside a
 * SqlTransaction the caller supplies, while Delete, Update, the existence checks and GetEntity
 * each open their own connection from DBConfig.ConnectionString. The list, count and total queries
 * all start from the same master-item join and append a caller filter that must not begin with
 * WHERE or AND. The paged list instead hands that join, in parentheses, to a stored procedure.
 * Every failure is rethrown as a plain Exception whose message begins with the class path.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// Each instance builds its own SQL text from the shared table prefix, and Insert and Update
    /// store their parameter array in the parms field.
    /// </summary>
    public class InBillItem : DAOBase
    {
        /// <summary>
        /// Prefix for rethrown error messages; a failing Insert reports
        /// "DAL.InBillItem.InBillItem.Insert(...):" followed by the inner exception's message.
        /// </summary>
        private const string CODE_PATH = "DAL.InBillItem.";
        #region  SQL
		
		private string SQL_INSERT    = $"INSERT INTO {Tb_Prefix}Gift_In_Items(MasterID,Item_Code,Item_Name,Input_Code,Unit,Price,Quantity,Amount)VALUES(@MasterID,@Item_Code,@Item_Name,@Input_Code,@Unit,@Price,@Quantity,@Amount)";
        private string SQL_DELETE    = $"DELETE FROM {Tb_Prefix}Gift_In_Items WHERE RID=@RID";
        private string SQL_UPDATE    = $"UPDATE {Tb_Prefix}Gift_In_Items SET MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount WHERE RID=@RID";
        private string SQL_GETENTITY          = $"SELECT * FROM {Tb_Prefix}Gift_In_Items WHERE RID=@RID";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether it yields a row.
        /// </summary>
        private string SQL_EXISTS_BY_ID   = $"SELECT * FROM {Tb_Prefix}Gift_In_Items WHERE RID=@RID";
        /// <summary>
        /// Exact match on Item_Name with no MasterID condition, so lines on any bill count; one row
        /// is enough for ExistsByName.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = $"SELECT * FROM {Tb_Prefix}Gift_In_Items WHERE Item_Name=@Item_Name";

        /// <summary>
        /// Master columns are listed one by one and m.RID is left out, so the result has a single
        /// RID column, the item's own key, which the paged query names as its key field.
        /// </summary>
        private string SQL_GETLIST  = $"SELECT m.Bill_No,m.Out_Bill_No,m.Invoice_No,m.Storage_Code,m.Storage_Name,m.In_Class_Code,m.In_Class_Name,m.Supplier_Code,m.Supplier_Name,m.Supplier_Type,m.Register_Code,m.Register_Name,m.Register_Date,m.Checker_Code,m.Checker_Name,m.Check_Date,m.Bill_Amount,m.Print_Count,m.Last_Print_Date,m.Status,m.Remark,m.Shop_Code,m.Shop_Name,i.* FROM {Tb_Prefix}Gift_In_Master m INNER JOIN {Tb_Prefix}Gift_In_Items i ON m.RID=i.MasterID";
        /// <summary>
        /// Counts the same join as SQL_GETLIST, so with no filter it gives one per item line whose
        /// MasterID matches a master row.
        /// </summary>
        private string SQL_GETLIST_CNT    = $"SELECT COUNT(*) FROM {Tb_Prefix}Gift_In_Master m INNER JOIN {Tb_Prefix}Gift_In_Items i ON m.RID=i.MasterID";
        /// <summary>
        /// GetTotalAmount fills {0} with the list query as a derived table.
        /// </summary>
        private string SQL_GET_TOTALAMOUNT= "SELECT SUM(Amount) AS TotalAmount,SUM(Quantity) AS TotalQuantity FROM {0}";
        /// <summary>
        /// Paging stored procedure, prefixed like the tables.
        /// </summary>
        private string PRO_GETLIST = $"{Tb_Prefix}Pager201301";
        #endregion

        /// <summary>
        /// Holds the parameter array last built by Insert or Update.
        /// </summary>
        private SqlParameter[] parms;
        
        /// <summary>
        /// Static, so it is set when the type initializes, before the instance field initializers
        /// above read it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        
        #region Insert
        /// <summary>
        /// 插入指定对象到数据库
        /// </summary>
        public bool Insert(BillItemInfo entity, SqlTransaction trans)
        {
            try
            {
                // Runs on the caller's transaction and its connection, so the row commits or rolls
                // back with the rest of that transaction.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // True only when the insert touched at least one row.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                // The cause is not kept as an inner exception; only its message text follows the
                // prefix.
                throw new Exception(CODE_PATH+"InBillItem.Insert(...):"+ex.Message);
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// 根据主键，删除一个对象
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] prams = GetKeyParameter(rID);
                // Uses its own connection rather than a transaction, so the delete takes effect on
                // its own; false means no row had that RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, prams);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InBillItem.Delete(...):"+ex.Message);
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// 更新指定的对象
        /// </summary>
        public bool Update(BillItemInfo entity)
        {
            try
            {
                // All columns, MasterID included, are overwritten from the entity, and the row is
                // chosen by entity.RID, so RID must hold an existing key or the result is false.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InBillItem.Update(...):"+ex.Message);
            }
        }
        #endregion
        
        #region ExistsByID
        /// <summary>
        /// 按ID判断是否重复
        /// <returns>true:有重复;false:无重复</returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] prams = GetKeyParameter(rID);
                // Any returned row means the RID exists; only the first is read before the reader
                // is closed.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, prams);
                if (dr.Read()) { exists = true; }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InBillItem.ExistsByID(...):"+ex.Message);
            }
        }
        #endregion

        #region ExistsByName
        /// <summary>
        /// 按名称判断是否重复
        /// <returns>true:有重复;false:无重复</returns>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] prams ={
                     SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, prams);
                if (dr.Read()) { exists = true; }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InBillItem.ExistsByName(...):"+ex.Message);
            }
        }
        #endregion

        #region GetEntity
        /// <summary>
        /// 根据指定ID，返回对象
        /// </summary>
        public BillItemInfo GetEntity(int rID)
        {
            // Created before the query, so an unknown RID returns an entity with default values
            // instead of null.
            BillItemInfo entity = new BillItemInfo();
            try
            {
                SqlParameter[] prams = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, prams);

                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on a DBNull column, while
                    // ToString on DBNull gives an empty string, so NULL text comes back as "" but
                    // a NULL number ends in the catch below.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
                    entity.Input_Code = dr["Input_Code"].ToString();
                    entity.Unit = dr["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(dr["Price"]);
                    entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    entity.Amount = Convert.ToDecimal(dr["Amount"]);

                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InBillItem.GetEntity(...):"+ex.Message);
            }
        }
        #endregion

        #region GetDataList
        /// <summary> 获取列表 </summary>
        /// <param name="sqlFilter">SQL过滤条件，不带“WHERE”</param>
        /// <param name="orderBy">字段排序(字段..)/(字段..,字段..)</param>
        /// <returns>返回查询列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The prefix test ignores case and surrounding spaces: " where Status=1" becomes
            // "WHERE STATUS=1" and is refused.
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
                // For sqlFilter "m.Status=1" the text ends in " WHERE 1=1 AND m.Status=1"; the
                // filter runs against the join itself, so names with the m. and i. aliases
                // resolve.
                strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended as given, for example "m.Register_Date DESC".
                strSql = strSql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, parms);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InBillItem.GetDataList(...):"+ex.Message);
            }
        }
        #endregion

        #region GetDataList (pager Sql 2012)
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页放回的记录条数</param>
        /// <param name="sqlFilter">SQL过滤条件，不带“WHERE”</param>
        /// <param name="orderBy">字段排序(字段..)/(字段..,字段..)</param>
        /// <returns>返回查询列表</returns>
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
            // The join is passed as text in parentheses under @TableName.
            string tbName = "(" + SQL_GETLIST + ")";

            // The filter is sent without a WHERE, and currPage and pageSize pass through
            // unchecked.
            SqlParameter[] prams ={
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar, tbName),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize)
                   };
            try
            {
                // Uses ConnectionString rather than DBConfig.ConnectionString, with PRO_GETLIST
                // run as a stored procedure.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, prams);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.GetDataList(...):" + ex.Message);
            }
        }
        #endregion
        
        #region GetDataListCnt
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件，不带“WHERE”</param>
        /// <returns>返回查询数量</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // The format checks throw inside the try, so their messages reach the caller with the
            // prefix added by the catch below.
            try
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // For "Status=1" the final text is SQL_GETLIST_CNT + " WHERE Status=1"; an
                    // empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, which the cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InBillItem.GetDataListCnt(...):"+ex.Message);
            }
        }
        #endregion

        #region GetParameters
        private SqlParameter[] GetParameters(BillItemInfo entity)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@MasterID", SqlDbType.Int,entity.MasterID),
                SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,entity.Item_Code),
                SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar,entity.Item_Name),
                SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar,entity.Input_Code),
                SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar,entity.Unit),
                SQLHelper.MakeInParam("@Price", SqlDbType.Decimal,entity.Price),
                SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal,entity.Quantity),
                SQLHelper.MakeInParam("@Amount", SqlDbType.Decimal,entity.Amount),
            };
        }
        
		private SqlParameter[] GetKeyParameter(int rID)
		{
			return new SqlParameter[] {
                SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
            };
		}
        #endregion

        #region GetTotalAmount
        /// <summary>
        /// 获取合计金额
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件，不带“WHERE”</param>
        public void GetTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            // Out values start at zero so they are defined even when no row or NULL sums come
            // back.
            totalAmount = 0.0m;
            totalQuantity = 0;
            try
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Fills {0} with "(" + SQL_GETLIST + ") as t" and stores the result back in the
                // field, so later calls on this instance reuse the filled text; the filter then
                // applies to t, so it names plain columns such as Status rather than m.Status.
                SQL_GET_TOTALAMOUNT = string.Format(SQL_GET_TOTALAMOUNT, "(" + SQL_GETLIST + ") as t");
                string strSql = SQL_GET_TOTALAMOUNT + " " + sqlFilter;
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, strSql);
                if (dr.Read())
                {
                    // SUM over no rows yields NULL, which arrives as DBNull and leaves the zero
                    // default.
                    if (dr["TotalAmount"] != null && dr["TotalAmount"] != DBNull.Value)
                    {
                        totalAmount = Convert.ToDecimal(dr["TotalAmount"]);
                    }
                    if (dr["TotalQuantity"] != null && dr["TotalQuantity"] != DBNull.Value)
                    {
                        // The quantity sum is decimal; Convert.ToInt32 rounds to the nearest
                        // integer with ties to even, so 7.5 becomes 8 and 6.5 becomes 6.
                        totalQuantity = Convert.ToInt32(dr["TotalQuantity"]);
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"InBillItem.GetTotalAmount(...):"+ex.Message);
            }
        }
        #endregion

    }
}
