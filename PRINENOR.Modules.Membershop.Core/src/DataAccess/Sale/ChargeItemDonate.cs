/*
 * Reads and writes rows of the ChargeItem_Donate_Master table, each addressed by its RID column.
 * Insert adds a row and passes back the SCOPE_IDENTITY() value through masterID. The RID-keyed
 * updaters for BizNo, Stock_Bill_No, Bill_Status and CX_BizNo then change one column at a time
 * inside the caller's SqlTransaction. Delete, Update, the Exists checks, the entity readers and
 * the unpaged list run on DBConfig.ConnectionString, while the paged list and the count use the
 * inherited ConnectionString. GetParameters feeds both Insert and Update, and FillEntity maps a
 * reader row back into a ChargeItemDonateInfo.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using VU=PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Sale;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{

	/// <summary>
	/// 充次赠送详情表
	/// </summary>
	public class ChargeItemDonate:DAOBase
	{
		private const string CODE_PATH="DAL.Donate.";
        /// <summary>
        /// Read from DBConfig once per type; every SQL string and the paging procedure name below
        /// are built from it when an instance is created.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        /// <summary>
        /// The trailing SELECT SCOPE_IDENTITY() makes the batch return the identity value produced
        /// by this insert, which Insert reads as a scalar; RID is not in the column list.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Donate_Master" +
            "(Shop_Code,Shop_Name,Donate_Type,Donate_BizNo,BizNo,CardNo,MemberID,Name,MobileNo,Customer_Type,Bill_Status,Bill_Type,BCX_BizNo,CX_BizNo,Stock_Bill_No,Operate_Date,Operator_Code,Operator_Name,Remark)" +
        "VALUES(@Shop_Code,@Shop_Name,@Donate_Type,@Donate_BizNo,@BizNo,@CardNo,@MemberID,@Name,@MobileNo,@Customer_Type,@Bill_Status,@Bill_Type,@BCX_BizNo,@CX_BizNo,@Stock_Bill_No,@Operate_Date,@Operator_Code,@Operator_Name,@Remark);SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Donate_Master" + " WHERE RID=@RID";
        /// <summary>
        /// Leaves Donate_BizNo, Bill_Status, Bill_Type, BCX_BizNo, CX_BizNo and Stock_Bill_No
        /// unchanged; Bill_Status, CX_BizNo and Stock_Bill_No have their own updaters below, and in
        /// this class the other three are written only by Insert.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Donate_Master" + " SET Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Donate_Type=@Donate_Type,BizNo=@BizNo,CardNo=@CardNo,MemberID=@MemberID,Name=@Name,MobileNo=@MobileNo,Customer_Type=@Customer_Type,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Remark=@Remark WHERE RID=@RID";
        private string SQL_UPDATE_BIZNO = "UPDATE " + Tb_Prefix + "ChargeItem_Donate_Master" + " SET BizNo=@BizNo WHERE RID=@RID";
        private string SQL_UPDATE_STOCK_BILL_NO = "UPDATE " + Tb_Prefix + "ChargeItem_Donate_Master" + " SET Stock_Bill_No=@Stock_Bill_No WHERE RID=@RID";
        private string SQL_UPDATE_BILLSTATUS = "UPDATE " + Tb_Prefix + "ChargeItem_Donate_Master" + " SET Bill_Status=@Bill_Status WHERE RID=@RID";
        private string SQL_UPDATE_CXBIZNO = "UPDATE " + Tb_Prefix + "ChargeItem_Donate_Master" + " SET CX_BizNo=@CX_BizNo WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Donate_Master" + " WHERE RID=@RID";
        private string SQL_GETENTITY_BY_BIZNO = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Donate_Master" + " WHERE BizNo=@BizNo";
        /// <summary>
        /// Same query as SQL_GETENTITY; ExistsByID only checks whether a first row can be read.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Donate_Master" + " WHERE RID=@RID";
        /// <summary>
        /// Exact match on Shop_Name, not on Shop_Code.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Donate_Master" + " WHERE Shop_Name=@Shop_Name";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Donate_Master";
        /// <summary>
        /// Used by GetDataListCnt, which appends its own WHERE clause.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Donate_Master";
        /// <summary>
        /// Name of the stored procedure the paged GetDataList calls, built with the table prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        /// <summary>
        /// Shared parameter array that the insert and update methods assign right before executing;
        /// every such call overwrites it.
        /// </summary>
        private SqlParameter[] parms;

		
		#region 构造方法
		
		public ChargeItemDonate()
		{

		}
		#endregion

		#region Donate成员方法
        
		/// <summary>
		/// 增加一条记录    
		/// </summary>
		/// <param name="entity">充次赠送实体</param>
		/// <param name="trans"></param>
		/// <param name="masterID"></param>		
		/// <returns></returns>
		public bool Insert(ChargeItemDonateInfo entity,SqlTransaction trans,out int masterID)
		{
			// Stays 0 if the scalar comes back null or not positive, while the method still
			// returns true.
			masterID=0;
			try
			{

				#region 输入参数
				this.parms=GetParameters(entity);	
				#endregion
				// Executes in the caller's transaction, so the new row stays uncommitted until the
				// caller commits.
				var insertedID=VU.SQLHelper.ExecuteScalar(trans,CommandType.Text, SQL_INSERT,this.parms);
                // SCOPE_IDENTITY() yields a numeric value that arrives boxed as a decimal, so a
                // direct (int) cast would throw; Convert.ToInt32 tests it and int.Parse of its
                // text, for example "57", sets masterID to 57.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    masterID = int.Parse(insertedID.ToString());
                }
                // True whenever no exception occurs, even if masterID stayed 0.
                return true;
			}
			catch(Exception ex)
			{
                // Only the original message is kept; the original exception type is replaced by a
                // plain Exception.
                throw new Exception("DAL.Donate.Donate.Insert(...):" + ex.Message);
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
                #region 输入参数
                this.parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo),
					                                     VU.SQLHelper.MakeInParam("@RID",SqlDbType.Int,chargeID)
													             };
                #endregion
                // Runs in the caller's transaction and changes only BizNo; false means no row has
                // that RID.
                var cnt = VU.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BIZNO, this.parms);
                return cnt > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.UpdateBizNo(...):" + ex.Message);
            }
        }

        public bool UpdateStockBillNo(string stockBillNo, int RID, SqlTransaction trans)
        {
            try
            {
                #region 输入参数
                this.parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@Stock_Bill_No",SqlDbType.VarChar,stockBillNo),
					                                     VU.SQLHelper.MakeInParam("@RID",SqlDbType.Int,RID)
													             };
                #endregion
                // Only Stock_Bill_No changes, inside the caller's transaction; false when no row
                // matches the RID.
                var cnt = VU.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_STOCK_BILL_NO, this.parms);
                return cnt > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.UpdateStockBillNo(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条记录（按ID删除）
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool Delete(int rID)
        {
            try
            {
                #region 输入参数
                var parms = GetKeyParameter(rID);				
                #endregion

                // Runs on DBConfig.ConnectionString outside any caller transaction, so the delete
                // takes effect as soon as the statement completes.
                var cnt = VU.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return (cnt > 0);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        ///  修改一条记录
        /// </summary>
        /// <param name="entity"></param>		
        /// <returns></returns>
        public bool Update(ChargeItemDonateInfo entity)
        {        
			try
			{				 
				#region 输入参数
				// GetParameters supplies all twenty parameters; SQL_UPDATE uses @RID to find the
				// row and writes only the columns it names.
				this.parms=GetParameters(entity);				
				#endregion

                // Runs outside the transactions used by Insert and the RID-keyed updaters.
                var cnt = VU.SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, this.parms);
                return cnt > 0;        
			}
			catch(Exception ex)
			{
                throw new Exception("DAL.Donate.Donate.Update(...):" + ex.Message);
            }

        }

        /// <summary>
        /// 根据ID判断一条记录是否存在
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;          
            try
            {
                #region 输入参数
                var parms = GetKeyParameter(rID);				
                #endregion

                var sdr = VU.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Any readable row counts; its columns are not inspected.
                if (sdr.Read()) { exists = true; }
                sdr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.ExistsByID(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 根据商店名称判断一条记录是否存在
        /// </summary>
        /// <param name="shop_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string shop_Name)
        {
            bool exists = false;          
            try
            {
                #region 输入参数
                SqlParameter[] parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,shop_Name)
													             };
                #endregion

                var sdr = VU.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                // True if at least one row has exactly this Shop_Name, so duplicated names also
                // return true.
                if (sdr.Read()) { exists = true; }
                sdr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.ExistsByName(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据ID查找一个对象实体
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
        public ChargeItemDonateInfo GetEntity(int rID)
		{      
			// Created up front and returned even when no row matches, so a missing RID yields an
			// entity with default property values rather than null.
			ChargeItemDonateInfo entity=new ChargeItemDonateInfo();
            try
            {
                #region 输入参数
                var parms = GetKeyParameter(rID);
                #endregion

                var dr = VU.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                // Only the first row is mapped.
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.GetEntity(...):" + ex.Message);
            }

		}

        /// <summary>
        /// Looks the row up by BizNo instead of RID; when nothing matches, a default entity is
        /// returned as in the RID overload.
        /// </summary>
        public ChargeItemDonateInfo GetEntity(string bizNo)
        {
            ChargeItemDonateInfo entity = new ChargeItemDonateInfo();
            try
            {
                #region 输入参数
                var parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,bizNo)};
                #endregion

                var dr = VU.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_BIZNO, parms);
                // If several rows share the BizNo, the first row the reader returns is mapped; the
                // query has no ORDER BY, so which row that is is not fixed.
                if (dr.Read())
                {
                    this.FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 给一个Entity对象实体填充属性值
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="dr">SqlDataReader</param>
        /// <returns></returns>
        private void FillEntity(ChargeItemDonateInfo entity, SqlDataReader dr)
        {
            // RID and Operate_Date go through Convert, which throws on DBNull; the text columns go
            // through ToString, which turns DBNull into an empty string.
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Shop_Code = dr["Shop_Code"].ToString();
            entity.Shop_Name = dr["Shop_Name"].ToString();
            entity.Donate_Type = dr["Donate_Type"].ToString();
            entity.Donate_BizNo = dr["Donate_BizNo"].ToString();
            entity.BizNo = dr["BizNo"].ToString();
            entity.CardNo = dr["CardNo"].ToString();
            entity.MemberID = dr["MemberID"].ToString();
            entity.Name = dr["Name"].ToString();
            entity.MobileNo = dr["MobileNo"].ToString();
            entity.Customer_Type = dr["Customer_Type"].ToString();
            entity.Bill_Status = dr["Bill_Status"].ToString();
            entity.Bill_Type = dr["Bill_Type"].ToString();
            entity.BCX_BizNo = dr["BCX_BizNo"].ToString();
            entity.CX_BizNo = dr["CX_BizNo"].ToString();
            // Stock_Bill_No alone is guarded, so when it is DBNull the entity keeps the value it
            // already had instead of an empty string.
            if (dr["Stock_Bill_No"] != null && dr["Stock_Bill_No"] != DBNull.Value)
            {
                entity.Stock_Bill_No = dr["Stock_Bill_No"].ToString();
            }
            entity.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
            entity.Operator_Code = dr["Operator_Code"].ToString();
            entity.Operator_Name = dr["Operator_Name"].ToString();
            entity.Remark = dr["Remark"].ToString();
        }

        /// <summary>
        /// 按条件查询(返回DataTable方式)
        /// </summary>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {            
            #region 检查参数值是否合法
            // Null becomes empty, which returns every row.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string filterTrim = sqlFilter.ToUpper().Trim();
            // Checked on an upper-cased, trimmed copy, so a leading "where" or "and" in any case
            // is rejected; the filter must be a bare condition.
            if (filterTrim.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filterTrim.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sql = SQL_GETLIST;            
            if (!String.IsNullOrEmpty(sqlFilter))
            {
                // sqlFilter "Bill_Status='1'" with orderBy "RID DESC" yields SELECT * FROM
                // <prefix>ChargeItem_Donate_Master WHERE 1=1 AND Bill_Status='1' ORDER BY RID
                // DESC.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!String.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            #endregion

            try
            {
                // Returns only the first table of the result set.
                var ds = VU.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];                
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.GetDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 根据条件查询记录(分页)
		/// </summary>
		/// <param name="sqlFilter"></param>
		/// <returns></returns>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter,string orderBy)
		{
            #region 检查参数值是否合法
            // Same validation as the unpaged overload, but the filter is passed on without a WHERE
            // or 1=1 prefix, as the @SqlFilter value.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string filterTrim = sqlFilter.ToUpper().Trim();
            if (filterTrim.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (filterTrim.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            #endregion

			#region 输入参数
            // Passes the prefixed table name and RID as key field name; currPage and pageSize are
            // handed over unchanged, with no range check here.
            var parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "ChargeItem_Donate_Master"),
                                                 VU.SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
													 VU.SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                                                 VU.SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
													 VU.SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
													 VU.SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
													 };
            #endregion

			try
			{
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString and
                // returns the first table the procedure yields.
                var ds = VU.SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];    
			}
			catch(Exception ex)
			{
                throw new Exception("DAL.Donate.Donate.GetDataList(...):" + ex.Message);            
            }

		}

        /// <summary>
        /// 取得符合条件的记录数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
		public int GetDataListCnt(string sqlFilter)
		{
			// The validation sits inside the try, so a rejected filter surfaces with the
			// GetDataListCnt prefix added to its message, unlike the list overloads.
			try
			{
                #region 检查参数值是否合法
                sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
                string filterTrim = sqlFilter.ToUpper().Trim();
                if (filterTrim.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (filterTrim.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }


                if (!String.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // For "Bill_Status='1'" the text is SELECT COUNT(*) FROM
                // <prefix>ChargeItem_Donate_Master WHERE Bill_Status='1'; an empty filter leaves
                // only a trailing space and counts all rows.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                #endregion

                // COUNT(*) returns an int, so the unboxing cast matches the scalar's type.
                return (int)VU.SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, sql);        
			}
			catch(Exception ex)
			{
                throw new Exception("DAL.Donate.Donate.GetDataListCnt(...):" + ex.Message);            
            }

		}

        private SqlParameter[] GetParameters(ChargeItemDonateInfo entity)
        {
			var parms=new SqlParameter[]{VU.SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                                    VU.SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                                    VU.SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                                    VU.SQLHelper.MakeInParam("@Donate_Type",SqlDbType.VarChar,entity.Donate_Type),
                                    VU.SQLHelper.MakeInParam("@Donate_BizNo",SqlDbType.VarChar,entity.Donate_BizNo),
                                    VU.SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),
                                    VU.SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
                                    VU.SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                                    VU.SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),
                                    VU.SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
                                    VU.SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,entity.Customer_Type),
                                    VU.SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,entity.Bill_Status),
                                    VU.SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,entity.Bill_Type),
                                    VU.SQLHelper.MakeInParam("@BCX_BizNo",SqlDbType.VarChar,entity.BCX_BizNo),
                                    VU.SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,entity.CX_BizNo),
                                    VU.SQLHelper.MakeInParam("@Stock_Bill_No",SqlDbType.VarChar,entity.Stock_Bill_No),
                                    VU.SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
                                    VU.SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                                    VU.SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                                    VU.SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark)
					                 };
			return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            var parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
					             };
            return parms;        
        }

        /// <summary>
        /// 更新单据状态
        /// </summary>
        /// <param name="key"></param>
        /// <param name="billStatus"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateBillStatus(int key, string billStatus, SqlTransaction trans)
        {
            try
            {
                #region 输入参数
                this.parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@RID",SqlDbType.Int,key),
					                                     VU.SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,billStatus)
													             };
                #endregion
                // Only Bill_Status is written, inside the caller's transaction; false when no row
                // has that RID.
                var cnt = VU.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_BILLSTATUS, this.parms);
                return cnt > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.UpdateBillStatus(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新充次单业务号
        /// </summary>
        /// <param name="key"></param>
        /// <param name="cxBizNo"></param>
        /// <param name="trans"></param>
        /// <returns></returns>
        public bool UpdateCXBizNo(int key, string cxBizNo, SqlTransaction trans)
        {
            try
            {
                #region 输入参数
                this.parms = new SqlParameter[]{VU.SQLHelper.MakeInParam("@RID",SqlDbType.Int,key),
					                                     VU.SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,cxBizNo)
													             };
                #endregion
                // Only CX_BizNo is written, inside the caller's transaction; false when no row has
                // that RID.
                var cnt = VU.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CXBIZNO, this.parms);
                return cnt > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.Donate.Donate.UpdateCXBizNo(...):" + ex.Message);
            }
        }


		#endregion
			
    }
}
