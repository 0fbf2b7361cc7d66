/*
 * Stores and reads rows of the prefixed Point_Donate table, where each row records points given to
 * a member card along with its bill status and related document numbers. Each public method builds
 * a SqlParameter array, runs one statement through SQLHelper, and maps rows back through
 * FillEntity. Whole-record writes get their parameters from GetParameters, and key lookups get
 * theirs from GetKeyParameter. Insert, UpdateBillStatus and UpdateCXBizNo run on a SqlTransaction
 * the caller supplies, so the caller must commit or roll back; the other methods open their own
 * connection. Errors from the database calls are rethrown as a plain Exception whose message
 * starts with CODE_PATH.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Sale;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{
    /// <summary>
    /// 功能描述：积分赠送
    /// </summary>
    public class PointDonate : DAOBase
    {
        #region 变量声明
        /// <summary>
        /// Prefix of every wrapped error message, so a message reads like
        /// "DAL.PointDonate.PointDonateLog.Insert(...):" followed by the original error text.
        /// </summary>
        private const string CODE_PATH = "DAL.PointDonate.";
        /// <summary>
        /// Shared by Insert, Update, UpdateBillStatus and UpdateCXBizNo, and overwritten on each
        /// call; its value is only used within the call that set it.
        /// </summary>
        SqlParameter[] parms;
        #endregion

        #region SQL语句
        /// <summary>
        /// The trailing SELECT SCOPE_IDENTITY() makes the same batch return the identity value
        /// created by this insert, which Insert reads as a scalar.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Point_Donate(CardNo,MemberID,Name,MobileNo,Donate_Type,Donate_BizNo,BizNo,Donate_Points,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Operate_Date,Operator_Code,Operator_Name,Remark,Shop_Code,Shop_Name)VALUES(@CardNo,@MemberID,@Name,@MobileNo,@Donate_Type,@Donate_BizNo,@BizNo,@Donate_Points,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Operate_Date,@Operator_Code,@Operator_Name,@Remark,@Shop_Code,@Shop_Name);SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Point_Donate WHERE RID=@RID";
        /// <summary>
        /// Donate_BizNo, Bill_Status, Bill_Type, BCX_BizNo and CX_BizNo are left out here, so
        /// Update never changes them; the last three are changed only through their own UPDATE
        /// statements below.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Point_Donate SET CardNo=@CardNo,MemberID=@MemberID,Name=@Name,MobileNo=@MobileNo,Donate_Type=@Donate_Type,BizNo=@BizNo,Donate_Points=@Donate_Points,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Remark=@Remark,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name WHERE RID=@RID";
        /// <summary>
        /// Used by UpdateBillStatus to change only the status column of one row.
        /// </summary>
        private string SQL_UPDATE_BILLSTATUS = "UPDATE " + Tb_Prefix + "Point_Donate SET Bill_Status=@Bill_Status WHERE RID=@RID";
        /// <summary>
        /// Used by UpdateCXBizNo to set only the linked document number of one row.
        /// </summary>
        private string SQL_UPDATE_CXBIZNO = "UPDATE " + Tb_Prefix + "Point_Donate SET CX_BizNo=@CX_BizNo WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Point_Donate WHERE RID=@RID";
        /// <summary>
        /// BizNo is not constrained here, so several rows may match; GetEntityByBizNo keeps only
        /// the first row the reader returns.
        /// </summary>
        private string SQL_GETENTITY_BY_BIZNO = "SELECT * FROM " + Tb_Prefix + "Point_Donate WHERE BizNo=@BizNo";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Point_Donate WHERE RID=@RID";
        /// <summary>
        /// ExistsByName checks only whether at least one row with this exact Name comes back.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Point_Donate WHERE Name=@Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Point_Donate";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Point_Donate";
        /// <summary>
        /// Name of the paging stored procedure, built with the same table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Instance field initializers above read this static at construction time, and by then
        /// static initialization has already run, so the prefix is set even though it is declared
        /// last.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public PointDonate() { }
        #endregion

        #region 公共函数

        /// <summary>
        /// 插入。
        /// </summary>
        /// <returns>bool.</returns>
        public bool Insert(PointDonateInfo entity, SqlTransaction trans, out int RID)
        {
            // Set before the try so the out parameter is assigned on every path; it stays 0 when
            // no usable identity comes back.
            RID = 0;
            try
            {
                this.parms = GetParameters(entity);
                // Runs on the caller's transaction, so the new row is only permanent once the
                // caller commits.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // SCOPE_IDENTITY comes back as a decimal, so it is converted before the check; for
                // example, a value of 42 passes and sets RID to 42.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    RID = int.Parse(insertedID.ToString());
                }
                // Returns true even when RID stayed 0, so callers that need the key should check
                // RID rather than the return value.
                return true;
            }
            catch (Exception ex)
            {
                // The original exception type and stack are dropped; only its message survives in
                // the new text.
                throw new Exception(CODE_PATH + "PointDonateLog.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 指定ID的刪除。
        /// </summary>
        /// <returns>bool.</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Returns true only when at least one row with that RID was deleted; a missing RID
                // gives false, not an error.
                int retValue = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return retValue > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonateLog.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 修改。
        /// </summary>
        /// <returns>bool.</returns>
        public bool Update(PointDonateInfo entity)
        {
            try
            {
                this.parms = GetParameters(entity);
                // GetParameters also supplies values the UPDATE text does not use; only the
                // columns named in SQL_UPDATE change, and the row is matched by entity.RID.
                int retValue = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return retValue > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonateLog.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <returns>bool.</returns>
        public bool ExistsByID(int rID)
        {
            bool retValue = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // One row read is enough to prove existence; the reader is closed on the success
                // path before returning.
                if (dataReader.Read())
                    retValue = true;
                dataReader.Close();
                return retValue;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonateLog.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        /// <returns>bool.</returns>
        public bool ExistsByName(string name)
        {
            bool retValue = false;
            try
            {
                // Name is sent as VarChar, matched against the table with an equality test.
                SqlParameter[] parms = {
                    SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,name)
                    };
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dataReader.Read())
                    retValue = true;
                dataReader.Close();
                return retValue;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonateLog.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得一个对象实体
        /// </summary>
        public PointDonateInfo GetEntity(int rID)
        {
            // A new entity is returned even when no row matches, so a miss looks like an empty
            // object whose fields keep their initial values, not null.
            PointDonateInfo entity = new PointDonateInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is mapped; RID is the key column, so at most one row is
                // expected.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonateLog.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得一个对象实体
        /// </summary>
        public PointDonateInfo GetEntityByBizNo(string bizNo)
        {
            // Same miss rule as GetEntity: callers get an unfilled entity rather than null when
            // the BizNo is unknown.
            PointDonateInfo entity = new PointDonateInfo();
            try
            {
                SqlParameter[] parms = { 
                     SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo)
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
                throw new Exception(CODE_PATH + "PointDonateLog.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 私有实体类设值方法
        /// </summary>
        private void FillEntity(PointDonateInfo entity, SqlDataReader dr)
        {
            // Numeric and date columns go through Convert, which throws on a DBNull value; those
            // columns must hold data for the mapping to succeed.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Donate_Type = dr["Donate_Type"].ToString();
            entity.Donate_BizNo = dr["Donate_BizNo"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            // Points are read as an Int32, matching the SqlDbType.Int used when writing them.
            entity.Donate_Points = Convert.ToInt32(dr["Donate_Points"]);
            entity.Bill_Status = dr["Bill_Status"].ToString();
            entity.Bill_Type = dr["Bill_Type"].ToString();
            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
            entity.CX_BizNo = dr["CX_BizNo"].ToString();
            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Remark = dr["Remark"].ToString();

        }

        /// <summary>
        /// 获得数据列表
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件（不带WHERE）</param>
        /// <param name="orderBy">排序</param>

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which means no WHERE clause is added.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on a trimmed, upper-cased copy, so " where x=1" is rejected too,
            // while the untrimmed original is what gets appended.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sqlFromWhere = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The "1=1 AND" prefix lets the filter be joined as-is; for example,
                // "Bill_Status='1'" with "RID DESC" gives "SELECT * FROM <prefix>Point_Donate
                // WHERE 1=1 AND Bill_Status='1' ORDER BY RID DESC".
                sqlFromWhere += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended verbatim, so it must be valid ORDER BY text such as
                // "Operate_Date DESC".
                sqlFromWhere += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlFromWhere);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonateLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得数据列表(存储过程)
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter">SQL过滤条件（不带WHERE）</param>
        /// <param name="orderBy">排序方式</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The paging procedure receives the view name, key field, filter and order as strings,
            // plus the page index and page size, and returns one page as its first result set.
            SqlParameter[] parms =
				{
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,"va_Point_Donate"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
			        SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),
				};
            try
            {
                // Unlike the other reads, this one calls the procedure through the inherited
                // ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonateLog.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回符合条件的记录数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件（不带WHERE）</param>
        /// <returns>返回符合条件的记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {

                // Here the where/and checks sit inside the try, so their messages reach the caller
                // wrapped with the CODE_PATH prefix.
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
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
                    // Unlike GetDataList, no "1=1 AND" is used; "Bill_Status='1'" becomes "SELECT
                    // COUNT(*) FROM <prefix>Point_Donate WHERE Bill_Status='1'".
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlFromWhere = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns a SQL int, so the boxed scalar can be unboxed straight to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlFromWhere);

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonateLog.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得参数数组
        /// </summary>
        /// <returns>参数数组</returns>
        private SqlParameter[] GetParameters(PointDonateInfo entity)
        {
            // Holds every column plus @RID; INSERT ignores @RID, and UPDATE uses it only in its
            // WHERE clause.
            SqlParameter[] parms = {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID ),
                SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code ),
                SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name ),
				SQLHelper.MakeInParam("@CardNo", SqlDbType.VarChar, entity.CardNo ),
				SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar, entity.MemberID ),
				SQLHelper.MakeInParam("@Name", SqlDbType.VarChar, entity.Name ),
				SQLHelper.MakeInParam("@MobileNo", SqlDbType.VarChar, entity.MobileNo ),
				SQLHelper.MakeInParam("@Donate_Type", SqlDbType.VarChar, entity.Donate_Type ),
				SQLHelper.MakeInParam("@Donate_BizNo", SqlDbType.VarChar, entity.Donate_BizNo ),
				SQLHelper.MakeInParam("@BizNo", SqlDbType.VarChar, entity.BizNo ),
				SQLHelper.MakeInParam("@Donate_Points", SqlDbType.Int, entity.Donate_Points ),
				SQLHelper.MakeInParam("@Bill_Status", SqlDbType.VarChar, entity.Bill_Status ),
				SQLHelper.MakeInParam("@Bill_Type", SqlDbType.VarChar, entity.Bill_Type ),
				SQLHelper.MakeInParam("@BCX_BizNo", SqlDbType.VarChar, entity.BCX_BizNo ),
				SQLHelper.MakeInParam("@CX_BizNo", SqlDbType.VarChar, entity.CX_BizNo ),
				SQLHelper.MakeInParam("@Operate_Date", SqlDbType.DateTime, entity.Operate_Date ),
				SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code ),
				SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name ),
				SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark )};
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parameters = { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };
            return parameters;
        }
        /// <summary>
        ///根据主键更新单据状态（审核）
        /// </summary>
        /// <param name="key">主键</param>
        /// <param name="billStatus">单据状态</param>
        /// <param name="trans">事务</param>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                // Runs on the caller's transaction, so the status change commits or rolls back
                // together with the caller's other work; it returns false when no row has that
                // key.
                parms = new SqlParameter[]{
                     SQLHelper.MakeInParam("@RID",SqlDbType.Int,key),
                     SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,billStatus)
                    };
                int retValue = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);
                return retValue > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.UpdateBillStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        ///更新积分调单关联的赠送单号
        /// </summary>
        /// <param name="key">主键</param>
        /// <param name="cxBizNo">关联单号</param>
        /// <param name="trans">事务</param>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                // Sets only CX_BizNo on the caller's transaction; it returns true only when a row
                // with this key was updated.
                parms = new SqlParameter[]{
                     SQLHelper.MakeInParam("@RID",SqlDbType.Int,key),
                     SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,cxBizNo)
                    };
                int retValue = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CXBIZNO, parms);
                return retValue > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "PointDonate.UpdateCXBizNo(...):" + ex.Message);
            }
        }
        #endregion
    }
}
