/*
 * Reads and writes rows of the consume items table, whose name is the configured table prefix plus
 * Member_Consume_Items, through SQLHelper. Each instance builds its SQL text once from the prefix.
 * The single-row insert, update, delete, existence and entity-load calls bind values as
 * SqlParameters, and GetEntity and ConvertDataRowToEntity map results back to
 * MemberConsumeItemInfo. The list, count, paging and totals methods (except the top-X list) run
 * over one derived table that joins each item to its transaction row, and they splice
 * caller-supplied filter and order text into that SQL after checking that the filter does not
 * begin with WHERE or AND. Only Insert takes a caller's transaction; every other call uses its own
 * connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.BizComponents.Member.Core.Config;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.Core.DataAccess
{
    /// <summary>
    /// 会员消费项目表
    /// </summary>
    public class MemberConsumeItem : DAOBase
    {
        #region 构造函数

        /// <summary>
        /// Field initializers run before this body, so every SQL string is already formatted with
        /// the prefix. Tb_Prefix is static and is copied from DBConfig once, when the type
        /// initializes, so later changes to DBConfig.Tb_Prefix do not reach these strings.
        /// </summary>
        public MemberConsumeItem() { }

        #endregion

        #region 变量定义

        /// <summary>
        /// 代码路径
        /// </summary>
        private const string CODE_PATH = "DAL.MemberConsumeItem.";

        /// <summary>
        /// 数据库表名前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// SQL：插入
        /// </summary>
        private string SQL_INSERT = string.Format("INSERT INTO {0}Member_Consume_Items(MasterID,Item_Type,Item_Code,Item_Name,Item_SpecCode,Item_Spec,Unit,Price,Quantity,Costs,Charges,Discounts,Discount_Desc,Waiter_Code,Waiter_Name)VALUES(@MasterID,@Item_Type,@Item_Code,@Item_Name,@Item_SpecCode,@Item_Spec,@Unit,@Price,@Quantity,@Costs,@Charges,@Discounts,@Discount_Desc,@Waiter_Code,@Waiter_Name);SELECT SCOPE_IDENTITY() AS ID", Tb_Prefix);

        /// <summary>
        /// SQL：删除
        /// </summary>
        private string SQL_DELETE = string.Format("DELETE FROM {0}Member_Consume_Items WHERE RID=@RID", Tb_Prefix);

        /// <summary>
        /// SQL：修改
        /// </summary>
        private string SQL_UPDATE = string.Format("UPDATE {0}Member_Consume_Items SET MasterID=@MasterID,Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Item_SpecCode=@Item_SpecCode,Item_Spec=@Item_Spec,Unit=@Unit,Price=@Price,Quantity=@Quantity,Costs=@Costs,Charges=@Charges,Discounts=@Discounts,Discount_Desc=@Discount_Desc,Waiter_Code=@Waiter_Code,Waiter_Name=@Waiter_Name WHERE RID=@RID", Tb_Prefix);

        /// <summary>
        /// SQL：获取实体
        /// </summary>
        private string SQL_GETENTITY = string.Format("SELECT * FROM {0}Member_Consume_Items WHERE RID=@RID", Tb_Prefix);

        /// <summary>
        /// SQL：是否存在ByID
        /// </summary>
        private string SQL_EXISTS_BY_ID = string.Format("SELECT * FROM {0}Member_Consume_Items WHERE RID=@RID", Tb_Prefix);

        /// <summary>
        /// SQL：存在ByName
        /// </summary>
        private string SQL_EXISTS_BY_NAME = string.Format("SELECT * FROM {0}Member_Consume_Items WHERE Item_Name=@Item_Name", Tb_Prefix);

        /// <summary>
        /// SQL：获取列表
        /// </summary>
        private string SQL_GETLIST = string.Format("SELECT * FROM (SELECT trans.Consume_Type,trans.Settle_Type,trans.Biz_Type,trans.BizNo,trans.Merchant_BizNo,trans.CardNo,trans.MemberID,trans.Member_Name,trans.Sex,trans.MobileNo,trans.Consume_Date,trans.Consume_Amount,trans.Pay_Amount,trans.Discount_Amount,trans.Cost_Points,trans.Donate_Points,trans.PayType_Desc,trans.Member_PointCardID,trans.PointCard_ConsumeQuantity,trans.PointCard_ID,trans.PointCard_Name,trans.Operator_Code,trans.Operator_Name,trans.Shop_Code,trans.Shop_Name,trans.Order_No,trans.DataFrom_Type,trans.DataFrom_SystemCode,trans.DataFrom_SystemName,trans.Upload_Date,items.* FROM {0}Member_Consume_Transactions trans INNER JOIN {0}Member_Consume_Items items ON trans.RID=items.MasterID) AS T", Tb_Prefix);

        /// <summary>
        /// SQL：获取列表计数
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        /// <summary>
        /// SQL：获取最先X行的列表
        /// </summary>
        private string SQL_GET_TOPX_LIST = string.Format("SELECT TOP {0} * FROM {1}Member_Consume_Items", "{0}", Tb_Prefix);

        /// <summary>
        /// SQL：获取交易金额汇总
        /// </summary>
        private string SQL_GET_TOTALCHARGES = "SELECT SUM(Charges) AS TotalCharges,SUM(Discounts) AS TotalDiscountAmount FROM {0}";

        /// <summary>
        /// SP：分页显示列表的存储过程名称
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        #endregion

        #region 参数值

        /// <summary>
        /// Holds the last parameter array built by Insert or Update; each of those calls overwrites
        /// it before use, while the other methods build local arrays.
        /// </summary>
        private SqlParameter[] parms;

        #endregion

        #region [ --新增-- ]

        /// <summary>
        /// 新增信息
        /// </summary>
        /// <param name="entity">信息实体</param>
        /// <param name="trans">事务句柄</param>
        /// <param name="keyID">表主键(out 参数)</param>
        /// <returns>True:成功 False:失败</returns>
        public bool Insert(MemberConsumeItemInfo entity,SqlTransaction trans, out int keyID)
        {
            // Set to 0 first so the out value is defined even when the database returns no
            // identity value.
            keyID = 0;
            try
            {
                parms = GetParameters(entity);

                // Runs on the caller's transaction, so the row is committed or rolled back with
                // the rest of that transaction; the batch returns SCOPE_IDENTITY(), the identity
                // generated by this INSERT's scope.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // keyID is taken only for a positive value: a returned 57 sets keyID to 57, while
                // a null result leaves it at 0.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    keyID = int.Parse(insertedID.ToString());
                }

                // True is returned whenever the statement completes, whether or not an identity
                // was read, so callers check keyID for the new key.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception holding only the method tag and the
                // original message, so the original exception type and stack trace are not passed
                // on; the other methods follow the same pattern.
                throw new Exception("DAL.MemberConsumeItem.Insert(...):" + ex.Message);
            }
        }

        #endregion

        #region [ --Delete-- ]

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID">表主键</param>
        /// <returns>True:删除成功 False:删除失败</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] prams = GetKeyParameter(rID);

                // Runs on its own connection outside any transaction; true means at least one row
                // matched the RID, so deleting an absent RID returns false rather than throwing.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, prams);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.Delete(...):" + ex.Message);
            }
        }

        #endregion

        #region [ --Update-- ]

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">信息实体</param>
        /// <returns>True:修改成功 False:修改失败</returns>
        public bool Update(MemberConsumeItemInfo entity)
        {
            try
            {
                // Uses the same parameter builder as Insert; @RID selects the row in the WHERE
                // clause and every other column is overwritten with the entity's values, including
                // empty or default ones.
                parms = GetParameters(entity);

                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Returns false when no row has the entity's RID.
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.Update(...):" + ex.Message);
            }
        }

        #endregion

        #region [ --Exists-- ]

        /// <summary>
        /// 存在ByID
        /// </summary>
        /// <param name="rID">表主键</param>
        /// <returns>True:存在 False:不存在</returns>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] prms = GetKeyParameter(rID);
                // Only whether a first row exists matters; none of the selected columns are read.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, prms);
                if (dr.Read()) { result = true; }
                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 存在ByName
        /// </summary>
        /// <param name="item_Name">消费项目名称</param>
        /// <returns>True:存在 False:不存在</returns>
        public bool ExistsByName(string item_Name)
        {
            bool result = false;
            try
            {
                // Matches Item_Name by equality under the database collation; an item with that
                // name under any transaction counts.
                SqlParameter[] prms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name) };

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, prms);
                if (dr.Read()) { result = true; }
                dr.Close();

                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.ExistsByName(...):" + ex.Message);
            }
        }

        #endregion

        #region [ --GetEntity-- ]

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="rID">表主键</param>
        /// <returns>实体</returns>
        public MemberConsumeItemInfo GetEntity(int rID)
        {
            // The entity is created before the query, so a missing RID returns an entity with its
            // default values instead of null; callers cannot use null to detect absence.
            MemberConsumeItemInfo entity = new MemberConsumeItemInfo();
            try
            {
                SqlParameter[] prms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, prms);
                if (dr.Read())
                {
                    // Only the first row is mapped; the query filters on RID.
                    FillEntity(entity, dr);
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 填充实体数据
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="dr">数据读取器</param>
        private void FillEntity(MemberConsumeItemInfo entity, SqlDataReader dr)
        {
            // Unlike ConvertDataRowToEntity, this makes no DBNull checks. NULL string columns
            // become empty strings through ToString, while a NULL in the int or decimal columns
            // makes Convert throw, which GetEntity then rethrows.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.MasterID = Convert.ToInt32(dr["MasterID"]);
            entity.Item_Type = dr["Item_Type"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
            entity.Item_Spec = dr["Item_Spec"].ToString();
            entity.Unit = dr["Unit"].ToString();
            entity.Price = Convert.ToDecimal(dr["Price"]);
            entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
            entity.Costs = Convert.ToDecimal(dr["Costs"]);
            entity.Charges = Convert.ToDecimal(dr["Charges"]);
            entity.Discounts = Convert.ToDecimal(dr["Discounts"]);
            entity.Discount_Desc = dr["Discount_Desc"].ToString();
            entity.Waiter_Code = dr["Waiter_Code"].ToString();
            entity.Waiter_Name = dr["Waiter_Name"].ToString();
        }

        #endregion

        #region [ --GetList-- ]

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件（SQL语句中的where后的条件语句，约定：此参数的值不能以“where”开头，而且若想使用and语法时,此参数的值语句不能以“and”开头,否则出现SQL语法错误！）</param>
        /// <param name="orderBy">排序参数（需要排序时必传）</param>
        /// <returns>列表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            //参数处理
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // The check uses an upper-cased, trimmed copy, so a leading keyword is caught
            // regardless of case or leading spaces; for example, " and CardNo=1" throws. The
            // original text is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            //生成SQL
            string sql = SQL_GETLIST;
            // The filter applies to the derived table T, so it names T's columns: the listed
            // transaction fields plus every item column. For example, the filter "CardNo='8001'"
            // produces "... AS T WHERE 1=1 AND CardNo='8001'".
            if (!string.IsNullOrEmpty(sqlFilter)) { sql = sql + " WHERE 1=1 AND " + sqlFilter; }
            //增加排序条件
            if (!string.IsNullOrEmpty(orderBy)) { sql = sql + " ORDER BY " + orderBy; }

            //执行sql获取数据
            try
            {
                // Uses the DBConfig connection string; the first table of the DataSet holds the
                // rows, each carrying the item columns that ConvertDataRowToEntity reads.
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 分页获取数据列表
        /// </summary>
        /// <param name="currPage">当前页索引</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">查询过滤条件（SQL语句中的where后的条件语句，约定：此参数的值不能以“where”开头，而且若想使用and语法时,此参数的值语句不能以“and”开头,否则出现SQL语法错误！）</param>
        /// <param name="orderBy">排序参数（使用存储过程分页时必传）</param>
        /// <returns>列表</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            //参数处理
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // This is the same leading-keyword check as the unpaged overload, but here the filter
            // is handed to the stored procedure instead of being appended to SQL text.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            //参数值
            string tableName = "(" + SQL_GETLIST + ")";
            // The parenthesized join query is passed as @TableName, so the procedure pages over
            // the same rows as the unpaged overload. RID is the key field, and in T it is the
            // item's RID because trans.RID is not selected.
            SqlParameter[] prams = {
						SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName),
						SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
						SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
						SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
						SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
						SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)};

            //执行存储过程
            try
            {
                // Uses the inherited ConnectionString member rather than
                // DBConfig.ConnectionString, as GetDataListCnt also does; page numbering and how
                // filter and order are applied are decided by the stored procedure.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, prams).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表计数
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件（SQL语句中的where后的条件语句，约定：此参数的值不能以“where”开头，而且若想使用and语法时,此参数的值语句不能以“and”开头,否则出现SQL语法错误！）</param>
        /// <returns>列表计数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            // The validation sits inside the try, so its messages arrive with the method tag
            // prefixed, unlike GetDataList, whose checks throw before its try.
            try
            {
                //参数处理
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
                // For example, the filter "MemberID=5" yields "SELECT COUNT(*) FROM (<join query>)
                // as t WHERE MemberID=5", and an empty filter counts every joined row. No "1=1
                // AND" is added here, so the filter follows WHERE directly.
                string sql = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t") + " " + sqlFilter;
                // COUNT(*) returns an int, so the boxed scalar unboxes straight to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取最先X行的列表
        /// </summary>
        /// <param name="topNum">要获取多少行数据</param>
        /// <param name="sqlFilter">查询过滤条件（SQL语句中的where后的条件语句，约定：此参数的值不能以“where”开头，而且若想使用and语法时,此参数的值语句不能以“and”开头,否则出现SQL语法错误！）</param>
        /// <param name="orderBy">排序参数（需要排序时必传）</param>
        /// <returns>列表</returns>
        public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            //参数处理
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            //生成SQL
            string sql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
            // SQL_GET_TOPX_LIST keeps a literal {0} after its first formatting, which the
            // preceding line fills with topNum; for example, 10 gives "SELECT TOP 10 * FROM
            // <prefix>Member_Consume_Items". Unlike the other list methods, this queries the item
            // table alone, so the filter and order may use only item columns.
            if (!string.IsNullOrEmpty(sqlFilter)) { sql = sql + " WHERE 1=1 AND " + sqlFilter; }
            //增加排序条件
            if (!string.IsNullOrEmpty(orderBy)) { sql = sql + " ORDER BY " + orderBy; }

            //执行sql获取数据
            try
            {
                return SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.GetTopXDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region [ --保护方法-- ]

        /// <summary>
        /// 参数值
        /// </summary>
        private SqlParameter[] GetParameters(MemberConsumeItemInfo entity)
        {
            // The parameter names must match the @ names in SQL_INSERT and SQL_UPDATE; text values
            // are sent as VarChar and amounts as Decimal.
            return new SqlParameter[] {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
				SQLHelper.MakeInParam("@MasterID", SqlDbType.Int, entity.MasterID),
				SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar, entity.Item_Type),
				SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code),
				SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name),
				SQLHelper.MakeInParam("@Item_SpecCode", SqlDbType.VarChar, entity.Item_SpecCode),
				SQLHelper.MakeInParam("@Item_Spec", SqlDbType.VarChar, entity.Item_Spec),
				SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar, entity.Unit),
				SQLHelper.MakeInParam("@Price", SqlDbType.Decimal, entity.Price),
				SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal, entity.Quantity),
				SQLHelper.MakeInParam("@Costs", SqlDbType.Decimal, entity.Costs),
				SQLHelper.MakeInParam("@Charges", SqlDbType.Decimal, entity.Charges),
				SQLHelper.MakeInParam("@Discounts", SqlDbType.Decimal, entity.Discounts),
				SQLHelper.MakeInParam("@Discount_Desc", SqlDbType.VarChar, entity.Discount_Desc),
				SQLHelper.MakeInParam("@Waiter_Code", SqlDbType.VarChar, entity.Waiter_Code),
				SQLHelper.MakeInParam("@Waiter_Name", SqlDbType.VarChar, entity.Waiter_Name)};
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        /// <param name="rID">表主键</param>
        /// <returns>主键参数</returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// Shared by Delete, ExistsByID and GetEntity, whose SQL all filter on @RID.
			return new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };
		}

        /// <summary>
        /// 数据行转换为实体
        /// </summary>
        /// <param name="row">数据行</param>
        /// <returns>实体</returns>
        public MemberConsumeItemInfo ConvertDataRowToEntity(DataRow row)
        {
            MemberConsumeItemInfo entity = new MemberConsumeItemInfo();
			// Each column is copied only when it is not DBNull, so a NULL leaves the entity's
			// default. The row must still contain every column named here, or the DataRow indexer
			// throws; rows from the GetDataList overloads do, through items.*.
			if (row["RID"] != DBNull.Value) { entity.RID = Convert.ToInt32(row["RID"]);}
			if (row["MasterID"] != DBNull.Value) { entity.MasterID = Convert.ToInt32(row["MasterID"]);}
			if (row["Item_Type"] != DBNull.Value) { entity.Item_Type = row["Item_Type"].ToString(); }
			if (row["Item_Code"] != DBNull.Value) { entity.Item_Code = row["Item_Code"].ToString(); }
			if (row["Item_Name"] != DBNull.Value) { entity.Item_Name = row["Item_Name"].ToString(); }
			if (row["Item_SpecCode"] != DBNull.Value) { entity.Item_SpecCode = row["Item_SpecCode"].ToString(); }
			if (row["Item_Spec"] != DBNull.Value) { entity.Item_Spec = row["Item_Spec"].ToString(); }
			if (row["Unit"] != DBNull.Value) { entity.Unit = row["Unit"].ToString(); }
			if (row["Price"] != DBNull.Value) { entity.Price = Convert.ToDecimal(row["Price"]);}
			if (row["Quantity"] != DBNull.Value) { entity.Quantity = Convert.ToDecimal(row["Quantity"]);}
			if (row["Costs"] != DBNull.Value) { entity.Costs = Convert.ToDecimal(row["Costs"]);}
			if (row["Charges"] != DBNull.Value) { entity.Charges = Convert.ToDecimal(row["Charges"]);}
			if (row["Discounts"] != DBNull.Value) { entity.Discounts = Convert.ToDecimal(row["Discounts"]);}
			if (row["Discount_Desc"] != DBNull.Value) { entity.Discount_Desc = row["Discount_Desc"].ToString(); }
			if (row["Waiter_Code"] != DBNull.Value) { entity.Waiter_Code = row["Waiter_Code"].ToString(); }
			if (row["Waiter_Name"] != DBNull.Value) { entity.Waiter_Name = row["Waiter_Name"].ToString(); }
            
            return entity;
        }
        #endregion
        
        #region [ --业务拓展-- ]
        /// <summary>
        /// 获取交易金额汇总
        /// </summary>
        /// <param name="sqlFilter">查询过滤条件（SQL语句中的where后的条件语句，约定：此参数的值不能以“where”开头，而且若想使用and语法时,此参数的值语句不能以“and”开头,否则出现SQL语法错误！）</param>
        /// <param name="totalCharges">交易总金额(out 参数)</param>
        /// <param name="totalDiscountAmount">总优惠金额(out 参数)</param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDiscountAmount)
        {
            // Both totals start at 0, so they stay 0 when no row is read.
            totalCharges = 0.0M;
            totalDiscountAmount = 0.0M;

            try
            {
                //参数处理
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }

                // Replaces the field itself with the formatted text. After the first call it holds
                // no {0}, so later calls format it again without change and reuse the same query.
                SQL_GET_TOTALCHARGES = string.Format(SQL_GET_TOTALCHARGES, "(" + SQL_GETLIST + ") as t");
                // For example, the filter "Shop_Code='S01'" gives "SELECT SUM(Charges) AS
                // TotalCharges,SUM(Discounts) AS TotalDiscountAmount FROM (<join query>) as t
                // WHERE Shop_Code='S01'".
                string sql = SQL_GET_TOTALCHARGES + " " + sqlFilter;
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (dr.Read())
                {
                    // SUM over no matching rows returns NULL, which reads as DBNull, so the totals
                    // keep their zero defaults in that case.
                    if (dr["TotalCharges"] != null && dr["TotalCharges"] != DBNull.Value) {totalCharges=Convert.ToDecimal(dr["TotalCharges"]);}
                    if (dr["TotalDiscountAmount"] != null && dr["TotalDiscountAmount"] != DBNull.Value) { totalDiscountAmount = Convert.ToDecimal(dr["TotalDiscountAmount"]); }
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.MemberConsumeItem.GetTotalCharges(...):" + ex.Message);
            }
        }
        #endregion
    }
}
