/*
 * Reads and writes rows of the prefixed ChargeItem_Dict table through SQLHelper. Each public
 * method builds its SQL from the string fields below; the list methods also append filter and
 * order text supplied by the caller. Writes bind entity properties through GetParameters, or a key
 * through GetKeyParameter, run one statement and report whether any row changed. Reads either map
 * one row into a ChargeItemDictInfo through FillEntity or return a DataTable. The instance field
 * parms is shared: the write methods store their parameter array there, and the unpaged list
 * methods pass whatever it holds. Every failure is rethrown as a plain Exception whose message
 * starts with the method path.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
	/// <summary>
	/// Derives from DAOBase. The paged list and the count use its ConnectionString member, while
	/// every other method here uses DBConfig.ConnectionString directly.
	/// </summary>
	public class ChargeItemDict:DAOBase
	{
		/// <summary>
		/// Captured once when the type initializes, so every SQL string below embeds the prefix
		/// DBConfig held at that moment.
		/// </summary>
		private readonly static string Tb_Prefix = DBConfig.Tb_Prefix;
		public ChargeItemDict()
		{}
		
		#region 收费项目字典
		/// <summary>
		/// The column list and the VALUES list are in the same order. RID is not inserted, so the
		/// table must supply it, and the counter columns Order_Count through Share_Count are
		/// written from the entity.
		/// </summary>
		private string SQL_INSERT="INSERT INTO " + Tb_Prefix + "ChargeItem_Dict(Item_Type,Item_Code,Item_Name,Input_Code,Unit,Price,Purchase_Price,Create_Date,Operator_Code,Operator_Name,Category_Code,Commision_Type,Commision_XS,Is_Support_SaleStrategy,Is_SysDefine,Is_Auto_StockManage,Min_Level_Number,Max_Level_Number,Remark,Member_Discount,Member_Price,Status,Item_Desc,Stars,Order_Count,Comment_Count,Haoping_Count,Chaping_Count,Share_Count,Is_Support_Comment,Shop_Code)VALUES(@Item_Type,@Item_Code,@Item_Name,@Input_Code,@Unit,@Price,@Purchase_Price,@Create_Date,@Operator_Code,@Operator_Name,@Category_Code,@Commision_Type,@Commision_XS,@Is_Support_SaleStrategy,@Is_SysDefine,@Is_Auto_StockManage,@Min_Level_Number,@Max_Level_Number,@Remark,@Member_Discount,@Member_Price,@Status,@Item_Desc,@Stars,@Order_Count,@Comment_Count,@Haoping_Count,@Chaping_Count,@Share_Count,@Is_Support_Comment,@Shop_Code)";
		private string SQL_DELETE="DELETE FROM " + Tb_Prefix + "ChargeItem_Dict WHERE RID=@RID";
		/// <summary>
		/// Unlike the insert, this leaves Order_Count, Comment_Count, Haoping_Count, Chaping_Count
		/// and Share_Count untouched, even though GetParameters still binds them. Create_Date is
		/// overwritten from the entity, so callers must carry the stored value through.
		/// </summary>
		private string SQL_UPDATE="UPDATE " + Tb_Prefix + "ChargeItem_Dict SET Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,Unit=@Unit,Price=@Price,Purchase_Price=@Purchase_Price,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Category_Code=@Category_Code,Commision_Type=@Commision_Type,Commision_XS=@Commision_XS,Is_Support_SaleStrategy=@Is_Support_SaleStrategy,Is_SysDefine=@Is_SysDefine,Is_Auto_StockManage=@Is_Auto_StockManage,Min_Level_Number=@Min_Level_Number,Max_Level_Number=@Max_Level_Number,Remark=@Remark,Member_Discount=@Member_Discount,Member_Price=@Member_Price,Status=@Status,Item_Desc=@Item_Desc,Stars=@Stars,Is_Support_Comment=@Is_Support_Comment,Shop_Code=@Shop_Code WHERE RID=@RID";
		private string SQL_UPDATE_STATUS="UPDATE " + Tb_Prefix + "ChargeItem_Dict SET Status=@Status WHERE RID=@RID";
		/// <summary>
		/// Only Shop_Code changes, and its new value comes from the caller of ConvertToGlobal.
		/// </summary>
		private string SQL_CONVERT_TO_GLOBAL="UPDATE " + Tb_Prefix + "ChargeItem_Dict SET Shop_Code=@Shop_Code WHERE RID=@RID";
		private string SQL_GETENTITY="SELECT * FROM "+Tb_Prefix+"ChargeItem_Dict WHERE RID=@RID";
		private string SQL_GETENTITY_BY_ITEMCODE="SELECT * FROM "+Tb_Prefix+"ChargeItem_Dict WHERE Item_Code=@Item_Code";
		/// <summary>
		/// Same text as SQL_GETENTITY_BY_ITEMCODE; the existence checks only test whether a first
		/// row comes back.
		/// </summary>
		private string SQL_EXISTS_BY_CODE="SELECT * FROM " + Tb_Prefix + "ChargeItem_Dict WHERE Item_Code=@Item_Code";
		private string SQL_EXISTS_BY_NAME="SELECT * FROM " + Tb_Prefix + "ChargeItem_Dict WHERE Item_Name=@Item_Name";		
		/// <summary>
		/// The join is wrapped as derived table T so that filter and ORDER BY text can name
		/// dictionary columns and Category_Name without an alias. Items whose Category_Code has no
		/// category row still appear, with Category_Name NULL.
		/// </summary>
		private string SQL_GETLIST="SELECT * FROM (SELECT dict.*,cat.Category_Name FROM "+Tb_Prefix+"ChargeItem_Dict dict LEFT JOIN "+Tb_Prefix+"ChargeItem_Category_Dict cat on dict.Category_Code=cat.Category_Code) AS T";
		/// <summary>
		/// GetTopXDataList fills {0} with the row count.
		/// </summary>
		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItem_Dict";
		/// <summary>
		/// Counts the base table without the category join, so a filter passed to GetDataListCnt
		/// can use only ChargeItem_Dict columns.
		/// </summary>
		private string SQL_GETLIST_CNT="SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Dict";
        private string SQL_GETLIST_WITH_STOCK = @"SELECT TOP {0} * FROM (SELECT d.* from va_ChargeItem_Dict d WHERE {1}) AS dict
LEFT JOIN 
(SELECT s.Item_Code as Stock_Item_Code,s.Shop_Code as Stock_Shop_Code,ISNULL(s.Stock_Count,0) as Stock_Count FROM va_ChargeItem_Stock s WHERE s.Shop_Code=@Local_Shop_Code) as stock
ON dict.Item_Code=stock.Stock_Item_Code";
		/// <summary>
		/// Name of the stored procedure that the paged GetDataList calls with table, filter, key,
		/// order and page arguments.
		/// </summary>
		private string PRO_GETLIST=Tb_Prefix+"Pager201301";

		/// <summary>
		/// Shared by calls on the same instance. Insert, Update, UpdateStatus and ConvertToGlobal
		/// write it; the unpaged GetDataList overloads and GetTopXDataList pass it unchanged. It
		/// stays null until one of the writers runs.
		/// </summary>
		private SqlParameter[] parms;
		private const string CODE_PATH="DAL.ChargeItemDict.";

		/// <summary>
		/// Binds every entity property, including RID, which the insert text does not reference.
		/// Returns true when the insert reports at least one affected row.
		/// </summary>
		public bool Insert(ChargeItemDictInfo entity)
		{
			try
			{
				parms=GetParameters(entity);
				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_INSERT,parms);
				return rowsAffected>0?true:false;
			}
			catch(Exception ex)
			{
				// Only the message text is carried over, behind a prefix; the caught exception is
				// not attached as the inner exception.
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.Insert(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// Deletes by RID. A key with no matching row gives 0 affected rows and so returns false
		/// rather than throwing.
		/// </summary>
		public bool Delete(Int32 rID)
		{
			try
			{
				SqlParameter[] _parms=GetKeyParameter(rID);
				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_DELETE,_parms);
				return rowsAffected>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.Delete(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// Matches on entity.RID, so the entity must carry the key of an existing row; otherwise
		/// nothing changes and false is returned.
		/// </summary>
		public bool Update(ChargeItemDictInfo entity)
		{
			try
			{
				parms=GetParameters(entity);
				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_UPDATE,parms);
				return rowsAffected>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.Update(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// key is parsed as the integer RID, so text such as "12a" throws FormatException inside
		/// the try and reaches the caller as the wrapped exception. value is stored as Status as
		/// given.
		/// </summary>
		public bool UpdateStatus(String key,String value)
		{
			try
			{
				parms=new SqlParameter[2] {
				SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,value),
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,Int32.Parse(key))
				};

				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_UPDATE_STATUS,parms);
				return rowsAffected>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.UpdateStatus(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// 判断编码是否已存在(存在返回true，不存在返回false)
		/// </summary>
		/// <param name="itemCode">关联项编码</param>
		/// <returns></returns>
		public bool ExistsByCode(String itemCode)
		{
			bool exists = false;
			try
			{
				SqlParameter[] _parms = new SqlParameter[1]{
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)
				};
				
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_CODE,_parms);
				// Any returned row counts as a match; only the first row is read, so duplicate
				// codes make no difference to the result.
				if(dr.Read())
				{
					exists = true;
				}
				dr.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.ExistsByCode(...):"+ex.Message);
			}
			finally{}
	}
		/// <summary>
		/// 判断名称是否已存在(存在返回true，不存在返回false)
		/// </summary>
		/// <param name="item_Name">关联项名称</param>
		/// <returns></returns>
		public bool ExistsByName(String item_Name)
		{
			bool exists = false;
			try
			{
				SqlParameter[] _parms = new SqlParameter[1]{
				SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)
				};
				
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_NAME,_parms);
				if(dr.Read())
				{
					exists = true;
				}
				dr.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.ExistsByName(...):"+ex.Message);
			}
			finally{}
		}
		
		/// <summary>
		/// 获得对象实体
		/// </summary>
		public ChargeItemDictInfo GetEntity(int rID)
		{
			// Created before the query, so a missing RID yields this unfilled object rather than
			// null; callers must inspect its fields to detect that case.
			ChargeItemDictInfo entity=new ChargeItemDictInfo();
			try
			{
				SqlParameter[] _parms=GetKeyParameter(rID);
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_GETENTITY,_parms);
				if(dr.Read())
				{
					FillEntity(entity,dr);
				}
				dr.Close();
				return entity;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.GetEntity(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// 获得对象实体
		/// </summary>
		public ChargeItemDictInfo GetEntityByItemCode(string itemCode)
		{
			ChargeItemDictInfo entity=new ChargeItemDictInfo();
			try
			{
				SqlParameter[] _parms = new SqlParameter[1]{
                SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)
                };
				SqlDataReader dr=SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_GETENTITY_BY_ITEMCODE,_parms);
				// When several rows share Item_Code only the first one returned is mapped, and
				// with no ORDER BY which row comes first is not fixed.
				if(dr.Read())
				{
					FillEntity(entity,dr);
				}
				dr.Close();
				return entity;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.GetEntityByItemCode(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// Reads columns by name, so any SELECT feeding it must return all of them. String columns
		/// go through ToString, which turns DBNull into empty text. The Convert calls throw
		/// InvalidCastException on DBNull, so a NULL in a numeric or date column fails the whole
		/// read.
		/// </summary>
		private void FillEntity(ChargeItemDictInfo entity,SqlDataReader dr)
		{
			entity.RID=Convert.ToInt32(dr["RID"]);
			entity.Item_Type=dr["Item_Type"].ToString();
			entity.Item_Code=dr["Item_Code"].ToString();
			entity.Item_Name=dr["Item_Name"].ToString();
			entity.Input_Code=dr["Input_Code"].ToString();
			entity.Unit=dr["Unit"].ToString();
			entity.Price=Convert.ToDecimal(dr["Price"]);
			entity.Purchase_Price=Convert.ToDecimal(dr["Purchase_Price"]);
			entity.Create_Date=Convert.ToDateTime(dr["Create_Date"]);
			entity.Operator_Code=dr["Operator_Code"].ToString();
			entity.Operator_Name=dr["Operator_Name"].ToString();
			entity.Category_Code=dr["Category_Code"].ToString();
			entity.Commision_Type=dr["Commision_Type"].ToString();
			entity.Commision_XS=Convert.ToDecimal(dr["Commision_XS"]);
			entity.Is_Support_SaleStrategy=dr["Is_Support_SaleStrategy"].ToString();
			entity.Is_SysDefine=dr["Is_SysDefine"].ToString();
			entity.Is_Auto_StockManage=dr["Is_Auto_StockManage"].ToString();
			entity.Min_Level_Number=Convert.ToDecimal(dr["Min_Level_Number"]);
			entity.Max_Level_Number=Convert.ToDecimal(dr["Max_Level_Number"]);
			entity.Remark=dr["Remark"].ToString();
			entity.Member_Discount=Convert.ToDecimal(dr["Member_Discount"]);
			entity.Member_Price=Convert.ToDecimal(dr["Member_Price"]);
			entity.Status=dr["Status"].ToString();
			entity.Item_Desc=dr["Item_Desc"].ToString();
			// Read as a byte, matching the TinyInt type GetParameters binds for Stars.
			entity.Stars=Convert.ToByte(dr["Stars"]);
			entity.Order_Count=Convert.ToInt32(dr["Order_Count"]);
			entity.Comment_Count=Convert.ToInt32(dr["Comment_Count"]);
			entity.Haoping_Count=Convert.ToInt32(dr["Haoping_Count"]);
			entity.Chaping_Count=Convert.ToInt32(dr["Chaping_Count"]);
			entity.Share_Count=Convert.ToInt32(dr["Share_Count"]);
			entity.Is_Support_Comment=dr["Is_Support_Comment"].ToString();
			entity.Shop_Code = dr["Shop_Code"].ToString();
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
            // null becomes empty so the checks and concatenation below can run; an empty filter
            // adds no WHERE clause.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The filter must be a bare condition. After trimming and upper-casing, " and
            // Status='1'" becomes "AND STATUS='1'" and is rejected, because the method adds its
            // own "WHERE 1=1 AND". These checks sit outside the try, so their message reaches the
            // caller without the method prefix.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
			string   strSql=SQL_GETLIST;
			// Filter and order are appended as SQL text, not as parameters, and must be valid over
			// the columns of T. Filter Status='1' with order Item_Code gives "... AS T WHERE 1=1
			// AND Status='1' ORDER BY Item_Code".
			if (!string.IsNullOrEmpty(sqlFilter)) { strSql+=" WHERE 1=1 AND "+sqlFilter;}
			if (!string.IsNullOrEmpty(orderBy)) {  strSql += " ORDER BY " + orderBy;}

			try
			{
				DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,strSql,parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.GetDataList(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// Builds the same query as the overload above but runs it through SQLHelper on the
		/// caller's transaction instead of a connection string.
		/// </summary>
		public DataTable GetDataList(string sqlFilter,string orderBy, SqlTransaction trans)
		{
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
			string   strSql=SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter)) { strSql += " WHERE 1=1 AND " + sqlFilter; }
			if (!string.IsNullOrEmpty(orderBy)) { strSql += " ORDER BY " + orderBy; }

			try
			{
				DataSet ds=SQLHelper.ExecuteDataset(trans, CommandType.Text,strSql,parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.GetDataList(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// 获得分页数据列表
		/// </summary>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter,string orderBy)
		{
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
			// The joined select is passed in parentheses as @TableName, so the procedure receives
			// the same select, Category_Name included, that the unpaged overloads run. RID is
			// named as the key field, and sqlFilter goes in as a parameter value without any WHERE
			// prefix.
			string selFields="("+SQL_GETLIST+")";
			SqlParameter[] _parms=new SqlParameter[6] {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,selFields),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
			
			try
			{
				// Uses the inherited ConnectionString, not DBConfig.ConnectionString.
				DataSet ds=SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure,PRO_GETLIST,_parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.GetDataList(...):"+ex.Message);
			}
			finally
			{}
		}
		/// <summary>
		/// 获得数据列表总数统计
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
                // Unlike the list methods, these checks run inside the try, so a rejected filter
                // reaches the caller with the GetDataListCnt prefix in its message.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
				//返回数据列表总数统计SQL
				if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }
				// An empty filter gives "SELECT COUNT(*) FROM <prefix>ChargeItem_Dict " with a
				// trailing space; Status='1' gives the same text followed by "WHERE Status='1'".
				string strSql=SQL_GETLIST_CNT+" "+sqlFilter;

				// COUNT(*) comes back as a SQL int, which is why the boxed result can be unboxed
				// straight to int; a COUNT_BIG query would make this cast throw.
				return (int)SQLHelper.ExecuteScalar(ConnectionString,CommandType.Text,strSql);
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.GetDataListCnt(...):"+ex.Message);
			}
			finally
			{}
		}

		/// <summary>
		/// 将实体类字段绑定到SQL参数
		/// </summary>
		private SqlParameter[] GetParameters(ChargeItemDictInfo entity)
		{
			// Covers every column of the insert plus RID for the update's WHERE. Each statement
			// uses only the names it references, so one array serves both Insert and Update.
			SqlParameter[] parms=new SqlParameter[] {
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
				SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code),
				SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
				SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
				SQLHelper.MakeInParam("@Purchase_Price",SqlDbType.Decimal,entity.Purchase_Price),
				SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date),
				SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
				SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
				SQLHelper.MakeInParam("@Category_Code",SqlDbType.VarChar,entity.Category_Code),
				SQLHelper.MakeInParam("@Commision_Type",SqlDbType.VarChar,entity.Commision_Type),
				SQLHelper.MakeInParam("@Commision_XS",SqlDbType.Decimal,entity.Commision_XS),
				SQLHelper.MakeInParam("@Is_Support_SaleStrategy",SqlDbType.VarChar,entity.Is_Support_SaleStrategy),
				SQLHelper.MakeInParam("@Is_SysDefine",SqlDbType.VarChar,entity.Is_SysDefine),
				SQLHelper.MakeInParam("@Is_Auto_StockManage",SqlDbType.VarChar,entity.Is_Auto_StockManage),
				SQLHelper.MakeInParam("@Min_Level_Number",SqlDbType.Decimal,entity.Min_Level_Number),
				SQLHelper.MakeInParam("@Max_Level_Number",SqlDbType.Decimal,entity.Max_Level_Number),
				SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
				SQLHelper.MakeInParam("@Member_Discount",SqlDbType.Decimal,entity.Member_Discount),
				SQLHelper.MakeInParam("@Member_Price",SqlDbType.Decimal,entity.Member_Price),
				SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,entity.Status),
				SQLHelper.MakeInParam("@Item_Desc",SqlDbType.VarChar,entity.Item_Desc),
				SQLHelper.MakeInParam("@Stars",SqlDbType.TinyInt,entity.Stars),
				SQLHelper.MakeInParam("@Order_Count",SqlDbType.Int,entity.Order_Count),
				SQLHelper.MakeInParam("@Comment_Count",SqlDbType.Int,entity.Comment_Count),
				SQLHelper.MakeInParam("@Haoping_Count",SqlDbType.Int,entity.Haoping_Count),
				SQLHelper.MakeInParam("@Chaping_Count",SqlDbType.Int,entity.Chaping_Count),
				SQLHelper.MakeInParam("@Share_Count",SqlDbType.Int,entity.Share_Count),
				SQLHelper.MakeInParam("@Is_Support_Comment",SqlDbType.VarChar,entity.Is_Support_Comment),
				SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code)
				};
			return parms;
		}
		/// <summary>
		/// 将Key字段绑定到SQL参数
		/// </summary>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// Single @RID parameter, used by Delete and GetEntity.
			return new SqlParameter[1]{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
				};
		}

		/// <summary>
		/// topNumber is formatted into TOP: 10 with filter Status='1' and order Item_Code gives
		/// "SELECT TOP 10 * FROM &lt;prefix&gt;ChargeItem_Dict WHERE 1=1 AND Status='1' ORDER BY
		/// Item_Code". SQL Server applies TOP after the ORDER BY, so these are the first ten rows
		/// in that order. The base table is queried without the category join.
		/// </summary>
		public DataTable GetTopXDataList(int topNumber, string sqlFilter, string orderBy)
		{
			sqlFilter=sqlFilter == null?string.Empty:sqlFilter;
			string strTemp=sqlFilter.ToUpper().Trim();
			if(strTemp.StartsWith("WHERE")){throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");}
			if(strTemp.StartsWith("AND")){throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");}
			string   strSql=string.Format(SQL_GET_TOPX_LIST, topNumber.ToString());
			if (!string.IsNullOrEmpty(sqlFilter)) { strSql+=" WHERE 1=1 AND "+sqlFilter;}
			if (!string.IsNullOrEmpty(orderBy)) {  strSql += " ORDER BY " + orderBy;}

			try
			{
				DataSet ds=SQLHelper.ExecuteDataset(DBConfig.ConnectionString,CommandType.Text,strSql,parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.GetTopXDataList(...):"+ex.Message);
			}
			finally
			{}
		}

        /// <summary>
        /// rangeLimitSQL always follows the inner WHERE, so it must be a non-empty condition.
        /// sqlFilter and orderBy apply to the joined result and can use dictionary columns plus
        /// Stock_Item_Code, Stock_Shop_Code and Stock_Count.
        /// </summary>
        public DataTable GetDataList_With_Stock(int topNumber, string rangeLimitSQL, string localShopCode, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // topNumber 20 gives TOP 20 on the outer select, and rangeLimitSQL becomes the text
            // after WHERE inside the dict subquery; filter and order are appended after the ON
            // clause.
            string strSql = string.Format(SQL_GETLIST_WITH_STOCK, topNumber.ToString(), rangeLimitSQL);
            if (!string.IsNullOrEmpty(sqlFilter)) { strSql += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy)) { strSql += " ORDER BY " + orderBy; }
            // A null shop code is sent as empty text, so the stock side then matches only stock
            // rows whose Shop_Code is empty.
            SqlParameter[] _parms = new SqlParameter[1]{
                SQLHelper.MakeInParam("@Local_Shop_Code", SqlDbType.VarChar, localShopCode == null ? string.Empty : localShopCode)
            };

            try
            {
                // Runs with its own parameter array, not the shared parms field.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql, _parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.ChargeItemDict.ChargeItemDict.GetDataList_With_Stock(...):" + ex.Message);
            }
            finally
            { }
        }
		
		/// <summary>
		/// 根据key更新Shop_Code
		/// </summary>
		public bool ConvertToGlobal(String key,String shopCode)
		{
			try
			{
				parms=new SqlParameter[2] {
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,Int32.Parse(key))
				};

				int rowsAffected=SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,SQL_CONVERT_TO_GLOBAL,parms);
				return rowsAffected>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception("DAL.ChargeItemDict.ChargeItemDict.ConvertToGlobal(...):"+ex.Message);
			}
			finally
			{}
		}
		#endregion
	}
}
