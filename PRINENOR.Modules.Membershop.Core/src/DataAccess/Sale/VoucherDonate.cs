/*
 * Reads and writes rows of the Voucher_Donate table, whose name is prefixed by DBConfig.Tb_Prefix,
 * through SQLHelper, and maps each row to a VoucherDonateInfo. Single-row statements bind named
 * parameters built by GetParameters or GetKeyParameter, and FillEntity copies a reader row into an
 * entity field by field. Insert, UpdateBillStatus and UpdateCXBizNo run on a SqlTransaction passed
 * in by the caller; the other methods open their own connection from configuration. The list
 * methods either append caller filter and sort text to fixed SELECT statements or pass that text
 * to the Pager201301 stored procedure with page arguments. Errors raised inside the try blocks are
 * rethrown as plain Exceptions whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{
    ///<summary>
	/// 此类是赠券记录表(va_Voucher_Donate)的数据访问类。                            
	///</summary>
	public class VoucherDonate : DAOBase
    {
        #region 常量定义
        /// <summary>
        /// Prefix for every rethrown message: each catch builds CODE_PATH + class and method name +
        /// the caught exception's Message, so only the message text carries over and the original
        /// exception object is not attached.
        /// </summary>
        private const string CODE_PATH = "DAL.VoucherDonate.";
        #endregion

        #region 私有变量...
        /// <summary>
        /// Instance array that Insert, Update, UpdateBillStatus and UpdateCXBizNo each overwrite
        /// just before executing, so no call reads what an earlier call left here. Delete and the
        /// lookup methods declare a local array with the same name, which hides this field inside
        /// them.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// Static, so it is read once when the class is first used; each SQL string below is built
        /// from that value, so all statements target the same prefixed table.
        /// </summary>
        static private string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// The column list and the VALUES list must stay in the same order, pair by pair. RID is
        /// not among the inserted columns.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Voucher_Donate(Shop_Code,Shop_Name,Donate_Type,Donate_BizNo,BizNo,Voucher_Code,Voucher_Name,Face_Value,VoucherNo,CardNo,MemberID,Name,MobileNo,Customer_Type,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Operate_Date,Operator_Code,Operator_Name,Remark)VALUES(@Shop_Code,@Shop_Name,@Donate_Type,@Donate_BizNo,@BizNo,@Voucher_Code,@Voucher_Name,@Face_Value,@VoucherNo,@CardNo,@MemberID,@Name,@MobileNo,@Customer_Type,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Operate_Date,@Operator_Code,@Operator_Name,@Remark)";

        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"Voucher_Donate WHERE RID=@RID";

        /// <summary>
        /// Writes every column of the row whose RID matches from the entity, so the caller must
        /// fill the whole VoucherDonateInfo first; any property left at its default overwrites the
        /// stored value.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Voucher_Donate SET RID=@RID,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Donate_Type=@Donate_Type,Donate_BizNo=@Donate_BizNo,BizNo=@BizNo,Voucher_Code=@Voucher_Code,Voucher_Name=@Voucher_Name,Face_Value=@Face_Value,VoucherNo=@VoucherNo,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,MobileNo=@MobileNo,Customer_Type=@Customer_Type,Bill_Status=@Bill_Status,Bill_Type=@Bill_Type,BCX_BizNo=@BCX_BizNo,CX_BizNo=@CX_BizNo,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Remark=@Remark WHERE RID=@RID";

        /// <summary>
        /// Narrow update used by UpdateBillStatus: only Bill_Status changes and every other column
        /// keeps its stored value.
        /// </summary>
        private string SQL_UPDATE_BILLSTATUS = @"UPDATE " + Tb_Prefix + @"Voucher_Donate SET Bill_Status=@Bill_Status WHERE RID=@RID";

        /// <summary>
        /// Narrow update used by UpdateCXBizNo: only CX_BizNo changes on the row with that RID.
        /// </summary>
        private string SQL_UPDATE_CXBIZNO = @"UPDATE " + Tb_Prefix + @"Voucher_Donate SET CX_BizNo=@CX_BizNo WHERE RID=@RID";

		/// <summary>
		/// Has no ORDER BY. If several rows share one BizNo, GetEntityByBizNo copies only the first
		/// row the reader returns, and which row that is depends on the database.
		/// </summary>
		private string SQL_GETENTITY_BY_BIZNO = @"SELECT * FROM " + Tb_Prefix + @"Voucher_Donate WHERE BizNo=@BizNo";

		private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Voucher_Donate WHERE RID=@RID";

		/// <summary>
		/// Same text as SQL_GETENTITY; ExistsByID only checks whether the reader yields any row and
		/// never reads a column.
		/// </summary>
		private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Voucher_Donate WHERE RID=@RID";

		/// <summary>
		/// Matches on Shop_Name, so ExistsByName answers whether any donation record names that
		/// shop at all.
		/// </summary>
		private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Voucher_Donate WHERE Shop_Name=@Shop_Name";

        private string SQL_GETLIST = @"SELECT * FROM " + Tb_Prefix + @"Voucher_Donate";

		/// <summary>
		/// Base for GetDataListCnt, which appends "WHERE " plus the caller's filter when one is
		/// given.
		/// </summary>
		private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Voucher_Donate";

        /// <summary>
        /// Stored procedure name, prefixed like the tables; the paged GetDataList passes it table
        /// name, filter, key column, sort and page arguments.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + @"Pager201301";
		#endregion

		#region '构造函数 - VoucherDonate.cs'
        public VoucherDonate()
		{

		}
		#endregion

		#region 增加 插入       Insert 1
        /// <summary>
        /// 增加一条新记录, 主键使用内部编码规则.
        /// <returns>bool</returns>
        /// </summary>
        public bool Insert(VoucherDonateInfo entity, SqlTransaction trans)
        {
            try
            {
                // GetParameters maps every property of the entity, @RID included, to a named
                // parameter; SQL Server binds them by name to the placeholders in SQL_INSERT.
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the row only becomes permanent when that
                // transaction commits, and a rollback removes it together with the caller's other
                // work.
                int count = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // One inserted row gives true; zero affected rows gives false without an
                // exception.
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Insert(...):" + ex.Message);
            }
        }
        #endregion
		#region 删除 指定的一条记录 Delete
        /// <summary>
        /// 删除 指定的一条记录
        /// </summary>
        /// <param name="rID">RID</param>
        /// <returns>影响行数</returns>

        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Opens its own connection from DBConfig, so this delete is committed on its own
                // and is not part of any caller's transaction.
                int iRows = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no row has that RID, for example when the same id is deleted a second
                // time.
                return iRows > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Delete(...):" + ex.Message);
            }
        }
		#endregion
		#region 更新   Update
        /// <summary>
        /// 更新指定的记录
        /// </summary>
        /// <returns>bool</returns>

        public bool Update(VoucherDonateInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Uses its own connection, not a caller's transaction, like Delete.
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when no row matches entity.RID; an entity whose RID was never loaded keeps
                // the int default 0 and only updates a row whose RID is 0.
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.Update(...):" + ex.Message);
            }
        }
		#endregion

		#region 查询 是否存在某记录 ExistsByID
        /// <summary>
        /// 按ID查询是否存在某记录
        /// </summary>
        /// <param name="rID">ID</param>
        /// <returns>存在或不存在</returns>
        public bool ExistsByID(int rID)
        {
            bool isExist = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Any returned row counts as a match.
                if (dr.Read()) { isExist = true; }
                dr.Close();
                return isExist;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.ExistsByID(...):" + ex.Message);
            }
        }
        #endregion

        public bool ExistsByName(string shop_Name)
        {
            bool isExist = false;
            try
            {
                SqlParameter[] parms ={
                        SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,shop_Name),
                                     };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read()) { isExist = true; }
                dr.Close();
                return isExist;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.ExistsByName(...):" + ex.Message);
            }
        }

        #region 查询获取   GetEntity
        public VoucherDonateInfo GetEntity(int rID)
        {
            // Created before the query, so when no row matches, the caller still receives a
            // non-null entity holding whatever values a new VoucherDonateInfo has, never null.
            VoucherDonateInfo entity = new VoucherDonateInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is copied; if none comes back the entity stays as
                // constructed.
                if (dr.Read()) { FillEntity(entity, dr); }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetEntity(...):" + ex.Message);
            }
        }
        #endregion

        public VoucherDonateInfo GetEntityByBizNo(String bizNo)
        {
            // As in GetEntity, a lookup that finds nothing returns this new entity rather than
            // null.
            VoucherDonateInfo entity = new VoucherDonateInfo();
            try
            {
                SqlParameter[] parms ={
                        SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar, bizNo) };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BIZNO, parms);
                if (dr.Read()) { FillEntity(entity, dr); }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Donate.GetEntityByBizNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 给实体对象赋值
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>


        private void FillEntity(VoucherDonateInfo entity, SqlDataReader dr)
        {

            // Column names must match the SELECT * result; a missing column makes the reader
            // indexer throw. String columns holding NULL become empty strings, since
            // DBNull.ToString() returns an empty string, while RID, Face_Value and Operate_Date go
            // through Convert, which throws InvalidCastException on DBNull; the caller's catch
            // rewraps that.
            entity.RID = Convert.ToInt32(dr["RID"]);

            entity.Shop_Code = dr["Shop_Code"].ToString();

            entity.Shop_Name = dr["Shop_Name"].ToString();

            entity.Donate_Type = dr["Donate_Type"].ToString();

            entity.Donate_BizNo = dr["Donate_BizNo"].ToString();

            entity.BizNo = dr["BizNo"].ToString();

            entity.Voucher_Code = dr["Voucher_Code"].ToString();

            entity.Voucher_Name = dr["Voucher_Name"].ToString();

            // Read as decimal, matching the SqlDbType.Decimal that GetParameters uses when the
            // value is written.
            entity.Face_Value = Convert.ToDecimal(dr["Face_Value"]);

            entity.VoucherNo = dr["VoucherNo"].ToString();

            entity.CardNo = dr["CardNo"].ToString();

            entity.MemberID = dr["MemberID"].ToString();

            entity.Name = dr["Name"].ToString();

            entity.MobileNo = dr["MobileNo"].ToString();

            entity.Customer_Type = dr["Customer_Type"].ToString();

            entity.Bill_Status = dr["Bill_Status"].ToString();

            entity.Bill_Type = dr["Bill_Type"].ToString();

            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();

            entity.CX_BizNo = dr["CX_BizNo"].ToString();

            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);

            entity.Operator_Code = dr["Operator_Code"].ToString();

            entity.Operator_Name = dr["Operator_Name"].ToString();

            entity.Remark = dr["Remark"].ToString();

        }

        #region 查询的通用方法 - 3个重载方法
        /// <summary>
        /// 该方法用于获取赠券记录列表
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {

            // A null filter becomes empty so the ToUpper and IsNullOrEmpty calls below need no
            // null check.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The filter must be a bare condition because this method writes its own WHERE.
            // Trimming and upper-casing first means "  where x=1" and "And x=1" are refused too.
            // These checks run before the try, so their messages are not prefixed with CODE_PATH.
            if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            if (sqlFilterUpper.StartsWith("AND")) throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");

            String sqlCount = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // "1=1 AND" lets the filter be appended unchanged. Example: filter
                // "Bill_Status='1'" with orderBy "RID DESC" gives SELECT * FROM
                // <prefix>Voucher_Donate WHERE 1=1 AND Bill_Status='1' ORDER BY RID DESC.
                sqlCount = sqlCount + " WHERE 1=1 AND " + sqlFilter;
            }

            // orderBy is appended as written, so it must be valid sort text without the ORDER BY
            // keywords; when both arguments are empty every row comes back in no specified order.
            if (!string.IsNullOrEmpty(orderBy)) sqlCount = sqlCount + " ORDER BY " + orderBy;

            try
            {
                DataSet dsMenu = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlCount);
                // A single SELECT fills the first table of the DataSet, which holds all matching
                // rows with no paging.
                return dsMenu.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataList(...):" + ex.Message);
            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// 分页获取列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <param name="orderBy">排序条件</param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
            if (sqlFilterUpper.StartsWith("AND")) throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");

            // The table name goes in as the literal "va_Voucher_Donate", not as Tb_Prefix +
            // "Voucher_Donate", and RID is named as the key column. The filter is passed without
            // WHERE, and currPage and pageSize are forwarded unchanged.
            SqlParameter[] parms ={
                        SQLHelper.MakeInParam("@TableName",     SqlDbType.VarChar, "va_Voucher_Donate"),
                        SQLHelper.MakeInParam("@SqlFilter",     SqlDbType.VarChar, sqlFilter),
                        SQLHelper.MakeInParam("@KeyFieldName",  SqlDbType.VarChar,"RID" ),
                        SQLHelper.MakeInParam("@OrderBy",       SqlDbType.VarChar, orderBy           ),
                        SQLHelper.MakeInParam("@PageIndex",     SqlDbType.Int, currPage              ),
                        SQLHelper.MakeInParam("@PageSize",      SqlDbType.Int, pageSize              ),
                                  };

            try
            {
                // Takes the ConnectionString inherited from DAOBase, while the unpaged overload
                // uses DBConfig.ConnectionString; only the first result table from the procedure
                // is returned.
                DataSet dsMenu = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return dsMenu.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataList(...):" + ex.Message);
            }
        }

        //--------------------------------------------------------------------------------
        /// <summary>
        /// 获取列表记录数
        /// </summary>
        /// <param name="sqlFilter">SQL过滤条件</param>
        /// <returns>记录数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // These checks run inside the try, so a refused filter is rethrown with the
                // CODE_PATH prefix, unlike in the two GetDataList overloads.
                if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception(@"参数[sqlFilter]的值不能以""where""开头！");
                if (sqlFilterUpper.StartsWith("AND")) throw new Exception(@"参数[sqlFilter]的值不能以""and""开头！");

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Example: filter "Shop_Code='01'" gives SELECT COUNT(*) FROM
                // <prefix>Voucher_Donate WHERE Shop_Code='01'; an empty filter leaves only a
                // trailing space and counts every row.
                string sqlCount = SQL_GETLIST_CNT + " " + sqlFilter;

                // SQL Server returns COUNT(*) as int, boxed in object, so the direct cast unboxes
                // it.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sqlCount);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region 通用的 GetParameters(...)和GetKeyParameter(...) 方法 - 2个重载方法
        /// <summary>
        ///新增 
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(VoucherDonateInfo entity)
        {
            // Names must match the placeholders in SQL_INSERT and SQL_UPDATE; the order in the
            // array does not matter for named parameters on a text command. Strings go as VarChar,
            // Face_Value as Decimal, Operate_Date as DateTime and RID as Int.
            SqlParameter[] parms ={

                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),

                        SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),

                        SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),

                        SQLHelper.MakeInParam("@Donate_Type",SqlDbType.VarChar,entity.Donate_Type),

                        SQLHelper.MakeInParam("@Donate_BizNo",SqlDbType.VarChar,entity.Donate_BizNo),

                        SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),

                        SQLHelper.MakeInParam("@Voucher_Code",SqlDbType.VarChar,entity.Voucher_Code),

                        SQLHelper.MakeInParam("@Voucher_Name",SqlDbType.VarChar,entity.Voucher_Name),

                        SQLHelper.MakeInParam("@Face_Value",SqlDbType.Decimal,entity.Face_Value),

                        SQLHelper.MakeInParam("@VoucherNo",SqlDbType.VarChar,entity.VoucherNo),

                        SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),

                        SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),

                        SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),

                        SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),

                        SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,entity.Customer_Type),

                        SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,entity.Bill_Status),

                        SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,entity.Bill_Type),

                        SQLHelper.MakeInParam("@BCX_BizNo",SqlDbType.VarChar,entity.BCX_BizNo),

                        SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,entity.CX_BizNo),

                        SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),

                        SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),

                        SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),

                        SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark)
                                  };
            return parms;
        }

        /// <summary>
        ///删除，单件查询等 
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // One @RID parameter shared by Delete, ExistsByID and GetEntity, whose statements all
            // filter on RID.
            SqlParameter[] parms ={
                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
                                  };
            return parms;
        }
        #endregion

        public bool UpdateBillStatus(int key, String billStatus, SqlTransaction trans)
        {
            try
            {
                // Replaces the shared parms field with just the key and the new status.
                parms = new SqlParameter[] {                    
                        SQLHelper.MakeInParam("@RID", SqlDbType.Int, key),
                        SQLHelper.MakeInParam("@Bill_Status", SqlDbType.VarChar, billStatus)
                        };
                // Runs on the caller's transaction, so the status change commits or rolls back
                // with the caller's other steps; false when no row has that RID.
                int count = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BILLSTATUS, parms);
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.UpdateBillStatus(...):" + ex.Message);
            }
        }

        public bool UpdateCXBizNo(int key, String cxBizNo, SqlTransaction trans)
        {
            try
            {
                // Replaces the shared parms field with just the key and the new CX_BizNo value.
                parms = new SqlParameter[] {                    
                        SQLHelper.MakeInParam("@RID", SqlDbType.Int, key),
                        SQLHelper.MakeInParam("@CX_BizNo", SqlDbType.VarChar, cxBizNo)
                        };
                // Same transaction rule as UpdateBillStatus: visible only after the caller
                // commits, and false when no row has that RID.
                int count = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CXBIZNO, parms);
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "VoucherDonate.UpdateCXBizNo(...):" + ex.Message);
            }
        }
    }
}
