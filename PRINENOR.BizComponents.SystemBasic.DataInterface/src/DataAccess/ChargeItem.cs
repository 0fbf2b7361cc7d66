/*
 * Reads records of a ChargeItems table, whose name gets a configured prefix, and returns them
 * either as a ChargeItemInfo object or as a DataTable. The entity lookups run a parameterized
 * SELECT and copy the first row through FillEntity. The list methods add caller-written filter and
 * sort text to fixed SQL strings. They run that SQL directly, inside a caller's transaction, or
 * through a paging stored procedure that takes the SQL as a derived table. Each count method pairs
 * with the paged list that uses the same row source, so callers can work out page totals.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.BizComponents.SystemBasic.DataInterface.DataAccess
{
    /// <summary>
    /// 充值项目字典 数据访问接口
    /// </summary>
    public class ChargeItem : DAOBase
    {
        #region Private attributes
        /// <summary>
        /// Prefix for the messages of wrapped exceptions: a failure in GetEntity surfaces as
        /// "DAL.ChargeItemDict.ChargeItemDict.GetEntity(...):" followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeItemDict.";
        /// <summary>
        /// Only GetDataList_With_Stock assigns this instance field; the other methods declare local
        /// arrays of the same name, which hide it.
        /// </summary>
        private SqlParameter[] parms;
        /// <summary>
        /// Static, so it is read once when the type is first initialized; every SQL string below is
        /// built from that value.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.FX.Core.Config.DBConfig.Tb_Prefix;
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItems WHERE RID=@RID";
        private string SQL_GETENTITY_BY_ITEMCODE = "SELECT * FROM " + Tb_Prefix + "ChargeItems WHERE Item_Code=@Item_Code";
        private string SQL_EXISTS_BY_CODE = "SELECT * FROM " + Tb_Prefix + "ChargeItems WHERE Item_Code=@Item_Code";
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItems WHERE Item_Name=@Item_Name";
        /// <summary>
        /// The join sits inside derived table T, so the WHERE and ORDER BY text appended later can
        /// use Category_Name like any item column; items whose Category_Code has no match still
        /// appear, with a null Category_Name.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM (SELECT dict.*,cat.Category_Name FROM " + Tb_Prefix + "ChargeItems dict LEFT JOIN " + Tb_Prefix + "ChargeItemCategories cat on dict.Category_Code=cat.Category_Code) AS T";
        /// <summary>
        /// {0} is filled with topNumber by String.Format; there is no category join here, so
        /// filters and sorts may only use ChargeItems columns.
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItems";
        /// <summary>
        /// Counts the ChargeItems table alone, so a filter passed to GetDataListCnt may only name
        /// ChargeItems columns, not the joined Category_Name.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItems";
        private string SQL_GETLIST_WITH_STOCK = "SELECT TOP {0} * FROM (SELECT d.* from va_ChargeItems d WHERE {1}) AS dict\r\nLEFT JOIN \r\n(SELECT s.RID as Stock_ID,s.Item_Code as Stock_Item_Code,s.Shop_Code as Stock_Shop_Code,ISNULL(s.Stock_Count,0) as Stock_Count FROM va_ChargeItem_Stock s WHERE s.Shop_Code=@Shop_Code) as stock\r\nON dict.Item_Code=stock.Stock_Item_Code";
        /// <summary>
        /// Gives one row per spec for items that have specs and one row for items that have none.
        /// Unique_Spec_Code falls back to the item code: item A with specs S1 and S2 yields rows S1
        /// and S2, and item B without specs yields one row B with a null Spec_Code.
        /// </summary>
        private string SQL_GETLIST_WITH_SPEC = "SELECT * FROM (SELECT dict.*,cat.Category_Name,isNull(spec.Spec_Code,dict.Item_Code) as Unique_Spec_Code,spec.Spec_Code,spec.Spec_Value FROM " + Tb_Prefix + "ChargeItems dict LEFT JOIN " + Tb_Prefix + "ChargeItemCategories cat on dict.Category_Code=cat.Category_Code LEFT JOIN " + Tb_Prefix + "ChargeItem_Specs spec on dict.RID=spec.ItemID) AS T";
        /// <summary>
        /// {0} receives the parenthesized spec query aliased T, so the count covers exactly the
        /// rows that GetDataList_With_Spec pages over.
        /// </summary>
        private string SQL_GETLIST_WITH_SPEC_CNT = "SELECT COUNT(*) FROM {0}";
        /// <summary>
        /// Name of the paging stored procedure, with the same table prefix; both paged methods call
        /// it with the same six parameters.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 实体管理
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="rID">流水ID</param>
        /// <returns>实体</returns>
        public ChargeItemInfo GetEntity(int rID)
        {
            // The entity is created before the query, so a missing row returns a
            // default-constructed object, never null; callers must inspect its fields to tell a
            // miss from a hit.
            ChargeItemInfo entity = new ChargeItemInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is copied; any further rows are left unread.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                // Only the message is kept, so callers receive a plain Exception instead of the
                // original type (for example SqlException) or its stack trace.
                throw new Exception(CODE_PATH + "ChargeItemDict.GetEntity(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// Same pattern as GetEntity, keyed on Item_Code. If several rows share a code, the row the
        /// server returns first wins; no match gives an empty entity.
        /// </summary>
        public ChargeItemInfo GetEntityByItemCode(string itemCode)
        {
            ChargeItemInfo entity = new ChargeItemInfo();

            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, itemCode)
				};
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_ITEMCODE, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetEntityByItemCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 实体赋值
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="dr">数据源</param>
        private void FillEntity(ChargeItemInfo entity, SqlDataReader dr)
        {
            // Every listed column must be in the reader, or the indexer throws. A DBNull becomes
            // an empty string through ToString, but Convert throws on DBNull for the int, decimal,
            // date and byte fields, so those columns must be non-null.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Item_Type = dr["Item_Type"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Input_Code = dr["Input_Code"].ToString();
            entity.Unit = dr["Unit"].ToString();
            entity.Price = Convert.ToDecimal(dr["Price"]);
            entity.Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
            entity.Item_Image = dr["Item_Image"].ToString();
            entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Category_Code = dr["Category_Code"].ToString();
            entity.Commision_Type = dr["Commision_Type"].ToString();
            entity.Commision_XS = Convert.ToDecimal(dr["Commision_XS"]);
            entity.Is_Support_SaleActivity = dr["Is_Support_SaleActivity"].ToString();
            entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
            entity.Is_Auto_StockManage = dr["Is_Auto_StockManage"].ToString();
            entity.Min_Level_Number = Convert.ToDecimal(dr["Min_Level_Number"]);
            entity.Max_Level_Number = Convert.ToDecimal(dr["Max_Level_Number"]);
            entity.Is_DeviceID_Enabled = dr["Is_DeviceID_Enabled"].ToString();
            entity.Is_Spec_Enabled = dr["Is_Spec_Enabled"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Member_Discount = Convert.ToDecimal(dr["Member_Discount"]);
            entity.Member_Price = Convert.ToDecimal(dr["Member_Price"]);
            entity.Status = dr["Status"].ToString();
            entity.Item_Desc = dr["Item_Desc"].ToString();
            // Convert.ToByte throws OverflowException for values outside 0–255, which matches the
            // TinyInt type that GetParameters uses for Stars.
            entity.Stars = Convert.ToByte(dr["Stars"]);
            entity.Order_Count = Convert.ToInt32(dr["Order_Count"]);
            entity.Comment_Count = Convert.ToInt32(dr["Comment_Count"]);
            entity.Haoping_Count = Convert.ToInt32(dr["Haoping_Count"]);
            entity.Chaping_Count = Convert.ToInt32(dr["Chaping_Count"]);
            entity.Share_Count = Convert.ToInt32(dr["Share_Count"]);
            entity.Is_Support_Comment = dr["Is_Support_Comment"].ToString();
            entity.Is_Support_Appointment = dr["Is_Support_Appointment"].ToString();
            entity.Is_ReleasedToPortal = dr["Is_ReleasedToPortal"].ToString();
            entity.Is_ReleasedToShop = dr["Is_ReleasedToShop"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
        }
        #endregion

        #region 返回系统表空类型DataTable
        /// <summary>
        /// 获取符合过滤条件的充值项目字典列表
        /// </summary>
        /// <remarks>例：
        ///		GetDataList("Status = '1' and Item_Name like'%abc%'", "Category_Code desc")
        ///		将返回状态为启用的所有名称中含有“abc”字符串的充值项目字典，并按类别编号降序排列。
        /// </remarks>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字段信息</param>
        /// <returns>符合过滤条件的充值项目字典列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //==========参数sqlFilter合法性检查=========开始
            sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
            // The check uses an upper-cased, trimmed copy, so " where x" and "And x" are both
            // rejected; the original, untrimmed text is what gets appended. The method supplies
            // "WHERE 1=1 AND" itself, so a leading keyword would be doubled.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==========参数sqlFilter合法性检查=========结束

            string sql = SQL_GETLIST;
            // An empty or null filter adds no WHERE, so all rows of T are returned.
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // Example: "Status='1'" produces "SELECT * FROM (...) AS T WHERE 1=1 AND
                // Status='1'", and the filter can use Category_Name.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended as written, after the WHERE; leaving it empty leaves the row
                // order to the server.
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                // The query yields one result set, so Tables[0] holds all rows; when nothing
                // matches, it is an empty table that still has its columns.
                return SQLHelper.ExecuteDataset(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// Same SQL as the overload above, but run on the connection of the given transaction, so
        /// it sees that transaction's uncommitted changes. The caller keeps ownership of the
        /// commit, the rollback and the connection.
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy,SqlTransaction trans)
        {
            //==========参数sqlFilter合法性检查=========开始
            sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==========参数sqlFilter合法性检查=========结束

            string sql = SQL_GETLIST;
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                // Errors here are wrapped the same way; the transaction is neither committed nor
                // rolled back by this method.
                return SQLHelper.ExecuteDataset(trans, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取[分页]符合过滤条件的充值项目字典列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>		
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字段信息</param>
        /// <returns>[分页]符合过滤条件的充值项目字典列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //==========参数sqlFilter合法性检查=========开始
            sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==========参数sqlFilter合法性检查=========结束

            string tableName = "(" + SQL_GETLIST + ")";

            // The whole joined query goes in parenthesized as @TableName for the procedure to use
            // as a derived table. The filter is passed without WHERE, matching the validation
            // above. RID is named as the key field because each row of T is one item.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar , sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};

            try
            {
                // Uses the ConnectionString from DAOBase, while the non-paged methods read
                // DBConfig.ConnectionString directly.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据过滤条件获取充值项目字典总记录数
        /// </summary>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <returns>充值项目字典总记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the validation sits inside the try, so its errors reach callers with the
            // CODE_PATH prefix, unlike in the list methods, where the validation message comes
            // through unwrapped.
            try
            {
                //==========参数sqlFilter合法性检查=========开始
                sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                //==========参数sqlFilter合法性检查=========结束

                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    // Example: "Status='1'" becomes "WHERE Status='1'", giving "SELECT COUNT(*)
                    // FROM <prefix>ChargeItems WHERE Status='1'"; an empty filter counts every
                    // row.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // ExecuteScalar returns an object; the unboxing cast works because SQL Server's
                // COUNT(*) yields an int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataListCnt(...):" + ex.Message);
            }
        }


        #endregion

        #region other

        /// <summary>
        /// 获取充值项目记录的SqlParameter数组
        /// </summary>
        /// <param name="entity">信息实体</param>
        /// <returns>SqlParameter数组</returns>
        private SqlParameter[] GetParameters(ChargeItemInfo entity)
        {
            // Parameter names and SQL types mirror the columns that FillEntity reads: decimals for
            // the money and level fields, TinyInt for Stars and Int for the counters.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar, entity.Item_Type),
				SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code),
				SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name),
				SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code),
				SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar, entity.Unit),
				SQLHelper.MakeInParam("@Price", SqlDbType.Decimal, entity.Price),
				SQLHelper.MakeInParam("@Purchase_Price", SqlDbType.Decimal, entity.Purchase_Price),
				SQLHelper.MakeInParam("@Item_Image", SqlDbType.VarChar, entity.Item_Image),
				SQLHelper.MakeInParam("@Create_Date", SqlDbType.DateTime, entity.Create_Date),
				SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name),
				SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar, entity.Category_Code),
				SQLHelper.MakeInParam("@Commision_Type", SqlDbType.VarChar, entity.Commision_Type),
				SQLHelper.MakeInParam("@Commision_XS", SqlDbType.Decimal, entity.Commision_XS),
				SQLHelper.MakeInParam("@Is_Support_SaleActivity", SqlDbType.VarChar, entity.Is_Support_SaleActivity),
				SQLHelper.MakeInParam("@Is_SysDefine", SqlDbType.VarChar, entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Is_Auto_StockManage", SqlDbType.VarChar, entity.Is_Auto_StockManage),
				SQLHelper.MakeInParam("@Min_Level_Number", SqlDbType.Decimal, entity.Min_Level_Number),
				SQLHelper.MakeInParam("@Max_Level_Number", SqlDbType.Decimal, entity.Max_Level_Number),
				SQLHelper.MakeInParam("@Is_DeviceID_Enabled", SqlDbType.VarChar, entity.Is_DeviceID_Enabled),
				SQLHelper.MakeInParam("@Is_Spec_Enabled", SqlDbType.VarChar, entity.Is_Spec_Enabled),
				SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark),
				SQLHelper.MakeInParam("@Member_Discount", SqlDbType.Decimal, entity.Member_Discount),
				SQLHelper.MakeInParam("@Member_Price", SqlDbType.Decimal, entity.Member_Price),
				SQLHelper.MakeInParam("@Status", SqlDbType.VarChar, entity.Status),
				SQLHelper.MakeInParam("@Item_Desc", SqlDbType.VarChar, entity.Item_Desc),
				SQLHelper.MakeInParam("@Stars", SqlDbType.TinyInt, entity.Stars),
				SQLHelper.MakeInParam("@Order_Count", SqlDbType.Int, entity.Order_Count),
				SQLHelper.MakeInParam("@Comment_Count", SqlDbType.Int, entity.Comment_Count),
				SQLHelper.MakeInParam("@Haoping_Count", SqlDbType.Int, entity.Haoping_Count),
				SQLHelper.MakeInParam("@Chaping_Count", SqlDbType.Int, entity.Chaping_Count),
				SQLHelper.MakeInParam("@Share_Count", SqlDbType.Int, entity.Share_Count),
				SQLHelper.MakeInParam("@Is_Support_Comment", SqlDbType.VarChar, entity.Is_Support_Comment),
				SQLHelper.MakeInParam("@Is_Support_Appointment", SqlDbType.VarChar, entity.Is_Support_Appointment),
				SQLHelper.MakeInParam("@Is_ReleasedToPortal", SqlDbType.VarChar, entity.Is_ReleasedToPortal),
				SQLHelper.MakeInParam("@Is_ReleasedToShop", SqlDbType.VarChar, entity.Is_ReleasedToShop),
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code)  
			};
            return parms;
        }

        /// <summary>
        /// 获取Key的SqlParameter数组
        /// </summary>
        /// <param name="rID">流水ID</param>
        /// <returns>SqlParameter数组</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Supplies the @RID value that SQL_GETENTITY expects.
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};
            return parms;
        }

        /// <summary>
        /// 获取符合过滤条件的EntityGroupt TopN列表
        /// </summary>
        /// <remarks>例：
        ///		GetTopXDataList(10, "Status = '1' and Item_Name like'%abc%'", "Category_Code desc")
        ///		将返回状态为启用的所有名称中含有“abc”字符串的前10条充值项目字典，并按类别编号降序排列。
        /// </remarks>
        /// <param name="topNumber">前N条数据</param>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字段信息</param>
        /// <returns>符合过滤条件的EntityGroup TopN列表</returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
        {
            //==========参数sqlFilter合法性检查=========开始
            sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
            // Same validation as GetDataList; the filter must not start with WHERE or AND.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==========参数sqlFilter合法性检查=========结束

            string sql = String.Format(SQL_GET_TOPX_LIST, topNumber.ToString());

            // Example: topNumber 10 with "Status='1'" gives "SELECT TOP 10 * FROM
            // <prefix>ChargeItems WHERE 1=1 AND Status='1'". A topNumber of 0 returns an empty
            // table, and a negative value fails on the server and comes back wrapped.
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            // TOP is applied after ORDER BY, so with an orderBy the first N rows in that order are
            // returned; without it, the server decides which N rows come back.
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }

            try
            {
                return SQLHelper.ExecuteDataset(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取符合过滤条件的Entity TopN列表
        /// </summary>
        /// <remarks>例：
        ///		GetDataList_With_Stock(10,"", "Remark desc")
        /// </remarks>
        /// <param name="topNumber">前N条数据</param>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字段信息</param>
        /// <returns>符合过滤条件的EntityGroup TopN列表</returns>
        public DataTable GetDataList_With_Stock(int topNumber, string rangeLimitSQL, string localShopCode, string sqlFilter, string orderBy)
        {
            //==========参数sqlFilter合法性检查=========开始
            sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==========参数sqlFilter合法性检查=========结束

            string sql = String.Format(SQL_GETLIST_WITH_STOCK, topNumber.ToString(), rangeLimitSQL);

            // This WHERE comes after the join, so the filter can use item columns and the Stock_
            // columns, for example "Stock_Count < 5".
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }

            // A null shop code is sent as an empty string, so the parameter always has a value;
            // the join then matches only stock rows whose Shop_Code is empty.
            parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, localShopCode ?? String.Empty)
			};

            try
            {
                return SQLHelper.ExecuteDataset(PRINENOR.FX.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Stock(...):" + ex.Message);
            }
        }

        #region 带规格信息的列表查询功能
        /// <summary>
        /// 获取[分页]符合过滤条件的充值项目字典列表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>		
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字段信息</param>
        /// <returns>[分页]符合过滤条件的充值项目字典列表</returns>
        public DataTable GetDataList_With_Spec(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //==========参数sqlFilter合法性检查=========开始
            sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            //==========参数sqlFilter合法性检查=========结束

            string tableName = "(" + SQL_GETLIST_WITH_SPEC + ")";

            // An item with several specs repeats its RID on each of its rows, so the procedure
            // gets Unique_Spec_Code as the per-row key instead of RID.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar , sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"Unique_Spec_Code"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};

            try
            {
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Spec(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据过滤条件获取充值项目字典总记录数
        /// </summary>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <returns>充值项目字典总记录数</returns>
        public int GetDataList_With_Spec_Cnt(string sqlFilter)
        {
            try
            {
                //==========参数sqlFilter合法性检查=========开始
                sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                //==========参数sqlFilter合法性检查=========结束

                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Example: "Status='1'" gives "SELECT COUNT(*) FROM (<spec query>) AS T WHERE
                // Status='1'". Spec rows are counted, not items, so an item with two specs counts
                // as 2, which matches the rows that GetDataList_With_Spec pages over.
                string sql = String.Format(SQL_GETLIST_WITH_SPEC_CNT, "(" + SQL_GETLIST_WITH_SPEC + ") AS T") + " " + sqlFilter;
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Spec_Cnt(...):" + ex.Message);
            }
        }
        #endregion
        #endregion
    }
}
