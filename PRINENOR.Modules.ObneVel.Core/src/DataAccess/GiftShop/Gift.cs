/*
 * Maintains the prefixed GiftShop_Gifts rows, which link an Item_Code to its point cost, stock
 * count, release flag and running order totals, and maps them to GiftInfo entities through
 * SQLHelper. Insert, Update, Delete, UpdateReleaseStatus and GetEntity work on one row by RID and
 * open their own connection. UpdateStockCount and UpdateStatInfo instead add deltas to every row
 * with a given Item_Code inside the caller's SqlTransaction. Listing and counting run over
 * SQL_GETLIST, which joins the shop rows to va_Gift_Dict: it is either filtered as plain text,
 * handed whole to the paging stored procedure, or wrapped in COUNT(*). Failures in each try block
 * are rethrown with CODE_PATH and the method name as the message prefix.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model.GiftShop;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop
{
    /// <summary>
    /// 兑换中心，礼品信息数据存取类
    /// </summary>
	public class Gift:DAOBase
	{

        #region 构造方法及成员


        /// <summary>
        /// Start of every rethrown error message in this class, e.g.
        /// "DAL.GiftShop.Gift.Insert(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftShop.";

        /// <summary>
        /// Read once at type initialization; the single-row SQL texts and the procedure name are
        /// built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Instance field that Insert, Update and the three partial updates overwrite, and that the
        /// unpaged GetDataList passes as its parameter list. Delete, the lookups and the paged list
        /// declare local arrays of the same name instead.
        /// </summary>
        private SqlParameter[] parms;
        #region SQL语句

        /// <summary>
        /// RID is not written here; every other column comes from GetParameters.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "GiftShop_Gifts(Item_Code,Cost_Points,Stock_Count,Is_Released,Add_Date,Total_Order_Times,Total_Order_Count)VALUES(@Item_Code,@Cost_Points,@Stock_Count,@Is_Released,@Add_Date,@Total_Order_Times,@Total_Order_Count)";
        
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "GiftShop_Gifts WHERE RID=@RID";
        
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "GiftShop_Gifts SET Item_Code=@Item_Code,Cost_Points=@Cost_Points,Stock_Count=@Stock_Count,Is_Released=@Is_Released,Add_Date=@Add_Date,Total_Order_Times=@Total_Order_Times,Total_Order_Count=@Total_Order_Count WHERE RID=@RID";

        private string SQL_UPDATE_RELEASESTATUS = "UPDATE " + Tb_Prefix + "GiftShop_Gifts SET Is_Released=@Is_Released WHERE RID=@RID";

        private string SQL_UPDATE_STOCKCOUNT = "UPDATE " + Tb_Prefix + "GiftShop_Gifts SET STOCK_COUNT=STOCK_COUNT+@QUANTITY WHERE Item_Code=@Item_Code";

        /// <summary>
        /// Adds to both running totals rather than replacing them. Like the stock update, it
        /// touches every row with the given Item_Code.
        /// </summary>
        private string SQL_UPDATE_STATINFO = "UPDATE " + Tb_Prefix + "GiftShop_Gifts SET Total_Order_Times=Total_Order_Times+@Order_Times,Total_Order_Count=Total_Order_Count+@Order_Count WHERE Item_Code=@Item_Code";
        
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "GiftShop_Gifts WHERE RID=@RID";

        /// <summary>
        /// Looks up by Item_Code; ExistsByItemCode only checks whether any such row exists.
        /// </summary>
        private string SQL_EXISTS_BY_ITEMCODE = "SELECT * FROM " + Tb_Prefix + "GiftShop_Gifts WHERE Item_Code=@Item_Code";

        /// <summary>
        /// The join is wrapped as derived table T, so filters and ORDER BY text appended later can
        /// name the aliases ShopGiftID and Cost_Points_OnShop next to the dictionary columns taken
        /// through i.*.
        /// </summary>
        private string SQL_GETLIST = @"SELECT * FROM (
SELECT shopgift.RID as ShopGiftID,
shopgift.Cost_Points as Cost_Points_OnShop,
shopgift.Stock_Count,
shopgift.Is_Released,
shopgift.Add_Date,
shopgift.Total_Order_Times,
shopgift.Total_Order_Count,i.* 
FROM va_GiftShop_Gifts shopgift 
INNER JOIN va_Gift_Dict i 
on shopgift.Item_Code=i.Item_Code) AS T";

        /// <summary>
        /// The {0} placeholder is filled in by GetDataListCnt with the join from SQL_GETLIST.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM {0}";

        /// <summary>
        /// Paging procedure name, prefixed like the tables; only the paged GetDataList uses it.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #endregion

        public Gift()
        {
            
        }


        #region 公共方法

		#region 添加、删除、更新

        public bool Insert(GiftInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // Opens its own connection from DBConfig.ConnectionString; no transaction is
                // involved.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);

                // True when at least one row was inserted.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                // The new exception keeps only the caught message text, not the caught exception
                // itself.
                throw new Exception(CODE_PATH + "Gift.Insert(...):" + ex.Message);
            }
        }

        public bool Delete(int rID)
        {
            try
            {
                // The int overload of GetKeyParameter is chosen here, giving the @RID parameter
                // that SQL_DELETE expects.
                SqlParameter[] parms = GetKeyParameter(rID);

                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                // False when no shop gift has this RID.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.Delete(...):" + ex.Message);
            }
        }

        public bool Update(GiftInfo entity)
        {
            try
            {
                parms = GetParameters(entity);

                // Example: an entity with RID 3 overwrites all other columns of row 3; RID 0
                // matches nothing and returns false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定礼品的发布状态
        /// </summary>
        /// <param name="key">RID</param>
        /// <param name="value">Y/N,开启与关闭</param>
        /// <returns></returns>
        public bool UpdateReleaseStatus(string key, string value)
        {
            try
            {
                parms = new SqlParameter[] {
                    SQLHelper.MakeInParam("@Is_Released",SqlDbType.VarChar,value),    
				    SQLHelper.MakeInParam("@RID",SqlDbType.Int,int.Parse(key))   
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_RELEASESTATUS, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.UpdateReleaseStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定礼品的库存数量
        /// </summary>
        /// <param name="itemCode"></param>
        /// <param name="quantity">要增加或减少的库存数量，增加为正数，减少为负数</param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateStockCount(string itemCode, decimal quantity, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[] {
                            SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode),
                            SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,quantity)
                };
                // Runs on trans, so the stock change commits or rolls back with the caller's other
                // statements, such as a stock-book insert in the same transaction.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_STOCKCOUNT, parms);

                // False when no shop gift has this Item_Code, so the caller can tell that nothing
                // was adjusted. Example: a stock of 10 with quantity -3 leaves 7 and returns true.
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.UpdateStockCount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新指定礼品的订购统计信息
        /// </summary>
        /// <param name="itemCode"></param>
        /// <param name="orderTimes">订购次数</param>
        /// <param name="orderQuantity">订购数量</param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateStatInfo(string itemCode, int orderTimes, decimal orderQuantity, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[] {
                            SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode),
                            SQLHelper.MakeInParam("@Order_Times",SqlDbType.Int,orderTimes),
                            SQLHelper.MakeInParam("@Order_Count",SqlDbType.Decimal,orderQuantity)
                };
                // Example: with totals of 5 order times and 12 units, orderTimes 1 and
                // orderQuantity 2.5 leave 6 and 14.5; this runs on the caller's transaction like
                // UpdateStockCount.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_STATINFO, parms);

                return rowsAffected > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.UpdateStatInfo(...):" + ex.Message);
            }
        }

		#endregion

		#region 查询
       
        public bool ExistsByItemCode(string itemCode)
        {
            bool exists = false;

            try
            {
                // The string overload of GetKeyParameter is chosen by the argument type, producing
                // @Item_Code for SQL_EXISTS_BY_ITEMCODE.
                SqlParameter[] parms = GetKeyParameter(itemCode);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ITEMCODE, parms);

                // Any matching row makes this true; the selected columns are never read.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.ExistsByItemCode(...):" + ex.Message);
            }
        }

        public GiftInfo GetEntity(int rID)
        {
            // Created before the query, so an unknown RID returns an entity with default values
            // (RID 0) rather than null.
            GiftInfo entity = new GiftInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (dr.Read())
                {
                    // Convert.ToInt32, ToDecimal and ToDateTime throw when a column is DBNull,
                    // which surfaces as the wrapped GetEntity exception; Is_Released and Item_Code
                    // become "" when NULL.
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
                throw new Exception(CODE_PATH + "Gift.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通用列表查询方法，根据条件检索定点礼品列表集；
        /// 查询结果通过不分页的SQL Select实现；
        /// 基于传入的过滤条件及排序表达式获取满足条件的数据结果集；[参数sqlFilter请不要包含"WHERE"关键字，参考：sqlFilter="Item_Code = '444'"]
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList( string sqlFilter,string orderBy)
        {
           

            // A null filter means no WHERE clause.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

            // After ToUpper and Trim, a filter beginning with WHERE or AND is rejected, because
            // the method adds " WHERE 1=1 AND " itself.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // Thrown before the try block, so this message reaches the caller without the
                // CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string strGetData = SQL_GETLIST;

            if (!String.IsNullOrEmpty(sqlFilter))
                strGetData += " WHERE 1=1 AND " + sqlFilter;
            if (!String.IsNullOrEmpty(orderBy))
                strGetData += " ORDER BY " + orderBy;

            try
            {

                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strGetData, parms);

                // The SELECT produces a single result set, which is returned as the first table.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetDataList(...):" + ex.Message);
            }


        }

        /// <summary>
        /// 通用列表查询方法，根据条件检索定点礼品列表集；
        /// 查询结果通过分页的存储过程实现；
        /// 基于传入的过滤条件及排序表达式获取满足条件的数据结果集；[参数sqlFilter请不要包含"WHERE"关键字，参考：sqlFilter="Item_Code = '444'"]
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize,string sqlFilter, string orderBy)
        {


            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }

            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The whole join is passed as the table expression in parentheses, i.e. "(SELECT *
            // FROM (...) AS T)", instead of a table name.
            string tableName = "(" + SQL_GETLIST + ")";
            SqlParameter[] parms = new SqlParameter[] {
                                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName),   
                                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),   
                                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"ShopGiftID"),   
                                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),   
                                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),   
                                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)   
                                                        
            };
           
            try
            {

                // Uses ConnectionString, not the DBConfig.ConnectionString used by the unpaged
                // overload.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetDataList(...):" + ex.Message);
            }


        }

        /// <summary>
        /// 通用列表查询方法，根据条件检索定点礼品列表需包含的总记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {


            try
            {

                // The checks sit inside the try block here, so a rejected filter comes back
                // wrapped with the GetDataListCnt prefix.
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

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
                    // No "1=1 AND" is used; the WHERE clause is applied to the derived table t.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // The result is stored back into the field. Once {0} has been replaced there is no
                // placeholder left, and string.Format returns the text unchanged, so later calls
                // reuse the same count query.
                SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
                // Example: filter "Is_Released='Y'" gives "SELECT COUNT(*) FROM (SELECT * FROM
                // (...) AS T) as t WHERE Is_Released='Y'".
                string sqlCnt = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an int, which the cast unboxes directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlCnt);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetDataListCnt(...):" + ex.Message);
            }


        }
        #endregion

        #endregion


        #region 私有方法


        private SqlParameter[] GetParameters(GiftInfo entity)
        {
            // One parameter per column plus @RID, so the same array serves INSERT (whose text has
            // no @RID) and UPDATE (where @RID is the WHERE key).
            SqlParameter[] parms = {
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),    
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),  

				SQLHelper.MakeInParam("@Cost_Points",SqlDbType.Int,entity.Cost_Points),    
				SQLHelper.MakeInParam("@Stock_Count",SqlDbType.Decimal,entity.Stock_Count),    
				SQLHelper.MakeInParam("@Is_Released",SqlDbType.VarChar,entity.Is_Released),    
				SQLHelper.MakeInParam("@Add_Date",SqlDbType.DateTime,entity.Add_Date),    
				SQLHelper.MakeInParam("@Total_Order_Times",SqlDbType.Int,entity.Total_Order_Times),    
				SQLHelper.MakeInParam("@Total_Order_Count",SqlDbType.Decimal,entity.Total_Order_Count)    	
		        };

            return parms;
        }

        /// <summary>
        /// Overload for lookups by Item_Code, used by ExistsByItemCode.
        /// </summary>
        private SqlParameter[] GetKeyParameter(string itemCode)
        {
            SqlParameter[] parms = { 
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)
				};
            return parms;
        }

        /// <summary>
        /// Overload for lookups by RID, used by Delete and GetEntity.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = { 
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
				};
            return parms;
        }

        #endregion		
    }
}
