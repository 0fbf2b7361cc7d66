/*
 * Reads and writes gift rows in the prefixed Gifts table, keyed by the integer RID, and lists them
 * with their category name or with per-shop stock. Writes and single-row reads bind values through
 * GetParameters, GetKeyParameter or inline arrays and run one of the SQL text fields declared at
 * the end of the class. List reads append caller-written filter and order text to a base SELECT,
 * or pass it to the paging stored procedure. FillEntity is the one mapping from a reader row to
 * GiftInfo. Insert, Update, UpdateStatus, UpdateColumn_IsAutoStockManage and ConvertToGlobal store
 * their array in the parms field, which the transaction overload of GetDataList and
 * GetTopXDataList pass along with their queries.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
    /// <summary>
    /// The statement texts are instance fields declared at the end of the class. Their position
    /// does not matter, since they depend only on the static Tb_Prefix, which is set before any
    /// instance field initializer runs.
    /// </summary>
    public class Gift : DAOBase
    {
        /// <summary>
        /// Start of every rethrown message, e.g. "DAL.GiftDict.GiftDict.Insert(...):" followed by
        /// the original message text; the original exception is not attached as inner exception.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftDict.";
        /// <summary>
        /// Read from DBConfig once, when the class is first used; each instance builds its SQL
        /// strings from this value at construction.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Null until a write method runs. It then holds that call's array until the next write,
        /// and is also handed as query parameters by GetDataList(sqlFilter, orderBy, trans) and
        /// GetTopXDataList.
        /// </summary>
        private SqlParameter[] parms = null;

        //插入
        public bool Insert(PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo entity)
        {
            try
            {
                // GetParameters also supplies @RID, but SQL_INSERT does not reference it, so
                // entity.RID is not stored by an insert.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when at least one row was inserted; SQL errors come back as the wrapped
                // exception, not as false.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Insert(...):" + ex.Message);
            }
        }


        //删除
        public bool Delete(int rID)
        {
            try
            {
                // A local array that shadows the parms field, so Delete leaves the field as it
                // was.
                SqlParameter[] parms = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Delete(...):" + ex.Message);
            }
        }

        //修改
        public bool Update(PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo entity)
        {
            try
            {
                // Same array as Insert. Here @RID selects the row and every other column,
                // Create_Date and Shop_Code included, is overwritten from the entity.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no gift has that RID.
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改礼品状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateStatus(string key, string value)
        {
            try
            {
                // int.Parse runs inside the try, so a non-numeric key such as "abc" throws
                // FormatException and a null key ArgumentNullException. Either is rethrown with
                // the UpdateStatus prefix.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Status" , SqlDbType.VarChar  , value)
					,SQLHelper.MakeInParam("@RID"   , SqlDbType.Int , int.Parse(key))
                };
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_STATUS, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.UpdateStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改字段：是否自动处理礼品库存
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool UpdateColumn_IsAutoStockManage(string key, string value)
        {
            try
            {
                // value is stored in Is_Auto_StockManage as VarChar text, exactly as given; key
                // must parse as the integer RID.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Value" , SqlDbType.VarChar  , value)
					,SQLHelper.MakeInParam("@RID"   , SqlDbType.Int , int.Parse(key))
                };
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_ISSTOCKMANAGE, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.UpdateColumn_IsAutoStockManage(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按编码查询是否存在
        /// </summary>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public bool ExistsByCode(string itemCode)
        {
            bool result = false;
            try
            {
                // Any row with this Item_Code counts as existing; only the first Read result is
                // used.
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Item_Code"  , SqlDbType.VarChar , itemCode),
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_CODE, parms);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByCode(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 按名查询是否存在
        /// </summary>
        /// <param name="item_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string item_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Item_Name"  , SqlDbType.VarChar , item_Name),
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                // Exact match on Item_Name, so case sensitivity follows the column's collation.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.ExistsByName(...):" + ex.Message);
            }
        }

        //查询实体对象
        public PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo GetEntity(int rID)
        {
            // Created before the query, so an unknown RID returns an entity as constructed rather
            // than null.
            PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo entity = new PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntity(...):" + ex.Message);
            }
        }

        //按编码查询对象
        public PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo GetEntityByCode(string itemCode)
        {
            PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo entity = new PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo();
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Item_Code"  , SqlDbType.VarChar , itemCode),
                };
                // If several gifts share an Item_Code, only the first row returned is mapped.
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_CODE, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetEntityByCode(...):" + ex.Message);
            }
        }

        //填充实体对象
        private void FillEntity(PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo entity, SqlDataReader dr)
        {
            // RID, Purchase_Price, Create_Date and Cost_Points go through Convert, which throws
            // InvalidCastException on DBNull; the calling method wraps it. String columns read
            // DBNull as an empty string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Item_Type = dr["Item_Type"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Input_Code = dr["Input_Code"].ToString();
            entity.Unit = dr["Unit"].ToString();
            entity.Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
            entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Category_Code = dr["Category_Code"].ToString();
            entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
            entity.Item_Image = dr["Item_Image"].ToString();
            entity.Is_Auto_StockManage = dr["Is_Auto_StockManage"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Status = dr["Status"].ToString();
            entity.Item_Desc = dr["Item_Desc"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
        }

        //获取集合列表
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty so the prefix checks below can run.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter is appended after "WHERE 1=1 AND", so a leading WHERE or AND would repeat
            // the keyword. The test is a prefix match on trimmed upper-case text. The throws are
            // outside the try and carry no method prefix.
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
                // SQL_GETLIST wraps the category join in derived table T, so filter and order name
                // T's columns without aliases, Category_Name included. For example, filter
                // "Category_Name='x'" gives SELECT * FROM (...) AS T WHERE 1=1 AND
                // Category_Name='x'.
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            //排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sqlText);
                // Only the first table of the returned DataSet is handed back.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取礼品资料集合（事务版）
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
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
            string sqlText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            //排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }
            try
            {
                // Runs on the transaction's connection and passes this.parms, which is null or the
                // array from the most recent write call on this instance.
                DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(trans, CommandType.Text, sqlText, this.parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="currPage"></param>
        /// <param name="pageSize"></param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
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
            // The whole joined SELECT, in parentheses, is passed as the table name, so the
            // procedure reads the derived table with Category_Name. Filter and order go to it as
            // raw text, without the WHERE and ORDER BY keywords.
            string tableName = "(" + SQL_GETLIST + ")";
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName" 	        , SqlDbType.VarChar 	, tableName)
				,SQLHelper.MakeInParam("@SqlFilter" 	        , SqlDbType.VarChar 	, sqlFilter)
				,SQLHelper.MakeInParam("@KeyFieldName"      , SqlDbType.VarChar 	, "RID")
				,SQLHelper.MakeInParam("@OrderBy"		    , SqlDbType.VarChar     , orderBy)
				,SQLHelper.MakeInParam("@PageIndex" 	        , SqlDbType.Int 	    , currPage)
				,SQLHelper.MakeInParam("@PageSize"	        , SqlDbType.Int     	, pageSize)
			};
            try
            {
                // Uses the ConnectionString member rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataList(...):" + ex.Message);
            }
        }

        //获取列表信息数量
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // The prefix checks are inside the try here, so their messages get the
                // GetDataListCnt prefix.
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
                    // No "1=1" here, and the count runs on the Gifts table itself, not the
                    // category join that GetDataList reads. Filter "Status='1'" gives SELECT
                    // COUNT(*) FROM <prefix>Gifts WHERE Status='1'.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlText = SQL_GETLIST_CNT + " " + sqlFilter;
                // T-SQL COUNT(*) returns int, so the unboxing cast matches the scalar's type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Serves both Insert and Update. RID and Cost_Points are sent as Int, Purchase_Price as
        /// Decimal and Create_Date as DateTime; the other fourteen fields are sent as VarChar.
        /// </summary>
        private SqlParameter[] GetParameters(PRINENOR.BizComponents.SystemBasic.Entities.Models.GiftInfo entity)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID"  	 , SqlDbType.Int 	, entity.RID)
				,SQLHelper.MakeInParam("@Item_Type"  	 , SqlDbType.VarChar	, entity.Item_Type)
				,SQLHelper.MakeInParam("@Item_Code"  	 , SqlDbType.VarChar	, entity.Item_Code)
				,SQLHelper.MakeInParam("@Item_Name"  	 , SqlDbType.VarChar	, entity.Item_Name)
				,SQLHelper.MakeInParam("@Input_Code"  	 , SqlDbType.VarChar	, entity.Input_Code)
				,SQLHelper.MakeInParam("@Unit"  	 , SqlDbType.VarChar	, entity.Unit)
				,SQLHelper.MakeInParam("@Purchase_Price"  	 , SqlDbType.Decimal	, entity.Purchase_Price)
				,SQLHelper.MakeInParam("@Create_Date"  	 , SqlDbType.DateTime	, entity.Create_Date)
				,SQLHelper.MakeInParam("@Operator_Code"  	 , SqlDbType.VarChar	, entity.Operator_Code)
				,SQLHelper.MakeInParam("@Operator_Name"  	 , SqlDbType.VarChar	, entity.Operator_Name)
				,SQLHelper.MakeInParam("@Category_Code"  	 , SqlDbType.VarChar	, entity.Category_Code)
				,SQLHelper.MakeInParam("@Cost_Points"  	 , SqlDbType.Int	, entity.Cost_Points)
				,SQLHelper.MakeInParam("@Item_Image"  	 , SqlDbType.VarChar	, entity.Item_Image)
				,SQLHelper.MakeInParam("@Is_Auto_StockManage"  	 , SqlDbType.VarChar	, entity.Is_Auto_StockManage)
				,SQLHelper.MakeInParam("@Remark"  	 , SqlDbType.VarChar	, entity.Remark)
				,SQLHelper.MakeInParam("@Status"  	 , SqlDbType.VarChar	, entity.Status)
				,SQLHelper.MakeInParam("@Item_Desc"  	 , SqlDbType.VarChar	, entity.Item_Desc)
				,SQLHelper.MakeInParam("@Shop_Code"  	 , SqlDbType.VarChar	, entity.Shop_Code)};
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
        }

        /// <summary>
        /// 获取前X条信息（按条件查询）
        /// </summary>
        /// <param name="topNumber">前几条</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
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
            // topNumber 10 gives SELECT TOP 10 * FROM <prefix>Gifts, which reads Gifts alone
            // without the category join. A topNumber of 0 returns no rows, and a negative one is
            // rejected by SQL Server.
            string sqlText = string.Format(SQL_GET_TOPX_LIST, topNumber.ToString());
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            //排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                // With an ORDER BY, TOP takes the first N rows in that order; without one, which N
                // rows come back is not defined.
                sqlText += " ORDER BY " + orderBy;
            }
            try
            {
                // Sends this.parms as well: null, or the array left by the most recent write call
                // on this instance.
                DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sqlText, this.parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.GetTopXDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取礼品列表（查询出库存数字）
        /// </summary>
        /// <param name="topNumber">前几条</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList_With_Stock(int topNumber,string rangeLimitSQL,string localShopCode, string sqlFilter, string orderBy)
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
            // topNumber 20 and rangeLimitSQL "1=1" give SELECT TOP 20 * FROM (SELECT d.* from
            // va_Gifts d WHERE 1=1) AS dict LEFT JOIN (...) as stock. rangeLimitSQL must be a
            // complete predicate on alias d, since it fills the inner WHERE. These view names
            // carry no Tb_Prefix.
            string sqlText = string.Format(SQL_GETLIST_WITH_STOCK,topNumber.ToString(),rangeLimitSQL);
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter follows the join's ON clause, so it may name columns of dict or of
                // stock, such as Stock_Count or Stock_Shop_Code.
                sqlText += " WHERE 1=1 AND " + sqlFilter;
            }
            //排序
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlText += " ORDER BY " + orderBy;
            }
            try
            {
                // Only the shop code is bound; a null localShopCode becomes "" so the query still
                // runs. Gifts without a stock row for that shop still appear, with null
                // Stock_Count, because ISNULL is applied inside the stock subquery, before the
                // LEFT JOIN.
                SqlParameter[] stockParms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Local_Shop_Code" , SqlDbType.VarChar , localShopCode ?? string.Empty)
                };
                DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sqlText, stockParms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Gift.GetDataList_With_Stock(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将礼品设置成公共礼品
        /// </summary>
        /// <param name="key"></param>
        /// <param name="shopCode"></param>
        /// <returns></returns>
        public bool ConvertToGlobal(string key,string shopCode)
        {
            try
            {
                // Writes shopCode into Shop_Code of the gift whose RID is key. A key that does not
                // parse as an integer throws inside the try and is rethrown with the
                // ConvertToGlobal prefix.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code" , SqlDbType.VarChar  , shopCode)
					,SQLHelper.MakeInParam("@RID"   , SqlDbType.Int , int.Parse(key))
                };
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_CONVERT_TO_GLOBAL, parms);
                return result > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDict.ConvertToGlobal(...):" + ex.Message);
            }
        }

        #region ==SQL 语句定义==

        //插入
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gifts(Item_Type,Item_Code,Item_Name,Input_Code,Unit,Purchase_Price,Create_Date,Operator_Code,Operator_Name,Category_Code,Cost_Points,Item_Image,Is_Auto_StockManage,Remark,Status,Item_Desc,Shop_Code)"
                                            + "VALUES(@Item_Type,@Item_Code,@Item_Name,@Input_Code,@Unit,@Purchase_Price,@Create_Date,@Operator_Code,@Operator_Name,@Category_Code,@Cost_Points,@Item_Image,@Is_Auto_StockManage,@Remark,@Status,@Item_Desc,@Shop_Code)";

        //删除
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gifts WHERE RID=@RID";

        //修改
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gifts SET Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,Unit=@Unit,Purchase_Price=@Purchase_Price,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Category_Code=@Category_Code,Cost_Points=@Cost_Points,Item_Image=@Item_Image,Is_Auto_StockManage=@Is_Auto_StockManage,Remark=@Remark,Status=@Status,Item_Desc=@Item_Desc,Shop_Code=@Shop_Code WHERE RID=@RID";

        /// <summary>
        /// 修改礼品状态
        /// </summary>
        private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "Gifts SET Status=@Status WHERE RID=@RID";

        /// <summary>
        /// 修改字段：是否自动处理礼品库存
        /// </summary>
        private string SQL_UPDATE_ISSTOCKMANAGE = "UPDATE " + Tb_Prefix + "Gifts SET Is_Auto_StockManage=@Value WHERE RID=@RID";

        //修改
        private string SQL_CONVERT_TO_GLOBAL = "UPDATE " + Tb_Prefix + "Gifts SET Shop_Code=@Shop_Code WHERE RID=@RID";

        //查询对象
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gifts WHERE RID=@RID";

        //按编码查询对象
        private string SQL_GETENTITY_BY_CODE = "SELECT * FROM " + Tb_Prefix + "Gifts WHERE Item_Code=@Item_Code";

        /// <summary>
        /// 按编码查询是否已存在
        /// </summary>
        private string SQL_EXISTS_BY_CODE = "SELECT * FROM " + Tb_Prefix + "Gifts WHERE Item_Code=@Item_Code";

        /// <summary>
        /// 按名查询是否已存在
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gifts WHERE Item_Name=@Item_Name";

        /// <summary>
        /// 查询
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM (SELECT dict.*,cat.Category_Name FROM " + Tb_Prefix + "Gifts dict LEFT JOIN " + Tb_Prefix + "GiftCategories cat on dict.Category_Code=cat.Category_Code) AS T";

        /// <summary>
        /// 查询前N条
        /// </summary>
        private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "Gifts";

        /// <summary>
        /// 查询数量
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Gifts";

        /// <summary>
        /// 查询礼品列表（带库存）（带权限，带门店）
        /// </summary>
        private string SQL_GETLIST_WITH_STOCK = @"SELECT TOP {0} * FROM (SELECT d.* from va_Gifts d WHERE {1}) AS dict
LEFT JOIN 
(SELECT s.Item_Code as Stock_Item_Code,s.Shop_Code as Stock_Shop_Code,ISNULL(s.Stock_Count,0) as Stock_Count FROM va_Gift_Stock s WHERE s.Shop_Code=@Local_Shop_Code) as stock
ON dict.Item_Code=stock.Stock_Item_Code";

        //分页
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion
    }
}
