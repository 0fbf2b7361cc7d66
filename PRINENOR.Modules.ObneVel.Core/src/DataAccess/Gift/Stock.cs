/*
 * Manages per-shop gift stock rows in the prefixed Gift_Stock table, and records which shops have
 * finished stock initialisation. Single rows are written from an entity that GetParameters turns
 * into parameters. Insert, Update and one GetEntity overload run inside a SqlTransaction supplied
 * by the caller, so the caller commits or rolls back; the other methods run on a connection
 * string. Lists, top-N lists, paged lists and counts all read the same join of Gift_Stock with
 * Gift_Dict on Item_Code, exposed as a derived table, and accept raw filter and sort text.
 * Failures are rewrapped with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Gift;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
    /// <summary>
    /// Rows are identified two ways: by RID for Delete, ExistsByID and Update, and by the Shop_Code
    /// plus Item_Code pair for GetEntity.
    /// </summary>
    public class Stock : DAOBase
    {
		private const string CODE_PATH = "DAL.Stock.";
        private SqlParameter[] parms;
        /// <summary>
        /// The batch ends with SELECT SCOPE_IDENTITY(), so ExecuteScalar returns the RID created by
        /// this insert in this scope, not one created by a trigger.
        /// </summary>
        private string SQL_INSERT =
        "INSERT INTO " + Tb_Prefix + "Gift_Stock" +
        "(Shop_Code,Item_Code,Item_Name,Stock_Count)" +
        "VALUES" +
        "(@Shop_Code,@Item_Code,@Item_Name,@Stock_Count);" +
        "SELECT SCOPE_IDENTITY() AS ID";

        private string SQL_DELETE =
        "DELETE FROM " + Tb_Prefix + "Gift_Stock WHERE RID=@RID";

        /// <summary>
        /// Every column except RID is overwritten from the entity, so the entity has to carry
        /// current values for all four columns before a partial change is saved.
        /// </summary>
        private string SQL_UPDATE =
        "UPDATE " + Tb_Prefix + "Gift_Stock SET " +
        "Shop_Code=@Shop_Code" +
        ",Item_Code=@Item_Code" +
        ",Item_Name=@Item_Name" +
        ",Stock_Count=@Stock_Count" +
        " WHERE RID=@RID";

        /// <summary>
        /// Looks up by shop and item together; if several rows share that pair, only the first one
        /// read is used.
        /// </summary>
        private string SQL_GETENTITY =
        "SELECT * FROM " + Tb_Prefix + "Gift_Stock WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code";

        private string SQL_EXISTS_BY_ID =
        "SELECT * FROM " + Tb_Prefix + "Gift_Stock WHERE RID=@RID";

        private string SQL_EXISTS_BY_NAME =
        "SELECT * FROM " + Tb_Prefix + "Gift_Stock WHERE Item_Name=@Item_Name";

        /// <summary>
        /// Derived table T renames s.RID to Stock_ID and s.Shop_Code to Stock_Shop_Code. Filters
        /// and sort text given to the list methods apply to T, so they must use these names.
        /// Because of the inner join, only stock rows whose Item_Code exists in Gift_Dict appear.
        /// </summary>
        private string SQL_GETLIST =
        "SELECT * FROM (SELECT s.RID as Stock_ID,s.Stock_Count,s.Shop_Code as Stock_Shop_Code,i.* FROM " + Tb_Prefix + "Gift_Stock s" +
        " INNER JOIN " + Tb_Prefix + "Gift_Dict i on s.Item_Code=i.Item_Code) AS T";

        /// <summary>
        /// Same query with a {0} slot for the row count, filled by string.Format in
        /// GetTopXDataList.
        /// </summary>
        private string SQL_GET_TOPX_LIST =
        "SELECT TOP {0} * FROM (SELECT s.RID as Stock_ID,s.Stock_Count,s.Shop_Code as Stock_Shop_Code,i.* FROM " + Tb_Prefix + "Gift_Stock s" +
        " INNER JOIN " + Tb_Prefix + "Gift_Dict i on s.Item_Code=i.Item_Code) AS T";

        /// <summary>
        /// GetDataListCnt replaces {0} the first time it runs and stores the result back in this
        /// field; later calls find no placeholder and reuse that text unchanged.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Any row for a shop in Gift_StockInited_Shops marks that shop as initialised.
        /// </summary>
        private string SQL_CHECK_STOCKINITSTATUS =
        "SELECT * FROM " + Tb_Prefix + "Gift_StockInited_Shops WHERE Shop_Code=@Shop_Code";

        private string SQL_FINISH_STOCKINIT =
        "INSERT INTO " + Tb_Prefix + "Gift_StockInited_Shops(Shop_Code)VALUES(@Shop_Code)";

        /// <summary>
        /// Static, so it is set before the instance SQL fields above are built, even though it is
        /// declared after them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;//表前缀
        #region Insert
        public bool Insert(StockInfo entity, SqlTransaction trans, out int stockID)
        {
            // stockID stays 0 unless the scalar is a positive number; a new RID of 42 sets stockID
            // to 42.
            stockID = 0;
            try
            {
                parms = GetParameters(entity);
                // Runs on the transaction's connection, so the insert is undone if the caller
                // rolls back.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    stockID = int.Parse(insertedID.ToString());
                }
                // Returns true whenever no exception was raised, even if stockID stayed 0; a
                // caller that needs the new row should check stockID.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region Delete
        public bool Delete(int rID)
        {
            try
            {
                // Uses DBConfig's connection outside any transaction; returns false when no row
                // had that RID.
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region Update
        public bool Update(StockInfo entity, SqlTransaction trans)
        {
            try
            {
                // The entity's RID picks the row; an RID that matches no row updates nothing and
                // returns false.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.Update(...):" + ex.Message);
            }
        }
        #endregion

        #region ExistsByID
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // True as soon as one row with that RID is read.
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
        #endregion

        #region ExistsByName
        /// <summary>
        /// 判断库存记录是否存在（根据：礼品名称）
        /// </summary>
        /// <param name="item_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                //构造参数
                SqlParameter[] parms = { SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name) };

                // Matches Item_Name across all shops, so true means some shop has a stock row
                // under that name.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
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

        #region GetEntity
        public StockInfo GetEntity(string shopCode, string itemCode, SqlTransaction trans)
        {
            // Returned unfilled, with StockInfo's defaults, when no row matches the shop and item
            // pair.
            StockInfo entity = new StockInfo();
            try
            {
                //构造入参
                SqlParameter[] parms = { SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode), SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode) };

                // Reading on the transaction's connection lets this lookup see rows the same
                // transaction has just inserted or updated.
                SqlDataReader dr = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                // Closing here frees the transaction's connection for its next command; an open
                // reader would block further commands on it.
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetEntity(...):" + ex.Message);
            }
        }

        public StockInfo GetEntity(string shopCode, string itemCode)
        {
            StockInfo entity = new StockInfo();
            try
            {
                //构造入参
                SqlParameter[] parms = { SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode), SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode) };

                // Same lookup outside any transaction, on DBConfig's connection string.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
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
        #endregion

        #region FillEntity
        private void FillEntity(StockInfo entity, SqlDataReader dr)
        {
            // Convert.ToInt32 and Convert.ToDecimal throw on a database NULL, so a NULL RID or
            // Stock_Count surfaces as the caller's wrapped exception. The string columns turn NULL
            // into empty text.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Stock_Count = Convert.ToDecimal(dr["Stock_Count"]);
        }
        #endregion

        #region GetTopXDataList
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            #region 条件判断
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Same WHERE/AND rule as the other list methods, because the filter follows WHERE 1=1
            // AND. The check runs before the try, so these messages have no CODE_PATH prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            #endregion

            // The count is written into the SQL as text: topNumber 5 with filter Stock_Count>0
            // gives SELECT TOP 5 * FROM (...) AS T WHERE 1=1 AND Stock_Count>0. Without orderBy,
            // SQL Server picks which rows make up the top N.
            string sql = string.Format(SQL_GET_TOPX_LIST, topNumber.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetTopXDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetDataList [2]
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="sqlFilter">Sql查询条件</param>
        /// <param name="orderBy">排序语句[例如：ORDER BY RID DESC]</param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            #region 条件判断
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            #endregion

            // Example: orderBy Stock_ID DESC gives ... AS T ORDER BY Stock_ID DESC. ORDER BY is
            // added here, so orderBy holds only the column list.
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetDataList[3]
        /// <summary>
        /// 获取数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页数据量（取值范围：大于0）</param>
        /// <param name="sqlFilter">Sql查询条件</param>
        /// <param name="orderBy">查询结果排序</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            #region 条件判断
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            #endregion

            // The whole join goes to the paging procedure as a parenthesised derived table in
            // @TableName, with Stock_ID as key field, so filter and sort text use the same aliased
            // names as in the other list methods.
            string sTable = "(" + SQL_GETLIST + ")";
            //构造参数
            SqlParameter[] parms = { SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, sTable)
                              ,SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter)
                              ,SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Stock_ID")
                              ,SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy)
                              ,SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage)
                              ,SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
                          };
            try
            {
                // Runs on the ConnectionString member rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region GetDataListCnt
        /// <summary>
        /// 获取数据列表记录总数
        /// </summary>
        /// <param name="sqlFilter">查询条件</param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                #region 条件判断
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Bare WHERE here, because the count wraps the join in a further derived table
                    // named t.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                #endregion


                // After the first call the field holds SELECT COUNT(*) FROM (SELECT * FROM (...)
                // AS T) as t; with filter Stock_Count>0 the command then ends as t WHERE
                // Stock_Count>0.
                SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // The scalar is turned into text and parsed, so the count is accepted whatever
                // numeric type the server returns it as.
                return int.Parse(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql).ToString());
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 私有方法:GetParameters

        private SqlParameter[] GetParameters(StockInfo entity)
        {
            // @RID is used by the WHERE clause of SQL_UPDATE; SQL_INSERT leaves RID to the
            // database and reads it back through SCOPE_IDENTITY.
            SqlParameter[] sp ={         
                        SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
                        SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar,entity.Shop_Code),
                        SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,entity.Item_Code),
                        SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar,entity.Item_Name),
                        SQLHelper.MakeInParam("@Stock_Count", SqlDbType.Decimal,entity.Stock_Count)
                    };
            return sp;
        }
        #endregion

        #region 私有方法:GetKeyParameter
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] sp ={         
                        SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)
                    };
            return sp;
        }
        #endregion


        #region CheckStockInitStatus
        /// <summary>
        /// 门店初始化标识检查
        /// </summary>
        /// <param name="shopCode"></param>
        /// <param name="isInited">T:已初始化,F:未初始化</param>
        public void CheckStockInitStatus(string shopCode, out bool isInited)
        {
            // isInited becomes true only when at least one marker row is read; a failed query
            // throws instead of reporting false.
            isInited = false;
            try
            {
                //构造入参
                SqlParameter[] parms ={ SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode) };

                //检查门店礼品库存是否初始化
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_CHECK_STOCKINITSTATUS, parms);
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
        #endregion

        #region FinishStockInit
        /// <summary>
        /// 标记门店库存初始化状态为"已完成"
        /// </summary>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public bool FinishStockInit(string shopCode)
        {
            try
            {
                //构造入参
                parms = new SqlParameter[] { SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode) };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_FINISH_STOCKINIT, parms);

                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stock.FinishStockInit(...):" + ex.Message);
            }
        }
        #endregion
    }
}
