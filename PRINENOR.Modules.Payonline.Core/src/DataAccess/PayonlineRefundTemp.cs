/*
 * Reads and writes rows of the table named by the configured prefix plus Payonline_Refund_Temp,
 * and maps each row to a PayonlineRefundTempInfo. Insert and Update turn an entity into named
 * parameters through GetParameters. Delete and ExistsByID bind only @RID through GetKeyParameter.
 * Single-row reads go through a SqlDataReader into FillEntity. List reads return a DataTable,
 * either from text SQL built by appending the caller's filter and order clauses or from a prefixed
 * paging stored procedure, and ConvertDataRowToEntity maps such a row back to an entity. Each
 * method that calls the database catches the failure and rethrows a plain Exception that keeps
 * only the original message behind a method path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Payonline.Core.Models;

namespace PRINENOR.Modules.Payonline.Core.DataAccess
{
	/// <summary>
	/// Column names are repeated in SQL_INSERT, SQL_UPDATE, GetParameters, FillEntity and
	/// ConvertDataRowToEntity. A new or renamed column must be changed in all five places, or
	/// inserts, updates and reads fall out of step.
	/// </summary>
	public class PayonlineRefundTemp : DAOBase
	{
		#region 内部私有变量及方法
		/// <summary>
		/// Prefix for wrapped exception messages, used by GetEntityByRefundTradeNo. The other
		/// methods spell the same text out inline, so renaming the class path means changing both.
		/// </summary>
		const string CODE_PATH = "DAL.PayonlineRefundTemp.";
		/// <summary>
		/// Instance field that Insert and Update overwrite with each call's parameter array. The
		/// other methods declare locals of the same name, which hide this field inside them.
		/// </summary>
		private SqlParameter[] parms;

		/// <summary>
		/// Tb_Prefix is static, so it is set before any instance exists and these instance
		/// initializers already see the configured prefix. The insert lists every column except
		/// RID.
		/// </summary>
		private string SQL_INSERT=string.Concat(
					"INSERT INTO ",Tb_Prefix,"Payonline_Refund_Temp(Refund_Trade_No,Order_No,Factory_Code,Factory_Name,Payment_Interface_ID,Payment_Interface_Name,Seller_ID,Seller_Account_No,Biz_Type,Biz_No,CardNo,MemberID,Member_Name,MobileNo,Buyer_ID,Buyer_Account_No,Buyer_Account_Name,Certificate_Type,Certificate_No,Bank_Code,Bank_Name,Bank_Card_Type,Product_Desc,Request_Refund_Date,Request_Refund_Amount,Request_Refund_Reason,BizTransaction_Type,Shop_Code,Shop_Name,Operator_Code,Operator_Name)VALUES(@Refund_Trade_No,@Order_No,@Factory_Code,@Factory_Name,@Payment_Interface_ID,@Payment_Interface_Name,@Seller_ID,@Seller_Account_No,@Biz_Type,@Biz_No,@CardNo,@MemberID,@Member_Name,@MobileNo,@Buyer_ID,@Buyer_Account_No,@Buyer_Account_Name,@Certificate_Type,@Certificate_No,@Bank_Code,@Bank_Name,@Bank_Card_Type,@Product_Desc,@Request_Refund_Date,@Request_Refund_Amount,@Request_Refund_Reason,@BizTransaction_Type,@Shop_Code,@Shop_Name,@Operator_Code,@Operator_Name)"
					);
		private string SQL_DELETE=string.Concat(
					"DELETE FROM ",Tb_Prefix,"Payonline_Refund_Temp WHERE RID=@RID"
					);
		private string SQL_UPDATE=string.Concat(
					"UPDATE ",Tb_Prefix,"Payonline_Refund_Temp SET RID=@RID,Refund_Trade_No=@Refund_Trade_No,Order_No=@Order_No,Factory_Code=@Factory_Code,Factory_Name=@Factory_Name,Payment_Interface_ID=@Payment_Interface_ID,Payment_Interface_Name=@Payment_Interface_Name,Seller_ID=@Seller_ID,Seller_Account_No=@Seller_Account_No,Biz_Type=@Biz_Type,Biz_No=@Biz_No,CardNo=@CardNo,MemberID=@MemberID,Member_Name=@Member_Name,MobileNo=@MobileNo,Buyer_ID=@Buyer_ID,Buyer_Account_No=@Buyer_Account_No,Buyer_Account_Name=@Buyer_Account_Name,Certificate_Type=@Certificate_Type,Certificate_No=@Certificate_No,Bank_Code=@Bank_Code,Bank_Name=@Bank_Name,Bank_Card_Type=@Bank_Card_Type,Product_Desc=@Product_Desc,Request_Refund_Date=@Request_Refund_Date,Request_Refund_Amount=@Request_Refund_Amount,Request_Refund_Reason=@Request_Refund_Reason,BizTransaction_Type=@BizTransaction_Type,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name WHERE RID=@RID"
					);
		private string SQL_GETENTITY=string.Concat(
					"SELECT * FROM ",Tb_Prefix,"Payonline_Refund_Temp WHERE RID=@RID"
					);
		/// <summary>
		/// Refund_Trade_No lookup used by GetEntityByRefundTradeNo. The value is bound as a
		/// parameter, not spliced into the text.
		/// </summary>
		private string SQL_GETENTITY_BY_REFUNDTRADENO = string.Concat(
					"SELECT * FROM ", Tb_Prefix, "Payonline_Refund_Temp WHERE Refund_Trade_No=@Refund_Trade_No"
					);
		/// <summary>
		/// Used only to learn whether any row comes back; ExistsByID never reads the selected
		/// columns.
		/// </summary>
		private string SQL_EXISTS_BY_ID=string.Concat(
					"SELECT * FROM ",Tb_Prefix,"Payonline_Refund_Temp WHERE RID=@RID"
					);
		/// <summary>
		/// The existence check by name compares Factory_Name, not any refund number or order
		/// column.
		/// </summary>
		private string SQL_EXISTS_BY_NAME=string.Concat(
					"SELECT * FROM ",Tb_Prefix,"Payonline_Refund_Temp WHERE Factory_Name=@Factory_Name"
					);
		private string SQL_GETLIST=string.Concat(
					"SELECT * FROM ",Tb_Prefix,"Payonline_Refund_Temp"
					);
		/// <summary>
		/// GetDataListCnt appends a space and an optional WHERE clause to this text.
		/// </summary>
		private string SQL_GETLIST_CNT=string.Concat(
					"SELECT COUNT(*) FROM ",Tb_Prefix,"Payonline_Refund_Temp"
					);
		private string SQL_GET_TOPX_LIST = string.Concat(
					"SELECT TOP {0} * FROM ",Tb_Prefix,"Payonline_Refund_Temp"
					);
        /// <summary>
        /// Name of the paging stored procedure, carrying the same table prefix as the table names.
        /// </summary>
        private string PRO_GETLIST = string.Concat(
                    Tb_Prefix, "Pager201301"
                    );

		/// <summary>
		/// 配置文件中定义的表名前缀
		/// </summary>
        private static string Tb_Prefix = Config.DBConfig.Tb_Prefix;
		#endregion

		#region Insert[添加一条记录]
		/// <summary>
		/// 添加一条记录
		/// </summary>
		/// <param name="entity">信息实体对象</param>
		/// <returns>添加成功返回true，否则返回false</returns>
		public bool Insert(PayonlineRefundTempInfo entity)
		{
			try
			{
			    // The array is rebuilt from the entity on every call, so values from an earlier
			    // Insert or Update are never reused.
			    parms=GetParameters(entity);
				// Values travel as named parameters of a text command, so the statement text
				// itself stays fixed.
				int rowsAffected=SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString,CommandType.Text,SQL_INSERT,parms);
                // A successful single-row insert gives rowsAffected = 1 and returns true. Only a
                // count of 0 gives false.
                return rowsAffected > 0 ? true : false;
			}
			catch(Exception ex)
			{
			    // The new Exception carries only the message text; the inner exception's type and
			    // stack trace are not attached.
			    throw new Exception("DAL.PayonlineRefundTemp.Insert(...):"+ex.Message);
			}
		}
		#endregion

		#region Delete[删除一条记录]
		/// <summary>
		/// 删除一条记录
		/// </summary>
        /// <param name="rID">主键ID</param>
		/// <returns>删除成功返回true，否则返回false</returns>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parms=GetKeyParameter(rID);
				int rowsAffected=SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString,CommandType.Text,SQL_DELETE,parms);
                // A RID that matches no row deletes nothing, so rowsAffected is 0 and the method
                // returns false instead of throwing.
                return rowsAffected > 0 ? true : false;
			}
			catch(Exception ex)
			{
			    throw new Exception("DAL.PayonlineRefundTemp.Delete(...):"+ex.Message);
			}
		}
		#endregion

		#region Update[更新一条记录]
		/// <summary>
		/// 更新一条记录
		/// </summary>
		/// <param name="entity">信息实体对象</param>
		/// <returns>更新成功返回true，否则返回false</returns>
        public bool Update(PayonlineRefundTempInfo entity)
		{
			try
			{
			    // The same full parameter array as Insert; here @RID is what selects the row to
			    // change.
			    parms=GetParameters(entity);
				int rowsAffected=SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString,CommandType.Text,SQL_UPDATE,parms);
                // If entity.RID matches no row, zero rows change and the result is false, not an
                // exception.
                return rowsAffected > 0 ? true : false;
			}
			catch(Exception ex)
			{
			    throw new Exception("DAL.PayonlineRefundTemp.Update(...):"+ex.Message);
			}
		}
		#endregion

		#region ExistsByID[根据主键ID判断是否存在]
		/// <summary>
		/// 根据主键ID判断是否存在
		/// </summary>
        /// <param name="rID">主键ID</param>
		/// <returns>存在返回true，否则返回false</returns>
		public bool ExistsByID(int rID)
		{
            bool exists = false;
			try
			{
				SqlParameter[] parms=GetKeyParameter(rID);
				SqlDataReader reader=SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_ID,parms);
				// Reading one row is enough to answer; no columns are fetched from it.
				if(reader.Read())
				{
                    exists = true;
				}
				// The reader is closed before returning so the connection behind it is released.
				reader.Close();
                return exists;
			}
			catch(Exception ex)
			{
			    throw new Exception("DAL.PayonlineRefundTemp.ExistsByID(...):"+ex.Message);
			}
		}
		#endregion

		#region ExistsByName[根据指定字段判断是否存在]
		/// <summary>
		/// 根据指定字段判断是否存在
		/// </summary>
        /// <param name="factory_Name">名称</param>
		/// <returns>存在返回true，否则返回false</returns>
		public bool ExistsByName(string factory_Name)
		{
            bool exists = false;
			try
			{
				// Bound as VarChar, so the match is an equality test under the column's collation.
				// Any single row with that Factory_Name makes the result true.
				SqlParameter[] parameters=
				{
					SQLHelper.MakeInParam("@Factory_Name",SqlDbType.VarChar,factory_Name)
				};
				SqlDataReader reader=SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_NAME,parameters);
				if(reader.Read())
				{
                    exists = true;
				}
				reader.Close();
                return exists;
			}
			catch(Exception ex)
			{
			    throw new Exception("DAL.PayonlineRefundTemp.ExistsByName(...):"+ex.Message);
			}
		}
		#endregion

		#region GetEntityByRefundTradeNo[根据退款交易号获取信息实体对象]
        /// <summary>
        /// 根据退款交易号获取信息实体对象
        /// </summary>
        /// <param name="refundTradeNo">refundTradeNo</param>
        /// <returns>存在返回对象实体，否则返回空的对象实体</returns>
        public PayonlineRefundTempInfo GetEntityByRefundTradeNo(string refundTradeNo)
        {
            // Created before the query so a miss still returns an object. With no matching row the
            // caller gets this unfilled entity, never null, and must detect absence from its
            // fields.
            PayonlineRefundTempInfo entity = new PayonlineRefundTempInfo();
            try
            {
                SqlParameter[] parms = {      
                    SQLHelper.MakeInParam("@Refund_Trade_No",SqlDbType.VarChar,refundTradeNo)
					};
                SqlDataReader reader = SQLHelper.ExecuteReader(Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_REFUNDTRADENO, parms);
                // Only the first row read is used. If several rows share the refund trade number,
                // the query has no ORDER BY, so which row comes first is up to the database.
                if (reader.Read())
                {
                    FillEntity(entity, reader);
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                // Uses CODE_PATH, giving the same "DAL.PayonlineRefundTemp." prefix the other
                // methods write out by hand.
                throw new Exception(CODE_PATH + "GetEntityByRefundTradeNo(...):" + ex.Message);
            }
        }
		#endregion

		#region FillEntity[转换信息实体对象]
		/// <summary>
		/// 转换信息实体对象
		/// </summary>
		private void FillEntity(PayonlineRefundTempInfo entity,SqlDataReader dr)
		{
			// Reads each column by name, so the reader's row must carry all of them. String
			// columns holding DBNull become empty strings through ToString, whereas
			// ConvertDataRowToEntity leaves such properties untouched.
			entity.RID=Convert.ToInt32(dr["RID"]);
			entity.Refund_Trade_No=dr["Refund_Trade_No"].ToString();
			entity.Order_No=dr["Order_No"].ToString();
			entity.Factory_Code=dr["Factory_Code"].ToString();
			entity.Factory_Name=dr["Factory_Name"].ToString();
			entity.Payment_Interface_ID=dr["Payment_Interface_ID"].ToString();
			entity.Payment_Interface_Name=dr["Payment_Interface_Name"].ToString();
			entity.Seller_ID=dr["Seller_ID"].ToString();
			entity.Seller_Account_No=dr["Seller_Account_No"].ToString();
			entity.Biz_Type=dr["Biz_Type"].ToString();
			entity.Biz_No=dr["Biz_No"].ToString();
			entity.CardNo=dr["CardNo"].ToString();
			entity.MemberID=dr["MemberID"].ToString();
			entity.Member_Name=dr["Member_Name"].ToString();
			entity.MobileNo=dr["MobileNo"].ToString();
			entity.Buyer_ID=dr["Buyer_ID"].ToString();
			entity.Buyer_Account_No=dr["Buyer_Account_No"].ToString();
			entity.Buyer_Account_Name=dr["Buyer_Account_Name"].ToString();
			entity.Certificate_Type=dr["Certificate_Type"].ToString();
			entity.Certificate_No=dr["Certificate_No"].ToString();
			entity.Bank_Code=dr["Bank_Code"].ToString();
			entity.Bank_Name=dr["Bank_Name"].ToString();
			entity.Bank_Card_Type=dr["Bank_Card_Type"].ToString();
			entity.Product_Desc=dr["Product_Desc"].ToString();
			// RID, Request_Refund_Date and Request_Refund_Amount go through Convert, which throws
			// InvalidCastException on DBNull. Rows read here therefore need values in all three
			// columns.
			entity.Request_Refund_Date=Convert.ToDateTime(dr["Request_Refund_Date"]);
			entity.Request_Refund_Amount=Convert.ToDecimal(dr["Request_Refund_Amount"]);
			entity.Request_Refund_Reason=dr["Request_Refund_Reason"].ToString();
            entity.BizTransaction_Type = dr["BizTransaction_Type"].ToString();
			entity.Shop_Code=dr["Shop_Code"].ToString();
			entity.Shop_Name=dr["Shop_Name"].ToString();
			entity.Operator_Code=dr["Operator_Code"].ToString();
			entity.Operator_Name=dr["Operator_Name"].ToString();
		}
		#endregion

		#region GetDataList[获取信息实体对象列表]
		/// <summary>
		/// 获取信息实体对象列表
		/// </summary>
		/// <param name="sqlFilter">过滤条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>返回对象实体列表</returns>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
            // A null filter is treated as empty, which yields the unfiltered query.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // Upper-casing and trimming first means " where x=1" or "And x=1" are caught as well.
            string checkFilterValue = sqlFilter.ToUpper().Trim();
            // The filter is later appended after "WHERE 1=1 AND ", so a leading WHERE or AND would
            // give "AND WHERE" or "AND AND" in the statement.
            if (checkFilterValue.StartsWith("WHERE"))
            {
                // Thrown before the try block, so this message reaches the caller without the
                // method-path prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (checkFilterValue.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // Local text that hides the field of the same name. Example: filter "Shop_Code='S1'"
            // and orderBy "RID DESC" give "SELECT * FROM <prefix>Payonline_Refund_Temp WHERE 1=1
            // AND Shop_Code='S1' ORDER BY RID DESC".
            string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Payonline_Refund_Temp";
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				// The always-true 1=1 lets the caller's filter start with a bare condition while
				// still being joined by AND.
				SQL_GETLIST=SQL_GETLIST+" WHERE 1=1 AND "+sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				// orderBy is appended as given, so it must be a valid ORDER BY list such as
				// "Request_Refund_Date DESC, RID".
				SQL_GETLIST=SQL_GETLIST+" ORDER BY "+orderBy;
			}
			try
			{
				DataSet _dstemp=SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString,CommandType.Text,SQL_GETLIST);
			    // The single SELECT produces one result set, so the first table holds all the
			    // rows.
			    return _dstemp.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.PayonlineRefundTemp.GetDataList(...):"+ex.Message);
			}
		}

        /// <summary>
        /// 获取分页数据列表
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="sqlFilter">过滤条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>返回分页数据表DataTable</returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // Same null handling and leading WHERE/AND rejection as the unpaged overload, also
            // done before the try block.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string checkFilterValue = sqlFilter.ToUpper().Trim();
            if (checkFilterValue.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (checkFilterValue.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // The procedure receives the prefixed table name, the raw filter and order text, RID
            // as the key field, and the page index and size. How it builds pages is decided inside
            // the procedure.
            SqlParameter[] parms = {
                        SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Payonline_Refund_Temp"),
						SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                        SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
						SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
						SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
						SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
					};
            try
            {
                // Uses ConnectionString rather than Config.DBConfig.ConnectionString, which the
                // text queries above use.
                return SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms).Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.PayonlineRefundTemp.GetDataList(...):" + ex.Message);
            }
        }
		#endregion

		#region GetDataListCnt[获取信息实体对象列表(记录数)]
		/// <summary>
		/// 获取信息实体对象列表(记录数)
		/// </summary>
		/// <param name="sqlFilter">过滤条件</param>
		/// <returns>返回信息实体对象列表(记录数)</returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string checkFilterValue = sqlFilter.ToUpper().Trim();
                // These checks run inside the try block, so unlike in GetDataList their messages
                // reach the caller wrapped with the method path.
                if (checkFilterValue.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (checkFilterValue.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
				if(!string.IsNullOrEmpty(sqlFilter))
				{
					// No 1=1 here. Example: "Shop_Code='S1'" gives "SELECT COUNT(*) FROM
					// <prefix>Payonline_Refund_Temp WHERE Shop_Code='S1'", and an empty filter
					// leaves just a trailing space.
					sqlFilter="WHERE "+sqlFilter;
				}
                string sqlQueryText = SQL_GETLIST_CNT + " " + sqlFilter;
			    // COUNT(*) returns an int, so the unboxing cast matches. A filter that SQL Server
			    // rejects throws before the cast and is wrapped below.
			    return (int)SQLHelper.ExecuteScalar(ConnectionString,CommandType.Text,sqlQueryText);
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.PayonlineRefundTemp.GetDataListCnt(...):"+ex.Message);
			}
		}
		#endregion
		
		#region GetTopXDataList[获取信息实体对象TopX列表]
		/// <summary>
		/// 获取信息实体对象TopX列表
		/// </summary>
		/// <param name="topNum">TopNum</param>
		/// <param name="sqlFilter">过滤条件</param>
		/// <param name="orderBy">排序</param>
		/// <returns>返回对象实体列表</returns>
		public DataTable GetTopXDataList(int topNum,string sqlFilter,string orderBy)
		{
			// Same filter rules as GetDataList; a rejected filter is thrown before the try block.
			sqlFilter=sqlFilter==null?string.Empty:sqlFilter;
			string checkFilterValue=sqlFilter.ToUpper().Trim();
			if(checkFilterValue.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(checkFilterValue.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
            // The count is formatted into the text. Example: topNum 10 gives "SELECT TOP 10 * FROM
            // <prefix>Payonline_Refund_Temp", and topNum 0 returns an empty table.
            string SQL_GET_TOPX_LIST = string.Format("SELECT TOP {0} * FROM " + Tb_Prefix + "Payonline_Refund_Temp", topNum.ToString());
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				SQL_GET_TOPX_LIST=SQL_GET_TOPX_LIST+" WHERE 1=1 AND "+sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				// TOP is applied after ORDER BY, so orderBy decides which topNum rows are
				// returned. Without it, which rows come back is up to the database.
				SQL_GET_TOPX_LIST=SQL_GET_TOPX_LIST+" ORDER BY "+orderBy;
			}
			try
			{
				DataSet _dstemp=SQLHelper.ExecuteDataset(Config.DBConfig.ConnectionString,CommandType.Text,SQL_GET_TOPX_LIST);
			    return _dstemp.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.PayonlineRefundTemp.GetTopXDataList(...):"+ex.Message);
			}
		}
		#endregion

		#region GetParameters[获取参数列表]
		/// <summary>
		/// 获取参数列表
		/// </summary>
		/// <param name="entity">信息实体对象</param>
		/// <returns>参数列表</returns>
		private SqlParameter[] GetParameters(PayonlineRefundTempInfo entity)
		{
			// Always carries @RID, even though the insert text does not refer to it. Parameters
			// are matched to the statement by name, so the array order does not matter.
			SqlParameter[] parms={
									SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
									SQLHelper.MakeInParam("@Refund_Trade_No",SqlDbType.VarChar,entity.Refund_Trade_No),
									SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar,entity.Order_No),
									SQLHelper.MakeInParam("@Factory_Code",SqlDbType.VarChar,entity.Factory_Code),
									SQLHelper.MakeInParam("@Factory_Name",SqlDbType.VarChar,entity.Factory_Name),
									SQLHelper.MakeInParam("@Payment_Interface_ID",SqlDbType.VarChar,entity.Payment_Interface_ID),
									SQLHelper.MakeInParam("@Payment_Interface_Name",SqlDbType.VarChar,entity.Payment_Interface_Name),
									SQLHelper.MakeInParam("@Seller_ID",SqlDbType.VarChar,entity.Seller_ID),
									SQLHelper.MakeInParam("@Seller_Account_No",SqlDbType.VarChar,entity.Seller_Account_No),
									SQLHelper.MakeInParam("@Biz_Type",SqlDbType.VarChar,entity.Biz_Type),
									SQLHelper.MakeInParam("@Biz_No",SqlDbType.VarChar,entity.Biz_No),
									SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
									SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
									SQLHelper.MakeInParam("@Member_Name",SqlDbType.VarChar,entity.Member_Name),
									SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
									SQLHelper.MakeInParam("@Buyer_ID",SqlDbType.VarChar,entity.Buyer_ID),
									SQLHelper.MakeInParam("@Buyer_Account_No",SqlDbType.VarChar,entity.Buyer_Account_No),
									SQLHelper.MakeInParam("@Buyer_Account_Name",SqlDbType.VarChar,entity.Buyer_Account_Name),
									SQLHelper.MakeInParam("@Certificate_Type",SqlDbType.VarChar,entity.Certificate_Type),
									SQLHelper.MakeInParam("@Certificate_No",SqlDbType.VarChar,entity.Certificate_No),
									SQLHelper.MakeInParam("@Bank_Code",SqlDbType.VarChar,entity.Bank_Code),
									SQLHelper.MakeInParam("@Bank_Name",SqlDbType.VarChar,entity.Bank_Name),
									SQLHelper.MakeInParam("@Bank_Card_Type",SqlDbType.VarChar,entity.Bank_Card_Type),
									SQLHelper.MakeInParam("@Product_Desc",SqlDbType.VarChar,entity.Product_Desc),
									SQLHelper.MakeInParam("@Request_Refund_Date",SqlDbType.DateTime,entity.Request_Refund_Date),
									SQLHelper.MakeInParam("@Request_Refund_Amount",SqlDbType.Decimal,entity.Request_Refund_Amount),
									SQLHelper.MakeInParam("@Request_Refund_Reason",SqlDbType.VarChar,entity.Request_Refund_Reason),
									SQLHelper.MakeInParam("@BizTransaction_Type",SqlDbType.VarChar,entity.BizTransaction_Type),
									SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
									SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
									SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
									SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name)};
			return parms;
		}
		#endregion
		
		#region GetKeyParameter[获取主键参数列表]
		/// <summary>
		/// 获取主键参数列表
		/// </summary>
        /// <param name="rID">主键ID</param>
		/// <returns>参数列表</returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// Single Int @RID shared by Delete and ExistsByID, matching the WHERE RID=@RID in
			// their statements.
			SqlParameter[] parms={SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)};
			return parms;
		}
		#endregion
		
		#region ConvertDataRowToEntity[将DataRow转换为对象实体]
		/// <summary>
		/// 将DataRow转换为对象实体
		/// </summary>
		/// <param name="row">DataRow</param>
		/// <returns>返回对象实体</returns>
        public PayonlineRefundTempInfo ConvertDataRowToEntity(DataRow row)
        {
			// Starts from a new entity and sets only the properties whose columns are not DBNull,
			// so null columns keep the entity's initial values.
			PayonlineRefundTempInfo entity = new PayonlineRefundTempInfo();
			// Indexing by a column name the row's table lacks throws ArgumentException. The row
			// must carry every column, as rows from the SELECT * list queries do.
			if (row["RID"] != DBNull.Value)
			{
				entity.RID=Convert.ToInt32(row["RID"]);
			}
			if (row["Refund_Trade_No"] != DBNull.Value)
			{
				entity.Refund_Trade_No=row["Refund_Trade_No"].ToString();
			}
			if (row["Order_No"] != DBNull.Value)
			{
				entity.Order_No=row["Order_No"].ToString();
			}
			if (row["Factory_Code"] != DBNull.Value)
			{
				entity.Factory_Code=row["Factory_Code"].ToString();
			}
			if (row["Factory_Name"] != DBNull.Value)
			{
				entity.Factory_Name=row["Factory_Name"].ToString();
			}
			if (row["Payment_Interface_ID"] != DBNull.Value)
			{
				entity.Payment_Interface_ID=row["Payment_Interface_ID"].ToString();
			}
			if (row["Payment_Interface_Name"] != DBNull.Value)
			{
				entity.Payment_Interface_Name=row["Payment_Interface_Name"].ToString();
			}
			if (row["Seller_ID"] != DBNull.Value)
			{
				entity.Seller_ID=row["Seller_ID"].ToString();
			}
			if (row["Seller_Account_No"] != DBNull.Value)
			{
				entity.Seller_Account_No=row["Seller_Account_No"].ToString();
			}
			if (row["Biz_Type"] != DBNull.Value)
			{
				entity.Biz_Type=row["Biz_Type"].ToString();
			}
			if (row["Biz_No"] != DBNull.Value)
			{
				entity.Biz_No=row["Biz_No"].ToString();
			}
			if (row["CardNo"] != DBNull.Value)
			{
				entity.CardNo=row["CardNo"].ToString();
			}
			if (row["MemberID"] != DBNull.Value)
			{
				entity.MemberID=row["MemberID"].ToString();
			}
			if (row["Member_Name"] != DBNull.Value)
			{
				entity.Member_Name=row["Member_Name"].ToString();
			}
			if (row["MobileNo"] != DBNull.Value)
			{
				entity.MobileNo=row["MobileNo"].ToString();
			}
			if (row["Buyer_ID"] != DBNull.Value)
			{
				entity.Buyer_ID=row["Buyer_ID"].ToString();
			}
			if (row["Buyer_Account_No"] != DBNull.Value)
			{
				entity.Buyer_Account_No=row["Buyer_Account_No"].ToString();
			}
			if (row["Buyer_Account_Name"] != DBNull.Value)
			{
				entity.Buyer_Account_Name=row["Buyer_Account_Name"].ToString();
			}
			if (row["Certificate_Type"] != DBNull.Value)
			{
				entity.Certificate_Type=row["Certificate_Type"].ToString();
			}
			if (row["Certificate_No"] != DBNull.Value)
			{
				entity.Certificate_No=row["Certificate_No"].ToString();
			}
			if (row["Bank_Code"] != DBNull.Value)
			{
				entity.Bank_Code=row["Bank_Code"].ToString();
			}
			if (row["Bank_Name"] != DBNull.Value)
			{
				entity.Bank_Name=row["Bank_Name"].ToString();
			}
			if (row["Bank_Card_Type"] != DBNull.Value)
			{
				entity.Bank_Card_Type=row["Bank_Card_Type"].ToString();
			}
			if (row["Product_Desc"] != DBNull.Value)
			{
				entity.Product_Desc=row["Product_Desc"].ToString();
			}
			if (row["Request_Refund_Date"] != DBNull.Value)
			{
				entity.Request_Refund_Date=Convert.ToDateTime(row["Request_Refund_Date"]);
			}
			if (row["Request_Refund_Amount"] != DBNull.Value)
			{
				entity.Request_Refund_Amount=Convert.ToDecimal(row["Request_Refund_Amount"]);
			}
			if (row["Request_Refund_Reason"] != DBNull.Value)
			{
                entity.Request_Refund_Reason = row["Request_Refund_Reason"].ToString();
			}
			if (row["BizTransaction_Type"] != DBNull.Value)
			{
                entity.BizTransaction_Type = row["BizTransaction_Type"].ToString();
			}
			if (row["Shop_Code"] != DBNull.Value)
			{
				entity.Shop_Code=row["Shop_Code"].ToString();
			}
			if (row["Shop_Name"] != DBNull.Value)
			{
				entity.Shop_Name=row["Shop_Name"].ToString();
			}
			if (row["Operator_Code"] != DBNull.Value)
			{
				entity.Operator_Code=row["Operator_Code"].ToString();
			}
			if (row["Operator_Name"] != DBNull.Value)
			{
				entity.Operator_Name=row["Operator_Name"].ToString();
			}
			// Unlike the database methods, this has no catch, so conversion errors reach the
			// caller unwrapped.
			return entity;
		}
		#endregion

	}
}
