/*
 * Stores and reads per-shop stock rows in the prefixed ChargeItem_Stock table, and records which
 * shops have finished stock initialization in ChargeItem_StockInited_Shops. Single-row writes and
 * lookups bind their values through SqlParameter arrays built with SQLHelper.MakeInParam. The list
 * and count methods join each stock row to its ChargeItem_Dict item and append caller-written
 * filter and order text, either directly or through a paging stored procedure. Insert, Update and
 * GetEntity run on a caller-supplied SqlTransaction, while the other calls use a connection
 * string. The parms field is shared state on an instance: some methods write it and the unpaged
 * list methods read it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// 库存类
    /// </summary>
    public class Stock : DAOBase
    {
        private const string CODE_PATH = "DAL.Stock.";
        /// <summary>
        /// Read once from DBConfig when the type is first used; every SQL text field below is built
        /// from it when an instance is constructed.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        public Stock()
        {
        }

        //插入语句
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "ChargeItem_Stock(Shop_Code,Item_Code,Item_Name,Stock_Count)" +
                                    @"VALUES(@Shop_Code,@Item_Code,@Item_Name,@Stock_Count);" +
                                    @"SELECT SCOPE_IDENTITY() AS ID";
        //删除语句
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Stock WHERE RID=@RID";
        //更新语句
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Stock SET Shop_Code=@Shop_Code,Item_Code=@Item_Code,Item_Name=@Item_Name,Stock_Count=@Stock_Count WHERE RID=@RID";

        /// <summary>
        /// Overwritten by Insert, Update and FinishStockInit and passed as-is by GetTopXDataList
        /// and the unpaged GetDataList, so those queries get whatever array an earlier call on the
        /// same instance left, or null.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 插入
        /// </summary>
        public bool Insert(StockInfo entity, SqlTransaction trans, out int stockID)
        {
            // Preset so the out value is defined when the scalar is null or not positive; the
            // method still returns true in that case, so only an exception marks a failed insert.
            stockID = 0;
            try
            {
                parms = GetParameters(entity);
                // The batch ends with SELECT SCOPE_IDENTITY(), so the scalar is the RID generated
                // by this insert; running on the caller's transaction makes the row commit or roll
                // back with the rest of that work.
                object scopeID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // Example: a scalar of 17 converts to 17, passes the > 0 test and is parsed into
                // stockID; a scalar of 0 leaves stockID at 0.
                if (scopeID != null && Convert.ToInt32(scopeID) > 0)
                {
                    stockID = int.Parse(scopeID.ToString());
                }
                return true;
            }
            catch (System.Exception e)
            {
                // Only e.Message is carried into the new exception, so the original exception type
                // and stack are not attached as an inner exception.
                throw new Exception("DAL.Stock.Stock.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);

                // Uses its own connection from DBConfig, not a transaction; an RID with no row
                // gives 0 affected rows and a false result.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, keyParms);
                return result > 0 ? true : false;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(StockInfo entity, SqlTransaction trans)
        {
            try
            {
                // GetParameters includes @RID from the entity, so the WHERE clause targets
                // entity.RID and every other column is overwritten with the entity's values; no
                // matching RID returns false.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.Update(...):" + e.Message);
            }
        }

        //判断是否存在某主键
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock WHERE RID=@RID";
        /// <summary>
        /// 判断是否存在某编码
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] keyParms = GetKeyParameter(rID);

                // Any row at all makes the result true; only the first row is read.
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, keyParms);
                if (dataReader.Read())
                {
                    result = true;
                }
                dataReader.Close();

                return result;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.ExistsByID(...):" + e.Message);
            }
        }

        //判断是否存在某名称语句
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock WHERE Item_Name=@Item_Name";
        /// <summary>
        /// 判断是否存在某名称
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] nameParms =
                {
                    SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name),
                };

                // Matches the exact Item_Name across all shops, not within one shop.
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, nameParms);
                if (dataReader.Read())
                {
                    result = true;
                }
                dataReader.Close();

                return result;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.ExistsByName(...):" + e.Message);
            }
        }

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock WHERE Shop_Code=@Shop_Code AND Item_Code=@Item_Code";
        /// <summary>
        /// 获取实体
        /// </summary>
        public StockInfo GetEntity(string shopCode, string itemCode, SqlTransaction trans)
        {
            // Created before the query, so a shop/item pair with no row returns a StockInfo left
            // as its constructor made it rather than null.
            StockInfo entity = new StockInfo();
            try
            {
                SqlParameter[] keyParms =
                {
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                    SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode),
                };

                // Runs on the caller's transaction, so it sees rows that transaction has written
                // but not yet committed; if several rows share the pair, only the first one read
                // is mapped.
                SqlDataReader dataReader = SQLHelper.ExecuteReader(trans, CommandType.Text, SQL_GETENTITY, keyParms);
                if (dataReader.Read())
                {
                    entity.RID = Convert.ToInt32(dataReader["RID"]);
                    entity.Shop_Code = dataReader["Shop_Code"].ToString();
                    entity.Item_Code = dataReader["Item_Code"].ToString();
                    entity.Item_Name = dataReader["Item_Name"].ToString();
                    entity.Stock_Count = Convert.ToDecimal(dataReader["Stock_Count"]);
                }
                dataReader.Close();

                return entity;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取排行榜记录
        /// </summary>
        /// <param name="topNumber">前几位</param>
        /// <param name="sqlFilter">筛选条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>结果集</returns>
        private string SQL_GET_TOPX_LIST = @"SELECT TOP {0} * FROM(SELECT s.RID as Stock_ID,s.Stock_Count,s.Shop_Code as Stock_Shop_Code,i.* FROM " + Tb_Prefix + "ChargeItem_Stock s INNER JOIN " + Tb_Prefix + "ChargeItem_Dict i on s.Item_Code=i.Item_Code) AS T";
        /// <summary>
        /// The derived table T renames the stock RID to Stock_ID and the stock shop code to
        /// Stock_Shop_Code so they do not collide with the item columns from i.*, and sqlFilter and
        /// orderBy must use T's column names. Example: topNumber 5, filter "Stock_Count &lt; 10",
        /// orderBy "Stock_Count" gives "SELECT TOP 5 * FROM(...) AS T WHERE 1=1 AND Stock_Count
        /// &lt; 10 ORDER BY Stock_Count".
        /// </summary>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            //判断是否以 where 开头或 and 开头
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The test runs on the trimmed upper-case text, so " where x" and "And x" are rejected
            // as well; it checks leading letters, not whole words.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try block, so this message reaches the caller without the
                // method-path prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // topNumber is formatted into the SQL text rather than bound, and a value of 0 yields
            // TOP 0 and an empty table.
            string sqlText = string.Format(SQL_GET_TOPX_LIST, topNumber.ToString());

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The fixed "1=1 AND" lets the filter be appended unchanged whether or not it is
                // the only condition.
                sqlText += (" WHERE 1=1 AND " + sqlFilter);
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText, parms);
                return ds.Tables[0];
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.GetTopXDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">筛选条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>结果集</returns>
        private string SQL_GETLIST = @"SELECT * FROM (SELECT s.RID as Stock_ID,s.Stock_Count,s.Shop_Code as Stock_Shop_Code,i.* FROM " + Tb_Prefix + "ChargeItem_Stock s INNER JOIN " + Tb_Prefix + "ChargeItem_Dict i on s.Item_Code=i.Item_Code) AS T";
        /// <summary>
        /// Same joined derived table as GetTopXDataList without the TOP limit; filter and order
        /// text are appended the same way.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //判断是否以 where 开头或 and 开头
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

            string sqlText = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlText += (" WHERE 1=1 AND " + sqlFilter);
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlText, parms);
                return ds.Tables[0];
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.GetDataList(...):" + e.Message);
            }
        }

        //分页存储过程名称
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">筛选条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>结果集</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //判断是否以 where 开头或 and 开头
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

            // The whole unpaged join is wrapped in parentheses and passed as @TableName, with
            // Stock_ID (the renamed stock RID) as the key column for the paging procedure.
            string tbName = "(" + SQL_GETLIST + ")";
            // This local array hides the parms field, so the paged call does not touch the shared
            // state.
            SqlParameter[] parms =
            {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tbName),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar, "Stock_ID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int, pageSize),
            };
            try
            {
                // Uses ConnectionString from DAOBase rather than DBConfig.ConnectionString, which
                // the other methods use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.GetDataList(...):" + e.Message);
            }
        }

        //分页记录总数语句
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";//不含 WHERE 子句
        /// <summary>
        /// 分页记录总数语句
        /// </summary>
        /// <param name="sqlFilter">筛选条件</param>
        /// <returns>分页记录总数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                //判断是否以 where 开头或 and 开头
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
                // Unlike the list methods, the count builds a bare WHERE, so an empty filter
                // leaves no WHERE clause at all.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Fills the {0} slot with the joined derived table aliased t; the result is
                // written back into the field, and later calls format a string that no longer has
                // a slot, so the same text comes back.
                SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
                // Example: filter "Stock_Count = 0" gives "SELECT COUNT(*) FROM (...) as t WHERE
                // Stock_Count = 0".
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as an int, so the direct cast matches the scalar's type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.GetDataListCnt(...):" + e.Message);
            }
        }

        private SqlParameter[] GetParameters(StockInfo entity)
        {
            SqlParameter[] parms =
                    {
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int, entity.RID),
                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar, entity.Shop_Code),
                        SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar, entity.Item_Code),
                        SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar, entity.Item_Name),
                        SQLHelper.MakeInParam("@Stock_Count",SqlDbType.Decimal, entity.Stock_Count),
                    };
            return parms;
        }
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms =
                    {
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int, rID),
                    };
            return parms;
        }

        //检查某门店是否已初始化数据语句
        private string SQL_CHECK_STOCKINITSTATUS = "SELECT * FROM " + Tb_Prefix + "ChargeItem_StockInited_Shops WHERE Shop_Code=@Shop_Code";
        /// <summary>
        /// 检查某门店是否已初始化数据
        /// </summary>
        public void CheckStockInitStatus(string shopCode, out bool isInited)
        {
            isInited = false;
            try
            {
                SqlParameter[] shopParms =
                {
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                };

                // The shop counts as initialized as soon as any row with its code exists in the
                // initialized-shops table.
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_CHECK_STOCKINITSTATUS, shopParms);
                if (dataReader.Read())
                {
                    isInited = true;
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.CheckStockInitStatus(...):" + e.Message);
            }
        }

        //完成门店初始化语句
        private string SQL_FINISH_STOCKINIT = "INSERT INTO " + Tb_Prefix + "ChargeItem_StockInited_Shops(Shop_Code)" +
                                            @"VALUES(@Shop_Code)";
        /// <summary>
        /// 完成门店初始化
        /// </summary>
        public bool FinishStockInit(string shopCode)
        {
            try
            {
                // Inserts without reading the table first, so calling CheckStockInitStatus
                // beforehand is left to the caller; this also overwrites the shared parms field.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_FINISH_STOCKINIT, parms);
                return result > 0 ? true : false;
            }
            catch (System.Exception e)
            {
                throw new Exception("DAL.Stock.Stock.FinishStockInit(...):" + e.Message);
            }
        }
    }
}
