/*
 * Maintains shop gift records in the prefixed GiftShop_Gifts table. It adds, changes and removes
 * gifts, switches their release flag, and adjusts stock and order statistics by relative amounts.
 * The stock and statistics updates run on a SqlTransaction the caller supplies, so they commit or
 * roll back with the caller's other work. Every other method is handed a connection string and
 * runs on its own. Lists come from a query joining each shop gift to its item row by Item_Code,
 * returned whole, paged through the paging stored procedure, or counted. Failures are rethrown as
 * plain Exceptions prefixed with CODE_PATH and the method name.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.Membershop.Core.Models.GiftShop;


namespace PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop
{
    /// <summary>
    /// 购物店礼品数据操作类
    /// </summary>
    public class Gift : DAOBase
    {
        #region 定义变量
        /// <summary>
        /// Prefix for rethrown messages, e.g. "DAL.GiftShop.Gift.Update(...):" followed by the
        /// original message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftShop.";
        /// <summary>
        /// Read once per type; the statements below are concatenated from it each time an instance
        /// is created.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;
        /// <summary>
        /// SQL_UPDATE_STOCKCOUNT and SQL_UPDATE_STATINFO add to the stored values instead of
        /// replacing them, so each call applies a change relative to the row's content at execution
        /// time. Both select rows by Item_Code, while the other single-row statements select by
        /// RID.
        /// </summary>
        private string
            SQL_INSERT = "INSERT INTO " + Tb_Prefix + "GiftShop_Gifts(Item_Code,Cost_Points,Stock_Count,Is_Released,Add_Date,Total_Order_Times,Total_Order_Count)VALUES(@Item_Code,@Cost_Points,@Stock_Count,@Is_Released,@Add_Date,@Total_Order_Times,@Total_Order_Count)",
            SQL_DELETE = "DELETE FROM " + Tb_Prefix + "GiftShop_Gifts WHERE RID=@RID",
            SQL_UPDATE = "UPDATE " + Tb_Prefix + "GiftShop_Gifts SET Item_Code=@Item_Code,Cost_Points=@Cost_Points,Stock_Count=@Stock_Count,Is_Released=@Is_Released,Add_Date=@Add_Date,Total_Order_Times=@Total_Order_Times,Total_Order_Count=@Total_Order_Count WHERE RID=@RID",
            SQL_UPDATE_RELEASESTATUS = "UPDATE " + Tb_Prefix + "GiftShop_Gifts SET Is_Released=@Is_Released WHERE RID=@RID",
            SQL_UPDATE_STOCKCOUNT = "UPDATE " + Tb_Prefix + "GiftShop_Gifts SET STOCK_COUNT=STOCK_COUNT+@QUANTITY WHERE Item_Code=@Item_Code",
            SQL_UPDATE_STATINFO = "UPDATE " + Tb_Prefix + "GiftShop_Gifts SET Total_Order_Times=Total_Order_Times+@Order_Times,Total_Order_Count=Total_Order_Count+@Order_Count WHERE Item_Code=@Item_Code",
            SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "GiftShop_Gifts WHERE RID=@RID",
            SQL_EXISTS_BY_ITEMCODE = "SELECT * FROM " + Tb_Prefix + "GiftShop_Gifts WHERE Item_Code=@Item_Code",
            SQL_GETLIST = @"SELECT * FROM (
SELECT shopgift.RID as ShopGiftID,
shopgift.Cost_Points as Cost_Points_OnShop,
shopgift.Stock_Count,
shopgift.Is_Released,
shopgift.Add_Date,
shopgift.Total_Order_Times,
shopgift.Total_Order_Count,i.* 
FROM va_GiftShop_Gifts shopgift 
INNER JOIN va_Gifts i 
on shopgift.Item_Code=i.Item_Code) AS T",
            SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM {0}",
            PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Shared by Insert, Update, UpdateReleaseStatus, UpdateStockCount and UpdateStatInfo, each
        /// replacing the array the previous call left; the remaining methods use local arrays.
        /// </summary>
        private SqlParameter[] parms;
        #endregion

        #region 礼品数据层操作
        /// <summary>
        /// 插入礼品信息（普通添加）
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <returns>bool</returns>
        public bool Insert(GiftInfo entity)
        {
            try
            {
                // Eight parameters are built; the insert text names every one except @RID.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_INSERT,
                    parms);
                // True when the insert affected a row.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.Insert(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 删除礼品信息
        /// </summary>
        /// <param name="rID">礼品ID</param>
        /// <returns>bool</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_DELETE,
                    parms);
                // False when no gift has that RID, since nothing is then deleted.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.Delete(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 修改礼品信息（普通修改）
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <returns>bool</returns>
        public bool Update(GiftInfo entity)
        {
            try
            {
                // All seven data columns, Add_Date and the running totals included, are
                // overwritten from the entity, so the caller must pass the current totals or they
                // are replaced.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_UPDATE,
                    parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.Update(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 修改礼品发布状态
        /// </summary>
        /// <param name="key">priKey</param>
        /// <param name="value">发布状态</param>
        /// <returns></returns>
        public bool UpdateReleaseStatus(string key, string value)
        {
            try
            {
                // int.Parse turns the key into the RID; a non-numeric key throws FormatException,
                // which the catch below wraps like a database error. The status is stored as the
                // given text.
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Is_Released",SqlDbType.VarChar,value),
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,int.Parse(key))
                    };
                int result = SQLHelper.ExecuteNonQuery(
                        PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                        CommandType.Text,
                        SQL_UPDATE_RELEASESTATUS,
                        parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.UpdateReleaseStatus(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 更新库存（只有在购物的时候才会更新库存，其他情况下，都只是直接修改库存）
        /// </summary>
        /// <param name="itemCode">Item_Code</param>
        /// <param name="quantity">库存变化度，一般情况下为负数</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public bool UpdateStockCount(string itemCode, decimal quantity, SqlTransaction trans)
        {
            try
            {
                // quantity is the change, not the new level: with a stock of 10, quantity -2
                // leaves 8 and quantity 5 leaves 15.
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode),
                        SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,quantity)
                    };
                // The transaction overload runs on the caller's connection and transaction;
                // nothing here commits or rolls back, so the caller must finish the transaction.
                int result = SQLHelper.ExecuteNonQuery(
                        trans,
                        CommandType.Text,
                        SQL_UPDATE_STOCKCOUNT,
                        parms);
                // Every row with that Item_Code is changed; false means no gift carries that code,
                // and the caller's transaction is still left open.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.UpdateStockCount(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 更新统计信息
        /// </summary>
        /// <param name="itemCode">Item_Code</param>
        /// <param name="orderTimes">订购次数，一般情况下为正数</param>
        /// <param name="orderQuantity">订购数量，一般情况下为正数</param>
        /// <param name="trans">事务</param>
        /// <returns></returns>
        public bool UpdateStatInfo(string itemCode, int orderTimes, decimal orderQuantity, SqlTransaction trans)
        {
            try
            {
                // Both totals move by the given amounts: orderTimes 1 and orderQuantity 3 raise
                // Total_Order_Times by 1 and Total_Order_Count by 3.
                parms = new SqlParameter[]{
                        SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode),
                        SQLHelper.MakeInParam("@Order_Times",SqlDbType.Int,orderTimes),
                        SQLHelper.MakeInParam("@Order_Count",SqlDbType.Decimal,orderQuantity)
                    };
                int result = SQLHelper.ExecuteNonQuery(
                        trans,
                        CommandType.Text,
                        SQL_UPDATE_STATINFO,
                        parms);
                // As with stock, the change stays pending until the caller commits the supplied
                // transaction.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.UpdateStatInfo(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <param name="itemCode">礼品代码</param>
        /// <returns></returns>
        public bool ExistsByItemCode(string itemCode)
        {
            bool result = false;
            try
            {
                // Uses the string overload of GetKeyParameter, which builds @Item_Code rather than
                // @RID.
                SqlParameter[] parms = GetKeyParameter(itemCode);
                SqlDataReader dr = SQLHelper.ExecuteReader(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_EXISTS_BY_ITEMCODE,
                    parms);
                // Any matching row makes the result true; the row's contents are not read.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.ExistsByItemCode(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 获取礼品信息实体
        /// </summary>
        /// <param name="rID">礼品ID</param>
        /// <returns>GiftInfo</returns>
        public GiftInfo GetEntity(int rID)
        {
            // Returned as is, carrying only constructor defaults, when no gift has that RID.
            GiftInfo entity = new GiftInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    SQL_GETENTITY,
                    parms);
                if (dr.Read())
                {
                    // Numeric and date columns go through Convert, which throws on a database
                    // NULL; that error is wrapped by the catch below. Item_Code and Is_Released
                    // use ToString, so a NULL there becomes an empty string.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
                    entity.Stock_Count = Convert.ToDecimal(dr["Stock_Count"]);
                    entity.Is_Released = dr["Is_Released"].ToString();
                    entity.Add_Date = Convert.ToDateTime(dr["Add_Date"]);
                    entity.Total_Order_Times = Convert.ToInt32(dr["Total_Order_Times"]);
                    entity.Total_Order_Count = Convert.ToDecimal(dr["Total_Order_Count"]);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.GetEntity(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 获取礼品信息列表(普通查询)
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件（不包含where）</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is treated as no filter so the checks and concatenation work on a real string.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterCheck = sqlFilter.ToUpper().Trim();
            // Upper-cased and trimmed so leading blanks or lower case do not hide a leading WHERE
            // or AND.
            if (sqlFilterCheck.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterCheck.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // SQL_GETLIST wraps the inner join of va_GiftShop_Gifts and va_Gifts on Item_Code in a
            // derived table T. It renames the shop gift's RID to ShopGiftID and its Cost_Points to
            // Cost_Points_OnShop beside the item's own columns. Filter and sort must therefore use
            // those output names. Gifts with no matching item row are left out by the inner join.
            string cmdText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // E.g. filter "Stock_Count>0" and orderBy "Add_Date DESC" give the wrapped select
                // followed by WHERE 1=1 AND Stock_Count>0 ORDER BY Add_Date DESC.
                cmdText = cmdText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText = cmdText + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString,
                    CommandType.Text,
                    cmdText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.GetDataList(...):" + ex.Message));
            }
        }

        /// <summary>
        /// 获取礼品信息列表(分页查询)
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">SQL查询条件（不包含where）</param>
        /// <param name="orderBy">排序</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterCheck = sqlFilter.ToUpper().Trim();
            if (sqlFilterCheck.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterCheck.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The whole list query in parentheses is passed as the table name, so the paging
            // procedure works over the joined rows, with ShopGiftID, the renamed shop-gift RID, as
            // key column.
            string tableName = "(" + SQL_GETLIST + ")";

            SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName),
                    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"ShopGiftID"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
                };
            try
            {
                // Connects through the ConnectionString member reached via DAOBase, not
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(
                        ConnectionString,
                        CommandType.StoredProcedure,
                        PRO_GETLIST,
                        parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.GetDataList(...):" + ex.Message));
            }
        }


        /// <summary>
        /// 获取礼品信息记录数
        /// </summary>
        /// <param name="sqlFilter">SQL查询条件（不包含where）</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The checks are inside the try block, so their exceptions come back wrapped with
                // the CODE_PATH prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterCheck = sqlFilter.ToUpper().Trim();
                if (sqlFilterCheck.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterCheck.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Writes the formatted text back into the instance field. The first call replaces
                // {0} with the parenthesised list query aliased t. Later calls on the same object
                // find no placeholder, so string.Format returns the text unchanged. E.g. filter
                // "Stock_Count>0" runs SELECT COUNT(*) FROM (<list query>) as t WHERE
                // Stock_Count>0.
                SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) yields an int, so the boxed scalar unboxes directly.
                return (int)SQLHelper.ExecuteScalar(
                    ConnectionString,
                    CommandType.Text,
                    cmdText
                    );
            }
            catch (Exception ex)
            {
                throw (new Exception(CODE_PATH + "Gift.GetDataListCnt(...):" + ex.Message));
            }
        }

        #endregion

        #region 参数化
        /// <summary>
        /// 根据实体信息生成SqlParameter[]
        /// </summary>
        /// <param name="entity">实体信息</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetParameters(GiftInfo entity)
        {
            // Parameters bind by name, so Insert and Update share this one array even though the
            // insert text has no @RID.
            return new SqlParameter[]{
               SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
               SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
               SQLHelper.MakeInParam("@Cost_Points",SqlDbType.Int,entity.Cost_Points),
               SQLHelper.MakeInParam("@Stock_Count",SqlDbType.Decimal,entity.Stock_Count),
               SQLHelper.MakeInParam("@Is_Released",SqlDbType.VarChar,entity.Is_Released),
               SQLHelper.MakeInParam("@Add_Date",SqlDbType.DateTime,entity.Add_Date),
               SQLHelper.MakeInParam("@Total_Order_Times",SqlDbType.Int,entity.Total_Order_Times),
               SQLHelper.MakeInParam("@Total_Order_Count",SqlDbType.Decimal,entity.Total_Order_Count)
            };
        }

        /// <summary>
        /// 生成关键KeyParameter
        /// </summary>
        /// <param name="itemCode">礼品代码</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetKeyParameter(string itemCode)
        {
            // Used by ExistsByItemCode to match on Item_Code.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)
             };
        }

        /// <summary>
        /// 生成关键KeyParameter
        /// </summary>
        /// <param name="rID">礼品ID</param>
        /// <returns>SqlParameter[]</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Used by Delete and GetEntity to match on RID.
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
             };
        }
        #endregion

    }
}
