/*
 * Manages per-shop stock rows in the prefixed Gift_Stock table, which are keyed by the identity
 * RID and looked up by shop and item code. It also records which shops have finished stock
 * initialisation in Gift_StockInited_Shops. Insert, Update and one GetEntity overload run on a
 * caller-supplied SqlTransaction, so the caller's connection and commit decide their outcome; the
 * other methods open connections from configuration. The list methods read a join of Gift_Stock
 * with Gifts wrapped as a derived table, so caller filters and sort orders must name that join's
 * aliased columns. Initialisation is a check-then-mark pair: CheckStockInitStatus reports whether
 * a shop's marker row exists, and FinishStockInit writes it.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Gift;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
	/// <summary>
	/// 数据访问类:Stock(积分商品库存)
	/// </summary>
	public class Stock : DAOBase
	{
        #region CodePath Name
        /// <summary>
        /// Prefix for rethrown exception messages, for example "DAL.Stock.Stock.Update(...):"
        /// followed by the original error text.
        /// </summary>
        private const string CODE_PATH = "DAL.Stock."; 
        #endregion
		//条件参数
		private SqlParameter[] parms;
		/// <summary>
		/// The trailing SELECT SCOPE_IDENTITY() runs in the same batch, so ExecuteScalar in Insert
		/// returns the RID just generated for the new row.
		/// </summary>
		private string SQL_INSERT =
			 "INSERT INTO "+Tb_Prefix+"Gift_Stock(Shop_Code,Item_Code,Item_Name,Stock_Count,"
			+"Stock_Status,Lock_Desc)"
			+"VALUES(@Shop_Code,@Item_Code,@Item_Name,@Stock_Count,@Stock_Status,@Lock_Desc);SELECT SCOPE_IDENTITY() AS ID";
		private string SQL_DELETE =
			"DELETE FROM "+Tb_Prefix+"Gift_Stock WHERE RID=@RID";
		/// <summary>
		/// Writes only shop, item code, item name and count; Stock_Status and Lock_Desc keep their
		/// stored values even though GetParameters supplies them.
		/// </summary>
		private string SQL_UPDATE =
			 "UPDATE "+Tb_Prefix+"Gift_Stock SET Shop_Code=@Shop_Code,"
			+"Item_Code=@Item_Code,Item_Name=@Item_Name,Stock_Count=@Stock_Count WHERE RID=@RID";
		/// <summary>
		/// Looks the row up by shop and item code rather than by RID; the GetEntity overloads read
		/// only the first matching row.
		/// </summary>
		private string SQL_GETENTITY =
			 "SELECT * FROM "+Tb_Prefix+"Gift_Stock WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code";
		private string SQL_EXISTS_BY_ID =
			"SELECT * FROM "+Tb_Prefix+"Gift_Stock WHERE RID=@RID";
		private string SQL_EXISTS_BY_NAME =
			"SELECT * FROM "+Tb_Prefix+"Gift_Stock WHERE Item_Name=@Item_Name";
        /// <summary>
        /// Exposes the stock's RID as Stock_ID and its shop as Stock_Shop_Code next to every Gifts
        /// column, inside derived table T. Caller filters and sort orders apply to T, so they must
        /// use these aliases or Gifts column names.
        /// </summary>
        private string SQL_GETLIST =
            "SELECT * FROM (SELECT s.RID as Stock_ID,s.Stock_Count,s.Shop_Code as Stock_Shop_Code,s.Stock_Status,s.Lock_Desc,i.* FROM " + Tb_Prefix + "Gift_Stock s "
            + "INNER JOIN " + Tb_Prefix + "Gifts i on s.Item_Code=i.Item_Code) AS T";
        /// <summary>
        /// GetTopXDataList fills {0} with the row count, so 50 gives SELECT TOP 50 * FROM (...) AS
        /// T. Unlike SQL_GETLIST, this projection leaves out Stock_Status and Lock_Desc.
        /// </summary>
        private string SQL_GET_TOPX_LIST =
            "SELECT TOP {0} * FROM (SELECT s.RID as Stock_ID,s.Stock_Count,s.Shop_Code as Stock_Shop_Code,i.* FROM " + Tb_Prefix + "Gift_Stock s "
            + "INNER JOIN " + Tb_Prefix + "Gifts i on s.Item_Code=i.Item_Code) AS T";
        /// <summary>
        /// {0} receives a table expression, filled in by GetDataListCnt.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";
        /// <summary>
        /// Paging stored procedure with the same table prefix, used by the paged GetDataList.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        //积分商品库存初始化
        private string SQL_CHECK_STOCKINITSTATUS =
            "SELECT * FROM " + Tb_Prefix + "Gift_StockInited_Shops WHERE Shop_Code=@Shop_Code";
        /// <summary>
        /// One row per shop marks that shop's stock initialisation as done; CheckStockInitStatus
        /// only tests for the row's presence.
        /// </summary>
        private string SQL_FINISH_STOCKINIT = 
            "INSERT INTO " + Tb_Prefix + "Gift_StockInited_Shops(Shop_Code)VALUES(@Shop_Code)";
        /// <summary>
        /// 表名前缀
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;
		#region 积分商品库存操作函数
		/// <summary>
		///  增加积分商品库存
		/// </summary>
		/// <param name ="entity">实体</param>
        /// <param name="stockID">出参-积分商品库存唯一ID</param>
		/// <returns>成功返回true,失败返回flase</returns>
        public bool Insert(StockInfo entity, SqlTransaction trans, out int stockID)
		{
            // Stays 0 when the scalar is null or not positive.
            stockID = 0;
            try
            {
                parms = GetParameters(entity);
                // Runs on the transaction's connection, so the insert is part of the caller's unit
                // of work and is undone if the caller rolls back.
                object scopeIdentityObj = SQLHelper.ExecuteScalar(trans, CommandType.Text, this.SQL_INSERT, parms);
                // SCOPE_IDENTITY() comes back as a decimal; a value of 42 passes the check and is
                // parsed from its text "42" into stockID.
                if(scopeIdentityObj != null && Convert.ToInt32(scopeIdentityObj)>0)
                {                   
                    stockID= int.Parse(scopeIdentityObj.ToString());
                }               
                // True whenever the batch runs without an exception, whether or not an identity
                // was read; the caller learns the new key only through stockID.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Insert(...):" + ex.Message);
            }
		}
        
		/// <summary>
		/// 删除积分商品库存
		/// </summary>
		/// <param name="rID">积分商品库存唯一ID</param>
		/// <returns>成功返回True,失败返回False</returns>
		public bool Delete(int rID)
		{
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);
                // Uses its own connection from configuration, outside any transaction used by
                // Insert or Update; false when no row has that RID.
                int returnVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_DELETE, keyParms);
                return (returnVal > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Delete(...):" + ex.Message);
            }
		}

		/// <summary>
		/// 更改积分商品库存
		/// </summary>
		/// <param name="entity">实体</param>
		/// <returns>成功返回True,失败返回False</returns>
        public bool Update(StockInfo entity, SqlTransaction trans)
		{
            try
            {
                parms = GetParameters(entity);
                // False when no row has entity.RID, so the entity must carry a RID read earlier,
                // for example through GetEntity.
                int returnVal = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, this.SQL_UPDATE, parms);
                return (returnVal > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Update(...):" + ex.Message);
            }
		}

		/// <summary>
		/// 根据积分商品库存唯一ID判断记录是否存在
		/// </summary>
        /// <param name="rID">积分商品库存唯一ID</param>
		/// <returns>成功返回True,失败返回False</returns>
		public bool ExistsByID(int rID)
		{
            bool returnVal = false;
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, keyParms);
                // Only the presence of a row matters; no column is read.
                if (dr.Read())
                {
                    returnVal = true;
                }
                dr.Close();
                return returnVal;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.ExistsByID(...):" + ex.Message);
            }
		}

        /// <summary>
        /// 判断积分商品名称是否已经使用
        /// </summary>
        /// <param name="item_Name">积分商品名称</param>
        /// <returns>如果存在返回true,不存在返回false</returns>
        public bool ExistsByName(string item_Name)
        {
            bool returnVal = false;
            try
            {
                SqlParameter[] keyParms =new SqlParameter[]{
                    SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, keyParms);
                // Item_Name is matched across all shops, so a name used in any shop's stock row
                // counts as existing.
                if (dr.Read())
                {
                    returnVal = true;
                }
                dr.Close();
                return returnVal;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.ExistsByName(...):" + ex.Message);
            }
        }
		/// <summary>
		/// 获取积分商品库存单个实体 (parm[0]:Shop_Code;parm[1]:Item_Code)
		/// </summary>
        /// <param name="shopCode">商铺代码</param>
        /// <param name="itemCode">积分商品编码</param>
		/// <returns></returns>
        public StockInfo GetEntity(string shopCode, string itemCode, SqlTransaction trans)
		{
            // Created first so that a missing shop and item pair returns an empty StockInfo rather
            // than null. The query reads inside the caller's transaction, so it sees rows that
            // this transaction has already inserted or changed.
            StockInfo entity = new StockInfo();
            try
            {
                SqlParameter[] keyParms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                    SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, this.SQL_GETENTITY, keyParms);
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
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
        /// 获取积分商品库存单个实体 (parm[0]:Shop_Code;parm[1]:Item_Code)
        /// </summary>
        /// <param name="shopCode">商铺代码</param>
        /// <param name="itemCode">积分商品编码</param>
        /// <returns></returns>
        public StockInfo GetEntity(string shopCode, string itemCode)
        {
            // Same lookup on a fresh connection from configuration, outside any transaction.
            StockInfo entity = new StockInfo();
            try
            {
                SqlParameter[] keyParms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode),
                    SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_GETENTITY, keyParms);
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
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
		/// 实例化积分商品库存
		/// </summary>
		/// <param name="entity">实体</param>
		/// <param name="dr">数据阅读器</param>
        private void FillEntity(StockInfo entity,SqlDataReader dr)
        {
            // Convert.ToInt32 and Convert.ToDecimal throw on a database NULL, while ToString turns
            // NULL into an empty string, so RID and Stock_Count must be non-null in the row.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Stock_Count = Convert.ToDecimal(dr["Stock_Count"]);
            entity.Stock_Status = dr["Stock_Status"].ToString();
            entity.Lock_Desc = dr["Lock_Desc"].ToString();
        }
        /// <summary>
        /// 获取商户Top X记录的数据集
        /// </summary>
        /// <param name="topNumber">读取数量，假如要读取前50条数据:此值为50</param>
        /// <param name="sqlFilter">SQL筛选条件(Where之后的条件语句，但是不包含Where关键字) 比如：id=‘1’(不包含单引号)，此时就是Where后接id=‘1’ </param>
        /// <param name="orderBy">排序字段</param>
        /// <returns>DataTable数据集</returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // The test runs on a trimmed upper-case copy, so filters such as " where ..." or "And
            // ..." are rejected; the method adds WHERE 1=1 AND itself.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            //获取读取指定行的数据SQL
            string commandText = string.Format(SQL_GET_TOPX_LIST, topNumber.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: topNumber 10, sqlFilter "Stock_Count>0" and orderBy "Stock_ID DESC"
                // give SELECT TOP 10 * FROM (...) AS T WHERE 1=1 AND Stock_Count>0 ORDER BY
                // Stock_ID DESC, so TOP picks from the filtered, sorted rows.
                commandText += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                commandText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetTopXDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Returns every joined stock row that matches the filter, unpaged, with the same filter
        /// rules and WHERE 1=1 AND composition as GetTopXDataList.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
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

            string commandText = this.SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                commandText += " WHERE 1=1 AND " + sqlFilter;
            }

            if (!string.IsNullOrEmpty(orderBy))
            {
                commandText += " ORDER BY " + orderBy;
            }
            try
            {
                // The first result table holds the rows; no match gives an empty table.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paged variant that hands the join query, rather than a table, to the paging procedure,
        /// with Stock_ID as the key column; filter and order refer to the aliased columns.
        /// </summary>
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

            // The parentheses let the procedure receive the join as a derived-table expression in
            // place of a plain table name.
            string tableName = "(" + this.SQL_GETLIST + ")";

            SqlParameter[] parameters = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter), 
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Stock_ID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy), 
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage), 
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };

            try
            {
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parameters);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Counts the rows that GetDataList would return for the same filter; the checks here run
        /// inside the try, so their messages come back with the code path prefix.
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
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
                    // Only WHERE is added here, so "Stock_Count>0" becomes "WHERE Stock_Count>0";
                    // an empty filter counts every joined row.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                this.SQL_GETLIST_CNT = string.Format(this.SQL_GETLIST_CNT, "(" + this.SQL_GETLIST + ") as t");

                // The count runs over the join query wrapped as derived table t, so the filter
                // sees the same columns as in GetDataList.
                string commandText = this.SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back boxed as an int, so the direct cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, commandText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion 积分商品库存操作函数
        #region 私有辅助函数
        /// <summary>
		/// 设置参数值
		/// </summary>
		/// <param name="entity">实体</param>
		/// <returns>参数数组</returns>
        private SqlParameter[] GetParameters(StockInfo entity)
		{
            // @RID is built for every statement: SQL_UPDATE uses it to find the row, while
            // SQL_INSERT does not reference it because RID comes from the identity. Stock_Count is
            // sent as Decimal, so fractional counts pass through.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID), 
				SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
				SQLHelper.MakeInParam("@Stock_Count",SqlDbType.Decimal,entity.Stock_Count),
                SQLHelper.MakeInParam("@Stock_Status",SqlDbType.VarChar,entity.Stock_Status),
                SQLHelper.MakeInParam("@Lock_Desc",SqlDbType.VarChar,entity.Lock_Desc)
            };
		}

        /// <summary>
        /// 获取字段参数
        /// </summary>
        /// <param name="rID">积分商品库存唯一ID</param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Shared by Delete and ExistsByID, whose statements filter on @RID.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };
        }
        #endregion
        #region 积分商品库存初始化操作函数
        /// <summary>
        /// Returns its result through the out parameter; isInited stays false unless a marker row
        /// for shopCode is found.
        /// </summary>
        public void CheckStockInitStatus(string shopCode, out bool isInited)
        {
            isInited = false;
            try
            {
                SqlParameter[] keyParms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_CHECK_STOCKINITSTATUS, keyParms);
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
        /// Writes the marker row that makes later CheckStockInitStatus calls for the shop report
        /// true. It runs on its own connection, outside any transaction used for the stock rows,
        /// and returns true when the row was inserted.
        /// </summary>
        public bool FinishStockInit(string shopCode)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode)
                };
                int returnVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_FINISH_STOCKINIT, parms);
                return (returnVal > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.FinishStockInit(...):" + ex.Message);
            }
        }
        #endregion 积分商品库存初始化操作函数
 	}
}
