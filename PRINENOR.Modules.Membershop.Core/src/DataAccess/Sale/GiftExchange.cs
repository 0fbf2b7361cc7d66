/*
 * Stores and fetches gift-exchange master rows, including each row's Cost_Points and
 * Settle_Account_Flag, in the prefixed Gift_Exchange_Master table through SQLHelper. Insert and
 * the single-column updates of BizNo, Stock_Bill_No, Bill_Status and CX_BizNo run on a caller's
 * SqlTransaction. Insert returns the new RID, which those updates use as their key, so one
 * transaction can insert a row and then stamp its numbers. Update, Delete and the reads open their
 * own connections. GetParameters and FillEntity map GiftExchangeInfo to and from columns, and a
 * separate query lists rows of the Gifts table joined to their Gift_Stock counts.
 */
using System;
using PRINENOR.Utils;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{
    /// <summary>
    /// 礼品兑换
    /// </summary>
    public class GiftExchange : DAOBase
    {
        /// <summary>
        /// Static, so it is set when the type initializes, before the instance field initializers
        /// below build the SQL texts from it. DBConfig.Tb_Prefix is read only that once.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// Message prefix for rethrown exceptions. Most methods append GiftExchangeMaster and their
        /// own name, giving for example DAL.GiftExchangeMaster.GiftExchangeMaster.Delete(...):
        /// followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftExchangeMaster.";
        #region  执行SQL语句


        /// <summary>
        /// Inserts a master row and selects SCOPE_IDENTITY() in the same batch, so Insert's
        /// ExecuteScalar returns the RID created by this statement rather than by another session.
        /// RID is left to the database.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gift_Exchange_Master" +
                                   "(Shop_Code,Shop_Name,CardNo,MemberID,Name,MobileNo,BizNo,Cost_Points,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Stock_Bill_No,Operate_Date,Operator_Code,Operator_Name,Remark,Settle_Account_Flag)" +
                                   "VALUES(@Shop_Code,@Shop_Name,@CardNo,@MemberID,@Name,@MobileNo,@BizNo,@Cost_Points,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Stock_Bill_No,@Operate_Date,@Operator_Code,@Operator_Name,@Remark,@Settle_Account_Flag);" + "SELECT SCOPE_IDENTITY() AS ID";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gift_Exchange_Master WHERE RID=@RID";

        /// <summary>
        /// Sets Bill_Status, Bill_Type, BCX_BizNo, CX_BizNo and Settle_Account_Flag along with the
        /// descriptive columns, but not Stock_Bill_No, which only UpdateStockBillNo changes after
        /// insert. Every column listed is overwritten from the entity, so fields the caller left
        /// unset are written back with their defaults.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_Exchange_Master SET " +
                                   "Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,MobileNo=@MobileNo,BizNo=@BizNo,Cost_Points=@Cost_Points,Bill_Status=@Bill_Status,Bill_Type=@Bill_Type,BCX_BizNo=@BCX_BizNo,CX_BizNo=@CX_BizNo,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Remark=@Remark,Settle_Account_Flag=@Settle_Account_Flag" +
                                   " WHERE RID=@RID";

        /// <summary>
        /// Single-column updates keyed by RID, each run by one method on the caller's transaction.
        /// </summary>
        private string SQL_UPDATE_BIZNO = "UPDATE " + Tb_Prefix + "Gift_Exchange_Master SET BizNo=@BizNo WHERE RID=@RID";

        private string SQL_UPDATE_STOCK_BILL_NO = "UPDATE " + Tb_Prefix + "Gift_Exchange_Master SET Stock_Bill_No=@Stock_Bill_No WHERE RID=@RID";

        private string SQL_UPDATE_BILLSTATUS = "UPDATE " + Tb_Prefix + "Gift_Exchange_Master SET Bill_Status=@Bill_Status WHERE RID=@RID";

        private string SQL_UPDATE_CXBIZNO = "UPDATE " + Tb_Prefix + "Gift_Exchange_Master SET CX_BizNo=@CX_BizNo WHERE RID=@RID";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Master WHERE RID=@RID";

        private string SQL_GETENTITY_BY_BIZNO = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Master WHERE BizNo=@BizNo";

        /// <summary>
        /// Same text as SQL_GETENTITY. ExistsByID only tests whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Master WHERE RID=@RID";

        /// <summary>
        /// Matches on Shop_Name, which is not a key, so ExistsByName reports whether any exchange
        /// row exists for that shop name.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Master WHERE Shop_Name=@Shop_Name";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Master";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Exchange_Master";

        /// <summary>
        /// Lists gift rows with the Stock_Count of their stock row. The LEFT JOIN keeps gifts that
        /// have no Gift_Stock row, and for those Stock_Count is NULL. A gift matching several stock
        /// rows appears once per row. Appended filters must use the aliases g and s, and a shared
        /// column such as Item_Code needs an alias to avoid an ambiguous-name error.
        /// </summary>
        private string SQL_GETLIST_For_EXCHANGE = "SELECT g.*,s.Stock_Count " +
                                                  "FROM " + Tb_Prefix + "Gifts g " +
                                                  "LEFT JOIN " + Tb_Prefix + "Gift_Stock s ON g.Item_Code=s.Item_Code";


        /// <summary>
        /// Stored procedure name, with the table prefix, that the paged GetDataList calls.
        /// </summary>
        private string PRO_GETLIST =  Tb_Prefix + "Pager201301";
        #endregion
        //参数
        private SqlParameter[] parms;
        #region 增删改查

        /// <summary>
        /// 插入一个记录
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns>true/false</returns>
        public bool Insert(GiftExchangeInfo entity, SqlTransaction trans,out int masterID)
        {
            // Set first because an out parameter must be assigned on every path. It remains 0 when
            // the scalar is null or not positive, while the method still returns true.
            masterID = 0;
            try
            {
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the row stays invisible to other
                // connections until commit. A returned identity of 120, for example, passes the
                // Convert.ToInt32 check, and int.Parse of "120" sets masterID to 120.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if (insertedID != null&&Convert.ToInt32(insertedID)>0)
                {
                    masterID = int.Parse(insertedID.ToString());
                }
                
                return true;
            }
            catch (Exception ex)
            {
                // Only the original message is carried into the new Exception, after the CODE_PATH
                // and method prefix.
                throw new Exception(CODE_PATH + "GiftExchangeMaster.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一个记录
        /// </summary>
        /// <param name="rID">数据实体主键值</param>
        /// <returns></returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Uses its own connection from DBConfig.ConnectionString rather than a caller's
                // transaction, so the delete is not part of any transaction run by the keyed
                // update methods.
                int rowsAffected = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一个记录
        /// </summary>
        /// <param name="entity">数据实体</param>
        /// <returns>true/false</returns>
        public bool Update(GiftExchangeInfo entity)
        {
            try
            {
                // Parameters for columns that SQL_UPDATE does not set, such as @Stock_Bill_No, are
                // sent but not referenced by the statement. entity.RID selects the row.
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                // False when no row has entity.RID; the method raises no exception in that case.
                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新业务单号
        /// </summary>
        /// <param name="bizNo">业务单号</param>
        /// <param name="chargeID">兑换礼品主表标识</param>
        /// <param name="trans">可选事务对象</param>
        /// <returns></returns>
        public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            try
            {
                // chargeID is bound as @RID, the key of the row whose BizNo is replaced. It is
                // normally the masterID that Insert returned inside the same transaction.
                parms = new SqlParameter[] {
				    SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, bizNo),
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, chargeID)
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BIZNO, parms);

                // True only if at least one row matched the RID.
                return (rowsAffected > 0?true:false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH+"WalletCharge.GiftExchangeMaster(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新单据单号
        /// </summary>
        /// <param name="stockBillNo"></param>
        /// <param name="RID"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateStockBillNo(string stockBillNo, int RID, SqlTransaction trans)
        {
            try
            {
                // The only method here that writes Stock_Bill_No after insert, because SQL_UPDATE
                // leaves that column alone.
                parms = new SqlParameter[] {
				    SQLHelper.MakeInParam("@Stock_Bill_No", SqlDbType.VarChar, stockBillNo),
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, RID)
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_STOCK_BILL_NO, parms);

                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.UpdateStockBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新单据状态
        /// </summary>
        /// <param name="key">标识</param>
        /// <param name="billStatus">状态</param>
        /// <param name="trans">事物</param>
        /// <returns></returns>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                // The status text is stored exactly as given. No allowed set of values is checked
                // here, and the change is committed or rolled back with the caller's transaction.
                parms = new SqlParameter[] {
				    SQLHelper.MakeInParam("@RID", SqlDbType.Int, key),
                    SQLHelper.MakeInParam("@Bill_Status", SqlDbType.VarChar, billStatus)
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);

                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.UpdateBillStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新财务支出业务单号
        /// </summary>
        /// <param name="key">标识</param>
        /// <param name="cxBizNo">财务支出业务单号</param>
        /// <param name="trans">事物</param>
        /// <returns></returns>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                // Writes CX_BizNo for one RID on the caller's transaction and returns false when
                // that RID has no row.
                parms = new SqlParameter[] {
				    SQLHelper.MakeInParam("@RID", SqlDbType.Int, key),
                    SQLHelper.MakeInParam("@CX_BizNo", SqlDbType.VarChar, cxBizNo)
				};
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CXBIZNO, parms);

                return (rowsAffected > 0 ? true : false);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.UpdateCXBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在指定的记录
        /// </summary>
        /// <param name="rID">数据实体主键值</param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Only the presence of a first row matters; its columns are never read before the
                // reader is closed.
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在指定的记录
        /// </summary>
        /// <returns></returns>
        public bool ExistsByName(string shop_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,shop_Name)};
                // Any row with an equal Shop_Name makes this true, whatever its status.
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取实体类
        /// </summary>
        /// <param name="rID">数据实体主键值</param>
        /// <returns></returns>
        public GiftExchangeInfo GetEntity(int rID)
        {
            // Created before the query, so a missing RID yields this unfilled entity rather than
            // null. Callers must look at its fields to tell that nothing was found.
            GiftExchangeInfo entity = new GiftExchangeInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取兑奖主表数据
        /// </summary>
        /// <param name="bizNo">流水号</param>
        /// <returns></returns>
        public GiftExchangeInfo GetEntity(string bizNo)
        {
            GiftExchangeInfo entity = new GiftExchangeInfo();
            try
            {
                SqlParameter[] parms = new SqlParameter[] {
                    SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo)
                };
                // With several rows sharing the BizNo, only the first row read is used. With none,
                // the unfilled entity is returned.
                SqlDataReader dr = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BIZNO, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 将 DataReader 中当前指针位置的记录填充到 GiftExchangeInfo 实例中
        /// </summary>
        /// <param name="entity">GiftExchangeInfo</param>
        /// <param name="dr">DataReader</param>
        private void FillEntity(GiftExchangeInfo entity, SqlDataReader dr)
        {
            // Columns are read by name, so the SELECT * queries must return these column names.
            // Text columns use ToString, which turns a database NULL into an empty string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            // Cost_Points is converted to an int like RID rather than read as text, so a stored
            // 300 comes back as the number 300.
            entity.Cost_Points = Convert.ToInt32(dr["Cost_Points"]);
            entity.Bill_Status = dr["Bill_Status"].ToString();
            entity.Bill_Type = dr["Bill_Type"].ToString();
            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
            entity.CX_BizNo = dr["CX_BizNo"].ToString();
            // Assigned only for a non-NULL value. Otherwise the entity keeps whatever default
            // GiftExchangeInfo gives it, rather than an empty string.
            if (dr["Stock_Bill_No"] != null && dr["Stock_Bill_No"] != DBNull.Value)
            {
                entity.Stock_Bill_No = dr["Stock_Bill_No"].ToString();
            }
            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Remark = dr["Remark"].ToString();
            // Read as text. Whatever values the flag takes are passed through unchanged.
            entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
        }


        /// <summary>
        /// 获取所有记录
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty. Only the uppercased, trimmed copy is tested, so the
            // appended filter keeps its original case.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            // The code itself adds WHERE 1=1 AND, so the filter must be a bare condition; " and
            // RID>5" becomes "AND RID>5" and throws. This is a prefix test, so a condition that
            // begins with a column name starting with AND is rejected too. These throws happen
            // before the try, so they get no CODE_PATH prefix.
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter Bill_Status='1' and orderBy Operate_Date DESC give SELECT * FROM
                // <prefix>Gift_Exchange_Master WHERE 1=1 AND Bill_Status='1' ORDER BY Operate_Date
                // DESC. Empty values return every row unsorted.
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, sql);
                // Only the first table of the DataSet is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取列表数
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">sql过滤条件</param>
        /// <param name="orderBy">排序字段</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The filter is passed without WHERE, along with the table name, RID as the key field,
            // the sort text, and the page number and size. Paging and sorting are performed by the
            // procedure.
            SqlParameter[] parms = new SqlParameter[] { 
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Gift_Exchange_Master"),
			    SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

            try
            {
                // Uses the inherited ConnectionString, not DBConfig.ConnectionString as the
                // non-paged list does.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, this.PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取数据列表记录数
        /// </summary>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks are inside the try, so a rejected filter is caught and rethrown
                // with the CODE_PATH prefix.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string filter = sqlFilter.ToUpper().Trim();
                if (filter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                else if (filter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                // Example: RID>100 gives SELECT COUNT(*) FROM <prefix>Gift_Exchange_Master WHERE
                // RID>100. An empty filter leaves only a trailing space and counts every row.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sql = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as a boxed int, which this cast unboxes.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 生成参数序列
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(GiftExchangeInfo entity)
        {
            // The parameters bind by name, so SQL_INSERT can ignore @RID and SQL_UPDATE can ignore
            // @Stock_Bill_No while both use this array. A new column needs an entry here and in
            // the statements that use it.
            return new SqlParameter[]{ 
				    SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
				    SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
				    SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
				    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
				    SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),
				    SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
				    SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),
				    SQLHelper.MakeInParam("@Cost_Points",SqlDbType.Int,entity.Cost_Points),
				    SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,entity.Bill_Status),
				    SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,entity.Bill_Type),
				    SQLHelper.MakeInParam("@BCX_BizNo",SqlDbType.VarChar,entity.BCX_BizNo),
				    SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,entity.CX_BizNo),
				    SQLHelper.MakeInParam("@Stock_Bill_No",SqlDbType.VarChar,entity.Stock_Bill_No),
				    SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
				    SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
				    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
				    SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
				    SQLHelper.MakeInParam("@Settle_Account_Flag",SqlDbType.VarChar,entity.Settle_Account_Flag)
                
			};

        }


        /// <summary>
        /// 生成主键参数序列
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter shared by Delete, ExistsByID and GetEntity(int).
            return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)};
        }


        /// <summary>
        /// 获取可兑换礼品列表
        /// </summary>
        /// <param name="sqlFilter">分页过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public DataTable GetDataListForExchange(string sqlFilter, string orderBy)
        {
            #region 1. 参数处理
            // Same filter rules as GetDataList: null becomes empty, and a leading WHERE or AND is
            // rejected before the try.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string filter = sqlFilter.ToUpper().Trim();
            if (filter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            else if (filter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Starts from the gift and stock join rather than the exchange table, so the filter
            // and sort refer to g and s columns. For example, s.Stock_Count>0 with g.Item_Code
            // gives ... WHERE 1=1 AND s.Stock_Count>0 ORDER BY g.Item_Code. That filter also drops
            // gifts without a stock row, since NULL>0 is not true.
            string sql = this.SQL_GETLIST_For_EXCHANGE;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            #endregion

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString, CommandType.Text, sql, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeMaster.GetDataListForExchange(...):" + ex.Message);
            }
        }
        #endregion
    }
}
