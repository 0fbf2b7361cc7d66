/*
 * Stores and queries point card charge records in the prefixed Member_PointCardCharges table, one
 * row per charge, keyed by the identity column RID. GetParameters turns every property of a
 * PointCardChargeInfo into a named SqlParameter for inserts and updates, and FillEntity copies one
 * reader row back into an entity. Insert, UpdateBizNo, UpdateBillStatus and UpdateCXBizNo run on a
 * SqlTransaction the caller supplies, so the caller decides when they commit; the other methods
 * pass a connection string instead. The list, count and total queries share one filter rule: a raw
 * condition that must not start with WHERE or AND.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.PointCard
{
    /// <summary>
    /// PointCardChargeDAO 的摘要说明。
    /// </summary>
    public class PointCardCharge : DAOBase
    {
		#region Private declarations

		private const string CODE_PATH = @"DAL.PointCardCharge.";
        /// <summary>
        /// Insert, Update, UpdateBizNo, UpdateBillStatus and UpdateCXBizNo assign this field, so
        /// each call replaces the array left by the previous one. Delete, ExistsByID, ExistsByName,
        /// both GetEntity overloads and the paged GetDataList declare a local with the same name,
        /// which hides it.
        /// </summary>
        private SqlParameter[] parms = null;
        /// <summary>
        /// Static, so it is copied from DBConfig once, at type initialisation. The SQL string
        /// fields at the end of the class are instance fields built from it when each object is
        /// created, which is why they can be declared below the methods that use them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

		#endregion

        #region  AddNew

        /// <summary>
        /// 插入数据操作
        /// </summary>
        /// <param name="entity">entity</param>
        /// <param name="trans">DB Transaction</param>
        /// <returns>结果</returns>
        public bool Insert(PointCardChargeInfo entity, SqlTransaction trans, out int pointCardCharge_ID)
        {
            // The out ID starts at 0 and stays 0 if the batch returns no positive identity. The
            // method returns true whenever no exception occurs, so callers that need the new RID
            // must read the out value rather than the bool.
            pointCardCharge_ID = 0;
            try
            {
                parms = GetParameters(entity);
                // SQL_INSERT ends with SELECT SCOPE_IDENTITY(), so the scalar is the RID this
                // insert just generated. The @RID parameter from GetParameters is not referenced
                // by the insert text.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if(insertedID!=null && Convert.ToInt32(insertedID)>0)
                {
                    // SCOPE_IDENTITY comes back as a numeric value. For example, a new identity of
                    // 1057 arrives as the decimal 1057, passes the > 0 check, prints as "1057" and
                    // parses to 1057.
                    pointCardCharge_ID = int.Parse(insertedID.ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.Insert(...):" + ex.Message);
            }
        } 
        /// <summary>
        /// 删除数据操作
        /// </summary>
        /// <param name="rID">实体ID</param>
        /// <returns>结果</returns>
        public bool Delete(int rID)
        {
            try
            {
                // Returns false instead of throwing when no row has this RID.
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return (rowsAffected > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.Delete(...):" + ex.Message);
            }
        }
        #endregion		

        #region Update

        /// <summary>
        /// 更新数据操作
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>结果</returns>
        public bool Update(PointCardChargeInfo entity)
        {
            try
            {
                // The row is chosen by entity.RID. The command runs outside any transaction and
                // returns false when no row has that RID.
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新业务单号
        /// </summary>
        /// <param name="bizNo"></param>
        /// <param name="chargeID"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateBizNo(string bizNo, int chargeID, SqlTransaction trans)
        {
            try
            {
                // Takes the caller's transaction, the same kind Insert uses. A row inserted in
                // that transaction can therefore be given its business number before the
                // transaction commits.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, bizNo),
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int,chargeID)
                };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BIZNO, parms);
                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.UpdateBizNo(...):" + ex.Message);
            }
        }
        #endregion
		#region ExistsByID

        /// <summary>
        /// 按ID判断是否已经存在
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns>存在返回True,不存在返回False</returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Any row coming back counts as existing; the selected columns themselves are
                // ignored.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.ExistsByID(...):" + ex.Message);
            }
        }
		#endregion

		#region ExistsByName

        /// <summary>
        /// 按名称判断是否已经存在
        /// </summary>
        /// <param name="name">Name</param>
        /// <returns>存在返回True,不存在返回False</returns>
        public bool ExistsByName(string name)
        {
            bool exists = false;
            try
            {
                // Returns true when at least one row has exactly this Name; several matching rows
                // still give just true.
                SqlParameter[] parms = new SqlParameter[]{ SQLHelper.MakeInParam("@Name",SqlDbType.VarChar, name)};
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
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.ExistsByName(...):" + ex.Message);
            }
        }
		#endregion

		#region Get Entity

        /// <summary>
        /// 根据RID得到数据
        /// </summary>
        /// <param name="rID"></param>
        /// <returns>PointCardChargeEntity</returns>
        public PointCardChargeInfo GetEntity(int rID)
        {
            // The entity is created before the query runs. An unknown RID therefore returns a
            // non-null entity that FillEntity never filled, and callers cannot test for null to
            // detect absence.
            PointCardChargeInfo entity = new PointCardChargeInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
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
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据业务单号得到数据
        /// </summary>
        /// <param name="bizNo"></param>
        /// <returns>PointCardChargeEntity</returns>
        public PointCardChargeInfo GetEntity(string bizNo)
        {
            PointCardChargeInfo entity = new PointCardChargeInfo();
            try
            {
                // If several rows share the same BizNo, only the first row the reader returns is
                // copied.
                SqlParameter[] parms = new SqlParameter[] { 
                        SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, bizNo)
                    };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BIZNO, parms);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 填充实体对象
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="dr">数据库</param>
        private void FillEntity(PointCardChargeInfo entity, SqlDataReader dr)
        {
            // Columns are read by name, so every query feeding this method must return all of
            // them, which the SELECT * queries do. NULL string columns become empty strings
            // through DBNull's ToString. A NULL in a numeric or date column makes Convert throw
            // InvalidCastException, which the calling method then wraps.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.Sex = dr["Sex"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            entity.Charge_Date = Convert.ToDateTime(dr["Charge_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.PayType_Code = dr["PayType_Code"].ToString();
            entity.PayType_Name = dr["PayType_Name"].ToString();
            entity.Pay_Amount = Convert.ToDecimal(dr["Pay_Amount"]);
            entity.PointCard_ID = dr["PointCard_ID"].ToString();
            entity.PointCard_Type = dr["PointCard_Type"].ToString();
            entity.PointCard_Name = dr["PointCard_Name"].ToString();
            entity.PointCard_Price = Convert.ToDecimal(dr["PointCard_Price"]);
            entity.PointCard_SrvCount = Convert.ToInt32(dr["PointCard_SrvCount"]);
            entity.PointCard_Begin_Date = Convert.ToDateTime(dr["PointCard_Begin_Date"]);
            entity.PointCard_End_Date = Convert.ToDateTime(dr["PointCard_End_Date"]);
            entity.PointCard_Term = dr["PointCard_Term"].ToString();
            entity.Remark = dr["Remark"].ToString();
            entity.Bill_Status = dr["Bill_Status"].ToString();
            entity.Bill_Type = dr["Bill_Type"].ToString();
            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
            entity.CX_BizNo = dr["CX_BizNo"].ToString();
            entity.Settle_Account_Flag = dr["Settle_Account_Flag"].ToString();
            entity.Payonline_OrderNo = dr["Payonline_OrderNo"].ToString();
        }

		#endregion

		#region Get DataList

        /// <summary>
        /// 得到数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL语句的WHERE部分（监视"WHERE"和"AND"保留字）</param>
        /// <param name="orderBy">排序字符串（监视"AND"保留字）</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no WHERE clause is added.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on a trimmed, upper-cased copy, so " where RID=1" and "And RID=1" are
            // both rejected. It is a plain prefix test, so any filter whose first letters are AND
            // or WHERE is rejected. These throws sit before the try, so their messages reach the
            // caller without the method-path prefix.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
            }
            string cmdText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter and the order text are inserted exactly as written. For example,
                // sqlFilter "Shop_Code='S01'" and orderBy "Charge_Date DESC" give "SELECT * FROM
                // <prefix>Member_PointCardCharges WHERE 1=1 AND Shop_Code='S01' ORDER BY
                // Charge_Date DESC".
                cmdText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 得到数据分页列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL语句的WHERE部分（监视"WHERE"和"AND"保留字）</param>
        /// <param name="orderBy">排序字符串（监视"AND"保留字）</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
            }
            // No SQL is built here. The table name, the raw filter without WHERE, RID as the key
            // field, the order text, the page index and the page size all go to the stored
            // procedure, which does the paging. Only the filter prefix is checked; currPage and
            // pageSize are passed through unchecked.
            SqlParameter[] parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "Member_PointCardCharges"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };
            try
            {
                // Uses the ConnectionString member inherited from DAOBase, as GetDataListCnt does,
                // rather than DBConfig.ConnectionString. Returns the first result set of the
                // procedure.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.GetDataList(...):" + ex.Message);
            }
        }
		#endregion 

		#region GetDataListCnt
        /// <summary>
        /// 根据条件得到记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike GetDataList, the filter checks here sit inside the try, so a rejected
                // filter surfaces with the "GetDataListCnt(...):" prefix in front of its message.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // No "1=1 AND" is used here; the filter directly follows WHERE. For example,
                    // "Bill_Status='1'" gives "SELECT COUNT(*) FROM
                    // <prefix>Member_PointCardCharges WHERE Bill_Status='1'". An empty filter
                    // leaves only a trailing space, so every row is counted.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a SQL int, which arrives boxed as Int32, so the direct unboxing
                // cast succeeds.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdText);
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.GetDataListCnt(...):" + ex.Message);
            }
        }
		#endregion

        #region GetTotalCharges
        /// <summary>
        /// 根据条件得到消费总额
        /// </summary>
        /// <param name="totalCharges"></param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            // The total starts at 0 and stays 0 if no row is read or the sum is NULL.
            totalCharges = 0.0M;
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
                }
                if (sqlFilterUpper.StartsWith("AND"))
                {
                    throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // The filter is built the same way as in GetDataListCnt, with the checks inside
                // the try and the condition placed directly after WHERE.
                string cmdText = SQL_GET_TOTALCHARGES + " " + sqlFilter;
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, cmdText);
                if (dr.Read())
                {
                    // SUM over zero matching rows returns NULL, which arrives as DBNull.Value, and
                    // this check keeps the total at 0 in that case. For example, matching rows
                    // with Pay_Amount 100.50 and 20 give 120.50.
                    if (dr["TotalCharges"] != null && dr["TotalCharges"] != DBNull.Value)
                        totalCharges = Convert.ToDecimal(dr["TotalCharges"]);
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.GetTotalCharges(...):" + ex.Message);
            }
        }
		#endregion

		#region Private methods
        /// <summary>
        /// 参数
        /// </summary>
        /// <param name="entity">entity</param>
        /// <returns>参数</returns>
        private SqlParameter[] GetParameters(PointCardChargeInfo entity)
        {
            // Builds one parameter per entity column, plus @RID, for both Insert and Update.
            // SqlClient binds them by name, so their order is irrelevant. A new column must be
            // added here, in FillEntity and in the SQL texts that should use it.
            return new SqlParameter[]{
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID), 
                        SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar, entity.CardNo), 
                        SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar, entity.MemberID), 
                        SQLHelper.MakeInParam("@Name",SqlDbType.VarChar, entity.Name), 
                        SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar, entity.Sex), 
                        SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar, entity.MobileNo), 
                        SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar, entity.BizNo), 
                        SQLHelper.MakeInParam("@Charge_Date",SqlDbType.DateTime, entity.Charge_Date),
                        SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar, entity.Operator_Code), 
                        SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar, entity.Operator_Name), 
                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar, entity.Shop_Code), 
                        SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar, entity.Shop_Name), 
                        SQLHelper.MakeInParam("@PayType_Code",SqlDbType.VarChar, entity.PayType_Code), 
                        SQLHelper.MakeInParam("@PayType_Name",SqlDbType.VarChar, entity.PayType_Name), 
                        SQLHelper.MakeInParam("@Pay_Amount",SqlDbType.Decimal,entity.Pay_Amount),
                        SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar, entity.PointCard_ID), 
                        SQLHelper.MakeInParam("@PointCard_Type",SqlDbType.VarChar, entity.PointCard_Type), 
                        SQLHelper.MakeInParam("@PointCard_Name",SqlDbType.VarChar, entity.PointCard_Name), 
                        SQLHelper.MakeInParam("@PointCard_Price",SqlDbType.Decimal,entity.PointCard_Price),
                        SQLHelper.MakeInParam("@PointCard_SrvCount",SqlDbType.Int, entity.PointCard_SrvCount), 
                        SQLHelper.MakeInParam("@PointCard_Begin_Date",SqlDbType.DateTime, entity.PointCard_Begin_Date), 
                        SQLHelper.MakeInParam("@PointCard_End_Date",SqlDbType.DateTime, entity.PointCard_End_Date), 
                        SQLHelper.MakeInParam("@PointCard_Term",SqlDbType.VarChar, entity.PointCard_Term),
                        SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar, entity.Remark), 
                        SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar, entity.Bill_Status), 
                        SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar, entity.Bill_Type),
                        SQLHelper.MakeInParam("@BCX_BizNo",SqlDbType.VarChar, entity.BCX_BizNo), 
                        SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar, entity.CX_BizNo), 
                        SQLHelper.MakeInParam("@Settle_Account_Flag",SqlDbType.VarChar, entity.Settle_Account_Flag), 
                        SQLHelper.MakeInParam("@Payonline_OrderNo",SqlDbType.VarChar, entity.Payonline_OrderNo)
                    };
        }

        /// <summary>
        /// 得到主键参数
        /// </summary>
        /// <param name="rID">实体ID</param>
        /// <returns>结果</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Shared by Delete, ExistsByID and GetEntity(int), whose SQL all filter on RID=@RID.
            return new SqlParameter[]
            {
                SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
            };
        }

		#endregion

        #region UpdateBillStatus

        /// <summary>
        /// 更新单据状态
        /// </summary>
        /// <param name="key">Kye</param>
        /// <param name="billStatus">单据状态</param>
        /// <param name="trans">DB Transaction</param>
        /// <returns>结果</returns>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                // Runs on the caller's transaction and returns false when no row has this key.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, key), 
                    SQLHelper.MakeInParam("@Bill_Status", SqlDbType.VarChar, billStatus)
                };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);
                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.UpdateBillStatus(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新出库交易单号
        /// </summary>
        /// <param name="key">Kye</param>
        /// <param name="cxBizNo">出库交易单号</param>
        /// <param name="trans">DB Transaction</param>
        /// <returns>结果</returns>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                // Runs on the caller's transaction and changes only CX_BizNo. Returns false when
                // no row has this key.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, key),
                    SQLHelper.MakeInParam("@CX_BizNo", SqlDbType.VarChar, cxBizNo)
                };
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CXBIZNO, parms);
                return (result > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(@"DAL.PointCardCharge.PointCardCharge.UpdateCXBizNo(...):" + ex.Message);
            }
        }
        #endregion

        #region SQLStatement
        /// <summary>
        /// The column list leaves out RID, so the database generates it. The trailing SELECT
        /// returns that new value to Insert.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Member_PointCardCharges(CardNo,MemberID,Name,Sex,MobileNo,BizNo,Charge_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,PayType_Code,PayType_Name,Pay_Amount,PointCard_ID,PointCard_Type,PointCard_Name,PointCard_Price,PointCard_SrvCount,PointCard_Begin_Date,PointCard_End_Date,PointCard_Term,Remark,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Settle_Account_Flag,Payonline_OrderNo)VALUES(@CardNo,@MemberID,@Name,@Sex,@MobileNo,@BizNo,@Charge_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@PayType_Code,@PayType_Name,@Pay_Amount,@PointCard_ID,@PointCard_Type,@PointCard_Name,@PointCard_Price,@PointCard_SrvCount,@PointCard_Begin_Date,@PointCard_End_Date,@PointCard_Term,@Remark,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Settle_Account_Flag,@Payonline_OrderNo);SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Member_PointCardCharges WHERE RID=@RID";
        /// <summary>
        /// This SET list leaves BizNo, PointCard_Term, Bill_Status, Bill_Type, BCX_BizNo, CX_BizNo
        /// and Payonline_OrderNo unchanged, even though GetParameters supplies them. Of these,
        /// BizNo, Bill_Status and CX_BizNo can be changed through UpdateBizNo, UpdateBillStatus and
        /// UpdateCXBizNo.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix
                                    + @"Member_PointCardCharges SET CardNo=@CardNo,MemberID=@MemberID,Name=@Name,Sex=@Sex,MobileNo=@MobileNo,Charge_Date=@Charge_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,PayType_Code=@PayType_Code,PayType_Name=@PayType_Name,Pay_Amount=@Pay_Amount,PointCard_ID=@PointCard_ID,PointCard_Type=@PointCard_Type,PointCard_Name=@PointCard_Name,PointCard_Price=@PointCard_Price,PointCard_SrvCount=@PointCard_SrvCount,PointCard_Begin_Date=@PointCard_Begin_Date,PointCard_End_Date=@PointCard_End_Date,Remark=@Remark,Settle_Account_Flag=@Settle_Account_Flag WHERE RID=@RID";
        
        private string SQL_UPDATE_BIZNO = @"UPDATE " + Tb_Prefix + @"Member_PointCardCharges SET BizNo=@BizNo WHERE RID=@RID";

        private string SQL_UPDATE_BILLSTATUS = @"UPDATE " + Tb_Prefix + @"Member_PointCardCharges SET Bill_Status=@Bill_Status WHERE RID=@RID";
        private string SQL_UPDATE_CXBIZNO = @"UPDATE " + Tb_Prefix + @"Member_PointCardCharges SET CX_BizNo=@CX_BizNo WHERE RID=@RID";
        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Member_PointCardCharges WHERE RID=@RID";
        private string SQL_GETENTITY_BY_BIZNO = @"SELECT * FROM " + Tb_Prefix + @"Member_PointCardCharges WHERE BizNo=@BizNo";
        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Member_PointCardCharges WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Member_PointCardCharges WHERE Name=@Name";
        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Member_PointCardCharges";
        /// <summary>
        /// This text and SQL_GET_TOTALCHARGES have no WHERE. GetDataListCnt and GetTotalCharges
        /// append a space and "WHERE &lt;filter&gt;" when a filter is given.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Member_PointCardCharges";
        private string SQL_GET_TOTALCHARGES = @"SELECT SUM(Pay_Amount) as TotalCharges FROM " + Tb_Prefix + @"Member_PointCardCharges";
        /// <summary>
        /// The stored procedure name, with the table prefix in front. Only the paged GetDataList
        /// calls it, with six named parameters.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";//数据获取的存储过程

		#endregion

    }
}
