/*
 * Reads and writes per-shop stock rows in the ChargeItem_Stock table, each identified by its
 * identity column RID and also located by shop code plus item code. Insert, Update and one
 * GetEntity overload run on a caller's SqlTransaction, so they share its connection and the caller
 * commits or rolls back. The other methods open their own connection from a connection string.
 * List and count methods query a derived table joining stock rows to ChargeItems by Item_Code and
 * splice caller-supplied filter and order text onto it. Other methods total stock value from
 * details and spec prices, store a refreshed amount, record a shop's finished stock
 * initialisation, and lock or release an item in a shop.
 */
using System;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.DataAccess;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Utils;
using System.Data;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
	/// <summary>
	/// 库存数据库操作类
	/// </summary>
	public class Stock:DAOBase
	{
        #region 变量声明

        /// <summary>
        /// 类代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.Stock.";
        /// <summary>
        /// Shared instance field overwritten by Insert, Update, UpdateStockAmount, FinishStockInit,
        /// LockStock and ReleaseStock.
        /// </summary>
        private SqlParameter[] parms;
        #region SQL变量声明

        /// <summary>
        /// The insert and SELECT SCOPE_IDENTITY() run as one batch, so the scalar returned is the
        /// RID generated by this insert in the same scope; RID itself is not in the column list.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Stock("
                                         + "Shop_Code,"
                                         + "Item_Code,"
                                         + "Item_Name,"
                                         + "Stock_Count,"
                                         + "Stock_Amount,"
                                         + "Stock_Status,"
                                         + "Lock_Desc,"
                                         + "Stock_Amount_Refresh_Date,"
                                         + "Stock_Amount_Refresh_Operator_Code,"
                                         + "Stock_Amount_Refresh_Operator_Name)"
                                         + "VALUES(" 
                                         + "@Shop_Code," 
                                         + "@Item_Code,"
                                         + "@Item_Name,"
                                         + "@Stock_Count,"
                                         + "@Stock_Amount,"
                                         + "@Stock_Status,"
                                         + "@Lock_Desc,"
                                         + "@Stock_Amount_Refresh_Date,"
                                         + "@Stock_Amount_Refresh_Operator_Code,"
                                         + "@Stock_Amount_Refresh_Operator_Name);"
                                         + "SELECT SCOPE_IDENTITY() AS ID";
		private string SQL_DELETE=@"DELETE FROM "+Tb_Prefix+"ChargeItem_Stock WHERE RID=@RID";
        /// <summary>
        /// Update writes only these five columns; Stock_Status, Lock_Desc and the refresh fields
        /// change only through LockStock, ReleaseStock and UpdateStockAmount.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Stock SET "
                                    + "Shop_Code=@Shop_Code,"
                                    + "Item_Code=@Item_Code,"
                                    + "Item_Name=@Item_Name,"
                                    + "Stock_Count=@Stock_Count,"
                                    + "Stock_Amount=@Stock_Amount "
                                    + "WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM "+Tb_Prefix+"ChargeItem_Stock WHERE RID=@RID";
        /// <summary>
        /// Locates a stock row by the shop and item pair rather than by RID.
        /// </summary>
        private string SQL_GETENTITY_BY_ITEMCODE = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code";
        private string SQL_EXISTS_BY_ID=@"SELECT * FROM "+Tb_Prefix+"ChargeItem_Stock WHERE RID=@RID";
        /// <summary>
        /// Matches Item_Name across every shop, not within one shop.
        /// </summary>
        private string SQL_EXISTS_BY_NAME=@"SELECT * FROM "+Tb_Prefix+"ChargeItem_Stock WHERE Item_Name=@Item_Name";
        /// <summary>
        /// The stock RID and Shop_Code are renamed Stock_ID and Stock_Shop_Code beside i.*, and
        /// wrapping the join as T lets the appended WHERE and ORDER BY refer to those aliases.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM (SELECT "
                                                    + "s.RID as Stock_ID,"
                                            + "s.Stock_Count,"
                                            + "s.Stock_Amount,"
                                            + "s.Shop_Code as Stock_Shop_Code,"
                                            + "s.Stock_Status,"
                                            + "s.Lock_Desc,"
                                            + "s.Stock_Amount_Refresh_Date,"
                                            + "s.Stock_Amount_Refresh_Operator_Code,"
                                            + "s.Stock_Amount_Refresh_Operator_Name,"
                                            + "i.* "
                                            + "FROM " + Tb_Prefix + "ChargeItem_Stock s "
                                            + "INNER JOIN " + Tb_Prefix + "ChargeItems i "
                                            + "on s.Item_Code=i.Item_Code) AS T";
        /// <summary>
        /// Same join as SQL_GETLIST but without Stock_Status and Lock_Desc; {0} is filled with the
        /// row cap.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM(SELECT "
                                                                + "s.RID as Stock_ID,"
                                                                + "s.Stock_Count,"
                                                                + "s.Stock_Amount,"
                                                                + "s.Shop_Code as Stock_Shop_Code,"
                                                                + "s.Stock_Amount_Refresh_Date,"
                                                                + "s.Stock_Amount_Refresh_Operator_Code,"
                                                                + "s.Stock_Amount_Refresh_Operator_Name,"
                                                                + "i.* "
                                                                + "FROM " + Tb_Prefix + "ChargeItem_Stock s "
                                                                + "INNER JOIN " + Tb_Prefix + "ChargeItems i " 
                                                                + "on s.Item_Code=i.Item_Code) AS T"; 
        /// <summary>
        /// {0} is filled by GetDataListCnt with the join query as a derived table.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM {0}";
        private string PRO_GETLIST=Tb_Prefix+"Pager201301";

        /// <summary>
        /// Multiplies each detail row's Stock_Count by the Spec_Price of the spec whose Spec_Code
        /// matches and sums the products; a filter must refer to the aliases stockDetail and
        /// itemSpecs.
        /// </summary>
        private string SQL_GET_THELATESTTOTALAMOUNT = "SELECT SUM(stockDetail.Stock_Count*itemSpecs.Spec_Price) AS TotalAmount "
                                                        + "FROM " + Tb_Prefix + "ChargeItem_StockDetails stockDetail "
                                                        + "INNER JOIN " + Tb_Prefix + "ChargeItem_Specs itemSpecs "
                                                        + "ON stockDetail.Item_SpecCode=itemSpecs.Spec_Code";

        private string SQL_UPDATE_STOCKAMOUNT = "UPDATE " + Tb_Prefix + "ChargeItem_Stock SET "
                                    + "Stock_Amount=@Stock_Amount,"
                                    + "Stock_Amount_Refresh_Date=@Stock_Amount_Refresh_Date,"
                                    + "Stock_Amount_Refresh_Operator_Code=@Stock_Amount_Refresh_Operator_Code,"
                                    + "Stock_Amount_Refresh_Operator_Name=@Stock_Amount_Refresh_Operator_Name "
                                    + "WHERE RID=@RID";
        private string SQL_CHECK_STOCKINITSTATUS = "SELECT * FROM " + Tb_Prefix + "ChargeItem_StockInited_Shops WHERE Shop_Code=@Shop_Code";
        private string SQL_FINISH_STOCKINIT = "INSERT INTO " + Tb_Prefix + "ChargeItem_StockInited_Shops(Shop_Code)VALUES(@Shop_Code)";
        /// <summary>
        /// LockStock writes status '2' with a description; ReleaseStock writes '1' and clears the
        /// description, both for one shop and item pair.
        /// </summary>
        private string SQL_LOCKSTOCK = "UPDATE " + Tb_Prefix + "ChargeItem_Stock SET Stock_Status='2',Lock_Desc=@Lock_Desc WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code";
        private string SQL_RELEASESTOCK = "UPDATE " + Tb_Prefix + "ChargeItem_Stock SET Stock_Status='1',Lock_Desc='' WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code";
        #endregion
        #endregion
        /// <summary>
        /// Although declared after the SQL strings, this static is set at type initialisation,
        /// before any instance field initializer above reads it.
        /// </summary>
        private static String Tb_Prefix = DBConfig.Tb_Prefix;
        #region 插入操作
        /// <summary>
		/// 插入对象
		/// </summary>
        public bool Insert(StockInfo entity,SqlTransaction trans,out int stockID)
        {
            bool isInserted = false;
            // Stays 0 unless the identity value comes back positive.
            stockID = 0;
            try
            {
                this.parms = this.GetParameters(entity);
                // Runs on the transaction's connection, so the new row stays uncommitted until the
                // caller commits.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, this.SQL_INSERT,this.parms);
                // SCOPE_IDENTITY returns a numeric value; for example, a returned 57 passes the
                // check and is parsed into stockID as 57.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    stockID = int.Parse(insertedID.ToString());
                }
                // True whenever ExecuteScalar did not throw, even if stockID stayed 0.
                isInserted = true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Insert(...):" + ex.Message);
            }
            return isInserted;
        }
        #endregion

        #region 删除操作
        /// <summary>
        /// 删除数据
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] sqlparams = GetKeyParameter(rID);
                // Opens its own connection; returns false when no row has this RID.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE,sqlparams);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Delete(...):" + ex.Message);
            }
        } 
        #endregion

        #region 更新操作
        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(StockInfo entity,SqlTransaction trans)
        {
            try
            {
                this.parms = GetParameters(entity);
                // All eleven parameters are sent, but SQL_UPDATE only references @RID and the five
                // columns it sets.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE,this.parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Update(...):" + ex.Message);
            }
		}
        #endregion

        #region 是否存在操作
        /// <summary>
        /// 获取是否已经存在此Entity
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] sqlparams = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID,sqlparams);
                // True once any row with this RID is read.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.ExistsByID(...):" + ex.Message);
            }
        }
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] sqlparams=new SqlParameter[1];
                sqlparams[0] = SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME,sqlparams);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region 取得对象
        /// <summary>
        /// 通过主键获取对象
        /// </summary>
        public StockInfo GetEntity(int stockID)
        {
            // When no row matches, this fresh unfilled instance is returned rather than null.
            StockInfo entity = new StockInfo();
            try
            {
                SqlParameter[] sqlparams=new SqlParameter[1];
                sqlparams[0] = SQLHelper.MakeInParam("@RID",SqlDbType.Int, stockID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY,sqlparams);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过门店编码和商品编码获取对象
        /// </summary>
        public StockInfo GetEntity(string shopCode, string itemCode, SqlTransaction trans)
        {
            StockInfo entity = new StockInfo();
            try
            {
                SqlParameter[] sqlparams = new SqlParameter[2];
                sqlparams[0] = SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode);
                sqlparams[1] = SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode);
                // Reads through the caller's transaction, so rows inserted or changed earlier in
                // it are visible; the reader is closed before returning so the connection can run
                // the next command.
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GETENTITY_BY_ITEMCODE, sqlparams);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 填充对象属性
        /// </summary>
        private void FillEntity(StockInfo entity,SqlDataReader dr)
        {
            // Convert.ToInt32, ToDecimal and ToDateTime throw on DBNull, so a NULL RID, count,
            // amount or refresh date makes GetEntity fail with its wrapped message; string columns
            // turn DBNull into an empty string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Stock_Count = Convert.ToDecimal(dr["Stock_Count"]);
            entity.Stock_Amount = Convert.ToDecimal(dr["Stock_Amount"]);
            entity.Stock_Status = dr["Stock_Status"].ToString();
            entity.Lock_Desc = dr["Lock_Desc"].ToString();
            entity.Stock_Amount_Refresh_Date = Convert.ToDateTime(dr["Stock_Amount_Refresh_Date"]);
            entity.Stock_Amount_Refresh_Operator_Code = dr["Stock_Amount_Refresh_Operator_Code"].ToString();
            entity.Stock_Amount_Refresh_Operator_Name = dr["Stock_Amount_Refresh_Operator_Name"].ToString();

        }        
        #endregion

        #region 列表操作
        /// <summary>
        /// 获取数据列表
        /// </summary>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            // A null filter becomes empty; the where/and checks sit outside the try, so their
            // messages are not prefixed.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Example: topNumber 10, filter "Stock_Count<5" and orderBy "Stock_Count" give "SELECT
            // TOP 10 * FROM(...) AS T WHERE 1=1 AND Stock_Count<5 ORDER BY Stock_Count", the ten
            // lowest counts under 5.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNumber.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql,this.parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetTopXDataList(...):" + ex.Message);
            }
        }
		/// <summary>
		/// 获取数据列表
		/// </summary>
		public DataTable GetDataList(string sqlFilter,string orderBy)
	    {
            // Same checks as the other list methods; the filter must be bare conditions on the
            // columns of T.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
		    {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
		    }
            if (filter.StartsWith("AND"))
		    {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
		    }
		    string sql = SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter))
			{
			    // Filter columns may use the aliases Stock_ID and Stock_Shop_Code or any
			    // ChargeItems column.
			    sql = sql + " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				sql=sql+" ORDER BY "+orderBy;
			}
			try
			{
				DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,sql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"Stock.GetDataList(...):"+ex.Message);
			}
		}

		/// <summary>
		/// 分页获取数据列表
		/// </summary>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter,string orderBy)
		{
		    sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

		    // The whole join query, parenthesised, is passed as @TableName, with Stock_ID as the
		    // key field.
		    string tableName = "(" + SQL_GETLIST + ")";
		    SqlParameter[] sqlparams = new SqlParameter[6];
		    sqlparams[0] = SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName);
		    sqlparams[1] = SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter);
		    sqlparams[2] = SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Stock_ID");
		    sqlparams[3] = SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy);
		    sqlparams[4] = SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage);
		    sqlparams[5] = SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize);
		    try
		    {
		        // Uses the inherited ConnectionString member, as the count method does.
		        DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST,sqlparams);
		        return ds.Tables[0];
		    }
		    catch (Exception ex)
		    {
		        throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
		    }
		}

		/// <summary>
		/// 获取列表数量
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
		    try
		    {
		        // Inside the try, so these rejections reach the caller with the code-path prefix.
		        sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
		        string filter = sqlFilter.ToUpper().Trim();
		        if (filter.StartsWith("WHERE"))
		        {
		            throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
		        }
		        if (filter.StartsWith("AND"))
		        {
		            throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
		        }
		        if (!string.IsNullOrEmpty(sqlFilter))
			    {
			        sqlFilter = "WHERE " + sqlFilter;
			    }
                // Wraps the join query as a derived table aliased t, so the filter counts the same
                // rows GetDataList returns; for example, filter "Stock_Shop_Code='S01'" ends in
                // "... AS T) as t WHERE Stock_Shop_Code='S01'".
                SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
			    string sql = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) returns int, so the scalar unboxes directly.
				return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"Stock.GetDataListCnt(...):"+ex.Message);
			}
		}
		#endregion

        #region 获取参数
        /// <summary>
	    /// 构造SQL参数
	    /// </summary>
        private SqlParameter[] GetParameters(StockInfo entity)
	    {
	        // SqlClient binds parameters by name, so this order does not need to match the column
	        // order in the SQL text.
	        SqlParameter[] sqlparams=new SqlParameter[11];
	        sqlparams[0]=SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID);
	        sqlparams[1]=SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code);
	        sqlparams[2]=SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code);
            sqlparams[3] = SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name);
	        sqlparams[4]=SQLHelper.MakeInParam("@Stock_Count",SqlDbType.Decimal,entity.Stock_Count);
            sqlparams[5] = SQLHelper.MakeInParam("@Stock_Amount", SqlDbType.Decimal, entity.Stock_Amount);
            sqlparams[6] = SQLHelper.MakeInParam("@Stock_Status", SqlDbType.VarChar, entity.Stock_Status);
            sqlparams[7] = SQLHelper.MakeInParam("@Lock_Desc", SqlDbType.VarChar, entity.Lock_Desc);
            sqlparams[8] = SQLHelper.MakeInParam("@Stock_Amount_Refresh_Date", SqlDbType.DateTime, entity.Stock_Amount_Refresh_Date);
            sqlparams[9] = SQLHelper.MakeInParam("@Stock_Amount_Refresh_Operator_Code", SqlDbType.VarChar, entity.Stock_Amount_Refresh_Operator_Code);
            sqlparams[10] = SQLHelper.MakeInParam("@Stock_Amount_Refresh_Operator_Name", SqlDbType.VarChar, entity.Stock_Amount_Refresh_Operator_Name);
	        return sqlparams;
	    }

        /// <summary>
        /// 获取主键对应的SQL参数
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] sqlparams = new SqlParameter[1];
            // Single @RID parameter shared by Delete and ExistsByID.
            sqlparams[0] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID);
            return sqlparams;
        } 
        #endregion

        /// <summary>
        /// 获取最新库存总额
        /// </summary>
        public void GetTheLatestTotalStockAmount(string sqlFilter, out decimal totalAmount)
        {
            // Preset to 0 so the result is 0 when the query yields no row or a NULL sum.
            totalAmount = 0.0m;
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string filter = sqlFilter.ToUpper().Trim();
                if (filter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (filter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Example: an empty filter sums all details; rows of 3 at 10.00 and 2 at 5.50 give
                // 41.00.
                string sql = SQL_GET_THELATESTTOTALAMOUNT + " " + sqlFilter;
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (dr.Read())
                {
                    // SUM over no matching rows returns NULL, which this check turns into the
                    // preset 0.
                    if (dr["TotalAmount"] != null && dr["TotalAmount"] != DBNull.Value)
                    {
                        totalAmount = Convert.ToDecimal(dr["TotalAmount"]);
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetTheLatestTotalStockAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新库存总额
        /// </summary>
        public bool UpdateStockAmount(int stockID, decimal totalAmount, DateTime refeshDate, string refreshOperatorCode, string refreshOperatorName)
        {
            try
            {
                // The amount is stored as given; this method does not recompute it.
                this.parms = new SqlParameter[5];
                this.parms[0] = SQLHelper.MakeInParam("@RID", SqlDbType.Int, stockID);
                this.parms[1] = SQLHelper.MakeInParam("@Stock_Amount", SqlDbType.Decimal, totalAmount);
                this.parms[2] = SQLHelper.MakeInParam("@Stock_Amount_Refresh_Date", SqlDbType.DateTime, refeshDate);
                this.parms[3] = SQLHelper.MakeInParam("@Stock_Amount_Refresh_Operator_Code", SqlDbType.VarChar, refreshOperatorCode);
                this.parms[4] = SQLHelper.MakeInParam("@Stock_Amount_Refresh_Operator_Name", SqlDbType.VarChar, refreshOperatorName);

                // Updates only the row with this RID; returns false when none matches.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STOCKAMOUNT, this.parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.UpdateStockAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 检查门店库存初始化状态
        /// </summary>
        public void CheckStockInitStatus(string shopCode, out bool isInited)
        {
            isInited = false;
            try
            {
                SqlParameter[] sqlparams = new SqlParameter[1];
                sqlparams[0] = SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode);

                // A shop counts as initialised when any row for its code exists in the
                // ChargeItem_StockInited_Shops table.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_CHECK_STOCKINITSTATUS, sqlparams);
                if (dr.Read())
                {
                    isInited = true;
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.CheckStockInitStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 结束库存初始化
        /// </summary>
        public bool FinishStockInit(string shopCode)
        {
            try
            {
                this.parms = new SqlParameter[1];
                this.parms[0] = SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode);

                // Inserts without first checking for an existing row; CheckStockInitStatus reports
                // the state.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_FINISH_STOCKINIT, this.parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.FinishStockInit(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 锁定库存
        /// </summary>
        public bool LockStock(string shopCode, string itemCode, string lockDesc)
        {
            try
            {
                this.parms = new SqlParameter[3];
                this.parms[0] = SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode);
                this.parms[1] = SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode);
                this.parms[2] = SQLHelper.MakeInParam("@Lock_Desc", SqlDbType.VarChar, lockDesc);

                // Returns false when the shop has no stock row for this item.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_LOCKSTOCK, this.parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.LockStock(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 释放库存
        /// </summary>
        public bool ReleaseStock(string shopCode, string itemCode)
        {
            try
            {
                this.parms = new SqlParameter[2];
                this.parms[0] = SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode);
                this.parms[1] = SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode);

                // Returns false when no row matches the shop and item.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_RELEASESTOCK, this.parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.ReleaseStock(...):" + ex.Message);
            }
        }
    }
}
