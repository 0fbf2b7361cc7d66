/*
 * Stores and reads rows of the prefixed Payonline_Temp_Orders table, which follows one online
 * payment order from creation through repeated payment attempts to being marked paid. Insert
 * writes a full row built by GetParameters from a PayonlineTempOrderInfo. UpdateLastPayInfo
 * records each attempt, and OrderPay stores the platform trade number and flips IsPayed.
 * DeleteByOrderNo removes the row. The three writes that take a SqlTransaction run inside the
 * caller's transaction so they commit or roll back with the caller's other work, while Insert and
 * the reads use their own connection string. Every method rethrows failures as a plain Exception
 * whose message is a label plus the original message, so the original exception type and stack are
 * not kept.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Modules.Payonline.Core;
using PRINENOR.Modules.Payonline.Core.Config;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.Tools;
using PRINENOR.Utils;
using PRINENOR.FX;
using PRINENOR.FX.Core;





namespace PRINENOR.Modules.Payonline.Core.DataAccess
{
	/// <summary>
	/// 在线支付临时订单
	/// </summary>		
	public class PayonlineTempOrder:DAOBase
	{
		#region 构造函数
		public PayonlineTempOrder()
		{		}
		#endregion

		#region 成员变量
		private const string CODE_PATH="DAL.PayonlineLog.";

		/// <summary>
		/// Holds the parameter array assigned by Insert, UpdateLastPayInfo and OrderPay; the other
		/// methods build their own local arrays instead.
		/// </summary>
		private SqlParameter[] parms;

		/// <summary>
		/// Static and read once from DBConfig when the type initializes, before any instance field
		/// initializer runs, so every SQL text and the procedure name below embed it; with a prefix
		/// "X_" the table becomes X_Payonline_Temp_Orders.
		/// </summary>
		private static string Tb_Prefix=DBConfig.Tb_Prefix;
		#endregion

		#region SQL
		/// <summary>
		/// Lists every column except RID, which the database fills, and the column and parameter
		/// lists must stay in the same order and count as GetParameters supplies them.
		/// </summary>
		private String SQL_INSERT=@"INSERT INTO "+Tb_Prefix+@"Payonline_Temp_Orders("
				+@"Order_No,Factory_Code,Factory_Name,Payment_Interface_ID,Payment_Interface_Name,"
				+@"Seller_ID,Seller_Account_No,PaymentPlat_Trade_No,Biz_Type,Biz_No,"
				+@"CardNo,MemberID,Member_Name,MobileNo,Order_Charges,"
				+@"Product_Desc,IsPayed,Order_Create_Date,Last_Pay_Date,Pay_Try_Times,"
				+@"Failed_Reason,BizTransaction_Type,Shop_Code,Shop_Name,Operator_Code,Operator_Name)VALUES("
				+@"@Order_No,@Factory_Code,@Factory_Name,@Payment_Interface_ID,@Payment_Interface_Name,"
				+@"@Seller_ID,@Seller_Account_No,@PaymentPlat_Trade_No,@Biz_Type,@Biz_No,"
				+@"@CardNo,@MemberID,@Member_Name,@MobileNo,@Order_Charges,"
				+@"@Product_Desc,@IsPayed,@Order_Create_Date,@Last_Pay_Date,@Pay_Try_Times,"
				+@"@Failed_Reason,@BizTransaction_Type,@Shop_Code,@Shop_Name,@Operator_Code,@Operator_Name)";

	
		
		private String SQL_DELETE_BY_ORDERNO = @"DELETE FROM "+Tb_Prefix+@"Payonline_Temp_Orders WHERE Order_No=@Order_No";
		
		/// <summary>
		/// The try counter is raised inside the statement from the stored value, so a row at 2
		/// becomes 3 whatever the caller holds, and Failed_Reason is overwritten, leaving only the
		/// latest reason.
		/// </summary>
		private String SQL_UPDATE_LASTPAYINFO=@"UPDATE "+Tb_Prefix+@"Payonline_Temp_Orders SET Last_Pay_Date=@Last_Pay_Date"
											+@",Pay_Try_Times=Pay_Try_Times + 1,Failed_Reason=@Failed_Reason WHERE Order_No=@Order_No";

		/// <summary>
		/// Sets IsPayed to the string '1' and reuses Last_Pay_Date as the paid time; Pay_Try_Times
		/// is left as it was.
		/// </summary>
		private String SQL_ORDERPAY=@"UPDATE "+Tb_Prefix+@"Payonline_Temp_Orders SET PaymentPlat_Trade_No=@PaymentPlat_Trade_No"
										+@",IsPayed='1',Last_Pay_Date=@Last_Pay_Date WHERE Order_No=@Order_No";	
		/// <summary>
		/// Existence is judged only by whether any row comes back, so the selected columns do not
		/// matter.
		/// </summary>
		private String SQL_EXISTS_BY_ORDERNO=@"SELECT * FROM "+Tb_Prefix+@"Payonline_Temp_Orders WHERE Order_No=@Order_No";		
		private String SQL_GETENTITY=@"SELECT * FROM "+Tb_Prefix+@"Payonline_Temp_Orders WHERE RID=@RID";
		
		private String SQL_GETENTITY_BYORDERNO=@"SELECT * FROM "+Tb_Prefix+@"Payonline_Temp_Orders WHERE Order_No=@Order_No";

		private String SQL_GETLIST=@"SELECT * FROM "+Tb_Prefix+@"Payonline_Temp_Orders";
		
		private String SQL_GETLIST_CNT= @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Payonline_Temp_Orders";
		
		/// <summary>
		/// Name of the prefixed paging procedure that the paged GetDataList calls with table name,
		/// filter, key column, order, page index and page size.
		/// </summary>
		private String PRO_GETLIST = Tb_Prefix + @"Pager201301";
		#endregion

		#region 创建、更新、删除
		/// <summary>
		/// 创建一条数据
		/// </summary>
		/// <param name="entity"></param>
		/// <returns>是否成功</returns>
		public bool Insert(PayonlineTempOrderInfo entity)
		{
			//RID 由后台维护
			try
			{
				//准备参数
				parms=this.GetParameters(entity);
				
				// Uses its own connection rather than a transaction, so the new row commits on its
				// own.
				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, 
					SQL_INSERT, parms);

				return rowsAffected>0?true:false;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.Insert(...):"+ex.Message);
			}
		}
		
		/// <summary>
		/// 依 注单号，删除记录（物理删除）
		/// </summary>
		/// <param name="orderNo"></param>
		/// <param name="trans">事务对象</param>
		/// <returns></returns>
		public bool DeleteByOrderNo(string orderNo,SqlTransaction trans)
		{
			try
			{               
				// This local array shadows the field, leaving the shared parms untouched.
				SqlParameter[] parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@Order_No",		SqlDbType.VarChar, orderNo)
					
				};
				// Runs on the caller's transaction, so the delete only becomes permanent when that
				// transaction commits; an order number with no row gives 0 rows and false.
				int rowsAffected=SQLHelper.ExecuteNonQuery(trans, CommandType.Text, 
					SQL_DELETE_BY_ORDERNO, parms);
				return rowsAffected>0?true:false;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.DeleteByOrderNo(...):"+ex.Message);			
			}
		}

		/// <summary>
		/// 更新进行支付的信息
		/// </summary>
		/// <param name="orderNo"></param>
		/// <param name="lastPayDate"></param>
		/// <param name="failedReason"></param>
		/// <param name="trans">事务对象</param>
		/// <returns></returns>
		public bool UpdateLastPayInfo(string orderNo,DateTime lastPayDate,string failedReason,SqlTransaction trans)
		{
			try
			{    
				// Assigns the instance field rather than a local, replacing whatever array an
				// earlier call left there.
				parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@Order_No",		SqlDbType.VarChar, orderNo),
					SQLHelper.MakeInParam("@Last_Pay_Date",		SqlDbType.DateTime, lastPayDate),
					SQLHelper.MakeInParam("@Failed_Reason",		SqlDbType.VarChar, failedReason)
				};
				
				// Returns false when no row has this order number, in which case no counter is
				// raised.
				int rowsAffected=SQLHelper.ExecuteNonQuery(trans, CommandType.Text, 
					SQL_UPDATE_LASTPAYINFO, parms);
				return rowsAffected>0?true:false;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.UpdateLastPayInfo(...):"+ex.Message);			
			}
		}
		
		/// <summary>
		/// 更改为已支付
		/// </summary>
		/// <param name="orderNo"></param>
		/// <param name="paymentplatTradeNo"></param>
		/// <param name="payedDate"></param>
		/// <param name="trans"></param>
		/// <returns></returns>
		public bool OrderPay(string orderNo,string paymentplatTradeNo,DateTime payedDate,SqlTransaction trans)
		{
			try
			{      
				parms = new SqlParameter[]
				{
					SQLHelper.MakeInParam("@Order_No",		SqlDbType.VarChar, orderNo),
					SQLHelper.MakeInParam("@PaymentPlat_Trade_No",		SqlDbType.VarChar, paymentplatTradeNo),
					SQLHelper.MakeInParam("@Last_Pay_Date",		SqlDbType.DateTime, payedDate)
				};
				
				// Calling it again on a paid order still matches the row, so it returns true and
				// overwrites the trade number and date.
				int rowsAffected=SQLHelper.ExecuteNonQuery(trans, CommandType.Text, 
					SQL_ORDERPAY, parms);
				return rowsAffected>0?true:false;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.OrderPay(...):"+ex.Message);			
			}
		}
		
		/// <summary>
		/// 单号存在不？
		/// </summary>
		/// <param name="orderNo"></param>
		/// <returns></returns>
		public bool ExistsByOrderNo(string orderNo)
		{
			
			bool isExists=false;
			try
			{
				SqlParameter[] parms=new SqlParameter[]
							{	
								SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar, orderNo)
							};
			
				// The query uses its own connection, so it does not see uncommitted changes made
				// through the transaction methods.
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, 
							SQL_EXISTS_BY_ORDERNO, parms);
				// Only the first row is read; several rows with the same order number still give
				// true.
				if(dr.Read())
				{
					isExists=true;
				}
				dr.Close();
				
				return isExists;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.ExistsByOrderNo(...):"+ex.Message);			
			}
		}
		#endregion

		#region 读取数据
		/// <summary>
		/// 依 RID，取得记录
		/// </summary>
		/// <param name="rID"></param>
		/// <returns></returns>
		public PayonlineTempOrderInfo GetEntity(int rID)
		{
			// Created before the query, so when no row matches the caller gets an unfilled
			// instance rather than null and must test its fields to tell.
			PayonlineTempOrderInfo entity=new PayonlineTempOrderInfo();
			
			try
			{    
				SqlParameter[] parms=GetKeyParameter(rID);
				
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, 
					SQL_GETENTITY, parms);
				
				if(dr.Read())
				{
					FillEntity(entity,dr);
				}
				dr.Close();
				
				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.GetEntity(...):"+ex.Message);			
			}
		}
	
		/// <summary>
		/// 依 注单号， 取得记录
		/// </summary>
		/// <param name="orderNo"></param>
		/// <returns></returns>
		public PayonlineTempOrderInfo GetEntityByOrderNo(string orderNo)
		{			
			// As in GetEntity, no match returns the unfilled instance, and with duplicate order
			// numbers only the first row read is used.
			PayonlineTempOrderInfo entity=new PayonlineTempOrderInfo();
			
			try
			{    
				SqlParameter[] parms=new SqlParameter[]
						{	
							SQLHelper.MakeInParam("@Order_No",SqlDbType.VarChar, orderNo)
						};

				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, 
					SQL_GETENTITY_BYORDERNO, parms);
				
				if(dr.Read())
				{
					FillEntity(entity,dr);
				}
				dr.Close();
				
				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.GetEntityByLogSeqNo(...):"+ex.Message);			
			}
		}
		
		/// <summary>
		/// 从SqlDataReader中，提取一个实体类
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="dr"></param>
		private void FillEntity(PayonlineTempOrderInfo entity,SqlDataReader dr)
		{
			// The Convert calls throw InvalidCastException on a DBNull value, so a NULL in RID,
			// Order_Charges, either date or Pay_Try_Times makes the read fail, while the string
			// columns use ToString and turn NULL into an empty string.
			entity.RID=Convert.ToInt32(dr["RID"]);
			entity.Order_No=dr["Order_No"].ToString();
			entity.Factory_Code=dr["Factory_Code"].ToString();
			entity.Factory_Name=dr["Factory_Name"].ToString();
			entity.Payment_Interface_ID=dr["Payment_Interface_ID"].ToString();
			entity.Payment_Interface_Name=dr["Payment_Interface_Name"].ToString();
			entity.Seller_ID=dr["Seller_ID"].ToString();
			entity.Seller_Account_No=dr["Seller_Account_No"].ToString();
			entity.PaymentPlat_Trade_No=dr["PaymentPlat_Trade_No"].ToString();
			entity.Biz_Type=dr["Biz_Type"].ToString();
			entity.Biz_No=dr["Biz_No"].ToString();
			entity.CardNo=dr["CardNo"].ToString();
			entity.MemberID=dr["MemberID"].ToString();
			entity.Member_Name=dr["Member_Name"].ToString();
			entity.MobileNo=dr["MobileNo"].ToString();
			entity.Order_Charges=Convert.ToDecimal(dr["Order_Charges"]);
			entity.Product_Desc=dr["Product_Desc"].ToString();
			// Kept as text; OrderPay writes '1' here.
			entity.IsPayed=dr["IsPayed"].ToString();
			entity.Order_Create_Date=Convert.ToDateTime(dr["Order_Create_Date"]);
			entity.Last_Pay_Date=Convert.ToDateTime(dr["Last_Pay_Date"]);
			entity.Pay_Try_Times=Convert.ToInt32(dr["Pay_Try_Times"]);
			entity.Failed_Reason=dr["Failed_Reason"].ToString();
			entity.BizTransaction_Type=dr["BizTransaction_Type"].ToString();
			entity.Shop_Code=dr["Shop_Code"].ToString();
			entity.Shop_Name=dr["Shop_Name"].ToString();
			entity.Operator_Code=dr["Operator_Code"].ToString();
			entity.Operator_Name=dr["Operator_Name"].ToString();
		}
		#endregion
		
		#region 列表
		/// <summary>
		/// 取数据列表（表名+SQL过滤）
		/// </summary>
		/// <param name="sqlFilter">SQL过滤语句</param>
		/// <param name="orderBy">排序</param>
		/// <returns></returns>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
			//检查过滤语句
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			// The filter is upper-cased and trimmed for the test only, and a leading WHERE or AND
			// is refused because the method adds its own "WHERE 1=1 AND " prefix.
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			
			//SQL语句
			string strSQL=SQL_GETLIST;
			// A null filter was already turned into an empty string, so with no filter the plain
			// SELECT of all rows is used; "IsPayed='1'" becomes "... WHERE 1=1 AND IsPayed='1'".
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				strSQL=strSQL+" WHERE 1=1 AND " + sqlFilter ;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				// The order text is appended as given, for example "RID DESC".
				strSQL += " ORDER BY " + orderBy;
			}
			
			try
			{
				DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text,strSQL,parms);
				// Only the first result set is returned.
				return ds.Tables[0];
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.GetDataList(...):"+ex.Message);			
			}
		}
		
		/// <summary>
		/// 取得数据列表
		/// </summary>
		/// <param name="currPage">页数</param>
		/// <param name="pageSize">每页大小</param>
		/// <param name="sqlFilter">sqlFilter语句</param>
		/// <param name="orderBy">排序</param>
		/// <returns></returns>
		public DataTable GetDataList(int currPage, int pageSize,string sqlFilter,string orderBy)
		{
			//检查过滤语句
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
			// Same leading WHERE/AND test as the unpaged overload; the filter goes to the
			// procedure without any WHERE prefix added here.
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE")) 
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			if (sqlFilterUpper.StartsWith("AND")) 
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			
			//参数
			SqlParameter[] parms=new SqlParameter[]
			{
				SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix+"Payonline_Temp_Orders"),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
			};
			
			try
			{   
				// ConnectionString here comes from the base class, not DBConfig.ConnectionString
				// used by the other reads.
				DataSet ds=SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, 
					PRO_GETLIST, parms);

				// The page rows are taken from the first result set the procedure returns.
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.GetDataList(...):"+ex.Message);			
			}
		}

		/// <summary>
		/// 取得列表记录数
		/// </summary>
		/// <param name="sqlFilter">sqlFilter语句</param>
		/// <returns></returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				//检查过滤语句
				sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
				// Here the checks sit inside the try, so a rejected filter surfaces wrapped with
				// the GetDataListCnt label, unlike the two GetDataList methods which throw before
				// their try.
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
				if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

				if (!string.IsNullOrEmpty(sqlFilter))
				{
					// Only "WHERE " is added here, not "WHERE 1=1 AND ", so "IsPayed='1'" gives
					// "SELECT COUNT(*) FROM <prefix>Payonline_Temp_Orders WHERE IsPayed='1'"; an
					// empty filter leaves just a trailing space.
					sqlFilter = "WHERE " + sqlFilter;
				}

				string strSQL = SQL_GETLIST_CNT + " " + sqlFilter;
				// ExecuteScalar returns an object, and the cast unboxes the COUNT(*) result as an
				// int.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSQL);
			}
			catch (Exception ex)
			{
				throw new Exception("DAL.PayonlineLog.GetDataListCnt(...):"+ex.Message);
			}
		}
		#endregion

		#region 私有函数
		private SqlParameter[] GetParameters(PayonlineTempOrderInfo entity)
		{    
			//准备参数
			SqlParameter[] myParms = new SqlParameter[]
			{
				//主键
				SQLHelper.MakeInParam("@RID",				SqlDbType.Int, entity.RID),
				
				SQLHelper.MakeInParam("@Order_No",			SqlDbType.VarChar, entity.Order_No),
				SQLHelper.MakeInParam("@Factory_Code",		SqlDbType.VarChar, entity.Factory_Code),
				SQLHelper.MakeInParam("@Factory_Name",		SqlDbType.VarChar, entity.Factory_Name),
				SQLHelper.MakeInParam("@Payment_Interface_ID",	SqlDbType.VarChar, entity.Payment_Interface_ID),
				SQLHelper.MakeInParam("@Payment_Interface_Name",SqlDbType.VarChar, entity.Payment_Interface_Name),
				
				SQLHelper.MakeInParam("@Seller_ID",			SqlDbType.VarChar, entity.Seller_ID),
				SQLHelper.MakeInParam("@Seller_Account_No",	SqlDbType.VarChar, entity.Seller_Account_No),
				SQLHelper.MakeInParam("@PaymentPlat_Trade_No",SqlDbType.VarChar, entity.PaymentPlat_Trade_No),
				SQLHelper.MakeInParam("@Biz_Type",			SqlDbType.VarChar, entity.Biz_Type),
				SQLHelper.MakeInParam("@Biz_No",			SqlDbType.VarChar, entity.Biz_No),

				SQLHelper.MakeInParam("@CardNo",			SqlDbType.VarChar, entity.CardNo),
				SQLHelper.MakeInParam("@MemberID",			SqlDbType.VarChar, entity.MemberID),
				SQLHelper.MakeInParam("@Member_Name",		SqlDbType.VarChar, entity.Member_Name),
				SQLHelper.MakeInParam("@MobileNo",			SqlDbType.VarChar, entity.MobileNo),
				SQLHelper.MakeInParam("@Order_Charges",		SqlDbType.Decimal, entity.Order_Charges),
				
				SQLHelper.MakeInParam("@Product_Desc",		SqlDbType.VarChar, entity.Product_Desc),
				SQLHelper.MakeInParam("@IsPayed",			SqlDbType.VarChar, entity.IsPayed),
				SQLHelper.MakeInParam("@Order_Create_Date",	SqlDbType.DateTime, entity.Order_Create_Date),
				SQLHelper.MakeInParam("@Last_Pay_Date",		SqlDbType.DateTime, entity.Last_Pay_Date),
				SQLHelper.MakeInParam("@Pay_Try_Times",		SqlDbType.Int, entity.Pay_Try_Times),
				
				SQLHelper.MakeInParam("@Failed_Reason",		SqlDbType.VarChar, entity.Failed_Reason),
				SQLHelper.MakeInParam("@BizTransaction_Type",SqlDbType.VarChar, entity.BizTransaction_Type),
				SQLHelper.MakeInParam("@Shop_Code",			SqlDbType.VarChar, entity.Shop_Code),
				SQLHelper.MakeInParam("@Shop_Name",			SqlDbType.VarChar, entity.Shop_Name),
				SQLHelper.MakeInParam("@Operator_Code",		SqlDbType.VarChar, entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name",		SqlDbType.VarChar, entity.Operator_Name)
				
			};
			
			return myParms;
		}

		private SqlParameter[] GetKeyParameter(int rID)
		{
			//准备参数
			SqlParameter[] parms = new SqlParameter[]
			{
				//主键
				SQLHelper.MakeInParam("@RID",		SqlDbType.Int,	rID)
			};
			return parms;
		}
		#endregion
	}
}
