/*
 * Stores, reads and lists rows of the ChargeItems table through parameterised SQL and one paging
 * stored procedure. Each public method builds its SQL from the prefixed statements held in the
 * fields, gets its parameters from GetParameters, GetKeyParameter or an inline array, runs them
 * through SQLHelper, and maps reader rows back with FillEntity. The list methods share one rule: a
 * caller's filter is a bare predicate, and the method itself adds WHERE. Every failure is thrown
 * again as a plain Exception whose message starts with CODE_PATH. The shared parms field is
 * overwritten by each method that assigns it, and several methods use a local array of the same
 * name instead.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Basic
{
public class ChargeItem : DAOBase
{
	#region Private Fields
	/// <summary>
	/// Start of every wrapped error message; each catch adds the class and method name after it, so
	/// errors here begin "DAL.ChargeItemDict.ChargeItemDict.".
	/// </summary>
	private const string CODE_PATH = "DAL.ChargeItemDict.";

	private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItems(Item_Type,Item_Code,Item_Name,Input_Code,Unit,Price,Purchase_Price,Item_Image,Create_Date,Operator_Code,Operator_Name,Category_Code,Commision_Type,Commision_XS,Is_Support_SaleActivity,Is_SysDefine,Is_Auto_StockManage,Min_Level_Number,Max_Level_Number,Is_DeviceID_Enabled,Is_Spec_Enabled,Remark,Member_Discount,Member_Price,Status,Item_Desc,Stars,Order_Count,Comment_Count,Haoping_Count,Chaping_Count,Share_Count,Is_Support_Comment,Is_Support_Appointment,Is_ReleasedToPortal,Is_ReleasedToShop,Shop_Code)VALUES(@Item_Type,@Item_Code,@Item_Name,@Input_Code,@Unit,@Price,@Purchase_Price,@Item_Image,@Create_Date,@Operator_Code,@Operator_Name,@Category_Code,@Commision_Type,@Commision_XS,@Is_Support_SaleActivity,@Is_SysDefine,@Is_Auto_StockManage,@Min_Level_Number,@Max_Level_Number,@Is_DeviceID_Enabled,@Is_Spec_Enabled,@Remark,@Member_Discount,@Member_Price,@Status,@Item_Desc,@Stars,@Order_Count,@Comment_Count,@Haoping_Count,@Chaping_Count,@Share_Count,@Is_Support_Comment,@Is_Support_Appointment,@Is_ReleasedToPortal,@Is_ReleasedToShop,@Shop_Code);SELECT SCOPE_IDENTITY() AS ID";
	private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItems WHERE RID=@RID";
	/// <summary>
	/// Sets every column that Insert writes except Order_Count, Comment_Count, Haoping_Count,
	/// Chaping_Count and Share_Count, so Update never changes those counters even though
	/// GetParameters passes them.
	/// </summary>
	private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItems SET Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,Unit=@Unit,Price=@Price,Purchase_Price=@Purchase_Price,Item_Image=@Item_Image,Create_Date=@Create_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Category_Code=@Category_Code,Commision_Type=@Commision_Type,Commision_XS=@Commision_XS,Is_Support_SaleActivity=@Is_Support_SaleActivity,Is_SysDefine=@Is_SysDefine,Is_Auto_StockManage=@Is_Auto_StockManage,Min_Level_Number=@Min_Level_Number,Max_Level_Number=@Max_Level_Number,Is_DeviceID_Enabled=@Is_DeviceID_Enabled,Is_Spec_Enabled=@Is_Spec_Enabled,Remark=@Remark,Member_Discount=@Member_Discount,Member_Price=@Member_Price,Status=@Status,Item_Desc=@Item_Desc,Stars=@Stars,Is_Support_Comment=@Is_Support_Comment,Is_Support_Appointment=@Is_Support_Appointment,Is_ReleasedToPortal=@Is_ReleasedToPortal,Is_ReleasedToShop=@Is_ReleasedToShop,Shop_Code=@Shop_Code WHERE RID=@RID";
	private string SQL_UPDATE_IMAGE = "UPDATE " + Tb_Prefix + "ChargeItems SET Item_Image=@Item_Image WHERE RID=@RID";
	private string SQL_UPDATE_STATUS = "UPDATE " + Tb_Prefix + "ChargeItems SET Status=@Status WHERE RID=@RID";
	/// <summary>
	/// Item_Type guard: this flag, and the two below, change only rows whose Item_Type is not '1',
	/// so for a type '1' row the update touches nothing and the caller gets false.
	/// </summary>
	private string SQL_UPDATE_ISSTOCKMANAGE = "UPDATE " + Tb_Prefix + "ChargeItems SET Is_Auto_StockManage=@Value WHERE RID=@RID AND Item_Type<>'1'";
	private string SQL_UPDATE_ISDEVICEIDENABLED = "UPDATE " + Tb_Prefix + "ChargeItems SET Is_DeviceID_Enabled=@Value WHERE RID=@RID AND Item_Type<>'1'";
	private string SQL_UPDATE_ISSPECENABLED = "UPDATE " + Tb_Prefix + "ChargeItems SET Is_Spec_Enabled=@Value WHERE RID=@RID AND Item_Type<>'1'";
	/// <summary>
	/// Opposite guard: the appointment flag changes only rows whose Item_Type is '1'.
	/// </summary>
	private string SQL_UPDATE_ISSUPPORTAPPOINTMENT = "UPDATE " + Tb_Prefix + "ChargeItems SET Is_Support_Appointment=@Value WHERE RID=@RID AND Item_Type='1'";
	private string SQL_UPDATE_ISRELEASEDTOPORTAL = "UPDATE " + Tb_Prefix + "ChargeItems SET Is_ReleasedToPortal=@Value WHERE RID=@RID";
	/// <summary>
	/// Writes whatever shop code the caller passes; the statement itself makes no row global or
	/// local.
	/// </summary>
	private string SQL_CONVERT_TO_GLOBAL = "UPDATE " + Tb_Prefix + "ChargeItems SET Shop_Code=@Shop_Code WHERE RID=@RID";
	private string SQL_GETENTITY="SELECT * FROM " + Tb_Prefix + "ChargeItems WHERE RID=@RID";
	private string SQL_GETENTITY_BY_ITEMCODE="SELECT * FROM " + Tb_Prefix + "ChargeItems WHERE Item_Code=@Item_Code";
	/// <summary>
	/// Both existence checks select whole rows, and the methods only test whether at least one row
	/// comes back.
	/// </summary>
	private string SQL_EXISTS_BY_CODE = "SELECT * FROM " + Tb_Prefix + "ChargeItems WHERE Item_Code=@Item_Code";
	private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItems WHERE Item_Name=@Item_Name";
    /// <summary>
    /// Wraps the item-to-category join in the derived table T, so filters and ORDER BY clauses
    /// added later can name Category_Name as well as item columns. The LEFT JOIN keeps items with
    /// no category, and their Category_Name comes back NULL.
    /// </summary>
    private string SQL_GETLIST =
        string.Concat(
			"SELECT * FROM " + 
			"(SELECT dict.*,cat.Category_Name FROM " + Tb_Prefix + "ChargeItems dict " +
			"LEFT JOIN " + Tb_Prefix + "ChargeItemCategories cat on dict.Category_Code=cat.Category_Code) AS T");
	/// <summary>
	/// {0} is filled with the row limit by string.Format. This query reads the bare table, so no
	/// Category_Name is available to filters.
	/// </summary>
	private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM " + Tb_Prefix + "ChargeItems";
	/// <summary>
	/// Counts straight from the table without the category join, so a filter that names
	/// Category_Name works in the paged GetDataList but fails here.
	/// </summary>
	private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItems";

    private string SQL_GETLIST_WITH_STOCK = "SELECT TOP {0} * FROM (SELECT d.* from va_ChargeItems d WHERE {1}) AS dict\r\n" +
        "LEFT JOIN \r\n(SELECT s.RID as Stock_ID,s.Item_Code as Stock_Item_Code,s.Shop_Code as Stock_Shop_Code," +
        "ISNULL(s.Stock_Count,0) as Stock_Count FROM va_ChargeItem_Stock s WHERE s.Shop_Code=@Local_Shop_Code) as stock\r\n" +
        "ON dict.Item_Code=stock.Stock_Item_Code";

    /// <summary>
    /// Gives one row per spec. An item with no specs still gives one row, with NULL Spec_Code.
    /// Unique_Spec_Code falls back to the item code, so every row has a key: an item coded A01 with
    /// specs S1 and S2 yields keys S1 and S2, and an item A02 without specs yields A02.
    /// </summary>
    private string SQL_GETLIST_WITH_SPEC =
         string.Concat(
			"SELECT * FROM " + 
			"(SELECT dict.*,cat.Category_Name,isNull(spec.Spec_Code,dict.Item_Code) as Unique_Spec_Code,spec.Spec_Code,spec.Spec_Value FROM " + Tb_Prefix + "ChargeItems dict " +
			"LEFT JOIN " + Tb_Prefix + "ChargeItemCategories cat on dict.Category_Code=cat.Category_Code "+
			"LEFT JOIN " + Tb_Prefix + "ChargeItem_Specs spec on dict.RID=spec.ItemID) AS T");


    /// <summary>
    /// {0} takes a whole parenthesised query with its alias, built by GetDataList_With_Spec_Cnt.
    /// </summary>
    private string SQL_GETLIST_WITH_SPEC_CNT =
         "SELECT COUNT(*) FROM {0}";
			

	/// <summary>
	/// Name of the paging stored procedure, with the table prefix added; both paged list methods
	/// call it.
	/// </summary>
	private string PRO_GETLIST = Tb_Prefix + "Pager201301";

	/// <summary>
	/// Holds the last parameter array built by Insert, Update, the single-column updates,
	/// GetDataList_With_Stock and ConvertToGlobal.
	/// </summary>
	private SqlParameter[] parms;

	#endregion

	/// <summary>
	/// Add a record to the DB.
	/// </summary>
	/// <param name="entity">Entity</param>
	/// <param name="keyID">Primary Key Value</param>
	/// <returns>true if register OK，false otherwise.</returns>
	public bool Insert(ChargeItemInfo entity, out int keyID)
	{
		// 用户不传入主键
		keyID = 0;

		// keyID is 0 when no identity comes back or it is not positive, yet the method still
		// returns true, so callers must check keyID to know whether a new RID exists.
		try
		{
			parms = GetParameters(entity);

			object retVal = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text,
				SQL_INSERT,parms);
	
			// SCOPE_IDENTITY comes back as a decimal, so it is converted and not cast: a returned
			// 57 passes the test and keyID becomes 57.
			if (retVal != null && Convert.ToInt32(retVal) > 0)
			{
				// 添加成功，返回新ID
				keyID = Int32.Parse( retVal.ToString() );
			}
						
			return true;
		}
		catch(Exception ex)
		{
			// Only the message text of the original exception is carried into the new one.
			throw new Exception(CODE_PATH + "ChargeItemDict.Insert(...):" + ex.Message);
		}		
	}


	/// <summary>
	/// 删除指定记录
	/// </summary>
	/// <param name="rID">记录ID</param>
	/// <returns>删除成功返回true，否则返回false</returns>
	public bool Delete(int rID)
	{
		try
		{			
			// The local array hides the parms field, so Delete leaves the field unchanged.
			SqlParameter[] parms = GetKeyParameter(rID );

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_DELETE,parms);

			// False means no row had that RID, for example when it was already deleted.
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.Delete(...):" + ex.Message);
		}
	}

	/// <summary>
	/// 更新指定记录
	/// </summary>
	/// <param name="entity">Entity</param>
	/// <returns>更新成功返回true，否则返回false</returns>
	public bool Update(ChargeItemInfo entity)
	{
		try
		{
			// The same array serves Insert; here @RID picks the row to update.
			parms = GetParameters(entity);

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_UPDATE,parms);

			// A missing RID gives false.
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.Update(...):" + ex.Message);
		}		
	}

	/// <summary>
	/// key is the RID as text; int.Parse throws on non-numeric text, and that error is wrapped like
	/// a database error.
	/// </summary>
	public bool UpdateImage(string key,string value)
	{
		try
		{
			// 组合Parameters
			parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Item_Image", SqlDbType.VarChar,value),
                SQLHelper.MakeInParam("@RID", SqlDbType.Int,int.Parse(key))};

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_UPDATE_IMAGE,parms);
					  
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.UpdateImage(...):" + ex.Message);
		}		
	}

    /// <summary>
    /// Writes the status text as given, with no check on its value.
    /// </summary>
    public bool UpdateStatus(string key, string value)
    {
        try
        {
            // 组合Parameters
            parms = new SqlParameter[]{
                SQLHelper.MakeInParam("@Status", SqlDbType.VarChar,value),
                SQLHelper.MakeInParam("@RID", SqlDbType.Int,int.Parse(key))};

            int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text,
                SQL_UPDATE_STATUS, parms);

            return retVal > 0 ? true : false;
        }
        catch (Exception ex)
        {
            throw new Exception(CODE_PATH + "ChargeItemDict.UpdateStatus(...):" + ex.Message);
        }
    }

	/// <summary>
	/// value is stored as VarChar exactly as passed. False comes back either when the RID is
	/// missing or when the row has Item_Type '1'.
	/// </summary>
	public bool UpdateColumn_IsAutoStockManage(string key,string value)
	{
		try
		{
			// 组合Parameters
			parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Value", SqlDbType.VarChar,value),
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,int.Parse(key))};

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_UPDATE_ISSTOCKMANAGE,parms);
					   
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsAutoStockManage(...):" + ex.Message);
		}		
	}

	/// <summary>
	/// Same pattern as UpdateColumn_IsAutoStockManage, with the same Item_Type guard.
	/// </summary>
	public bool UpdateColumn_IsDeviceIDEnabled(string key,string value)
	{
		try
		{
			// 组合Parameters
			parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Value", SqlDbType.VarChar,value),
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,int.Parse(key))};

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_UPDATE_ISDEVICEIDENABLED,parms);
					  
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsDeviceIDEnabled(...):" + ex.Message);
		}		
	}

	/// <summary>
	/// Same pattern, and also skipped for Item_Type '1' rows.
	/// </summary>
	public bool UpdateColumn_IsSpecEnabled(string key,string value)
	{
		try
		{
			// 组合Parameters
			parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Value", SqlDbType.VarChar,value),
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,int.Parse(key))};

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_UPDATE_ISSPECENABLED,parms);
					   
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsSpecEnabled(...):" + ex.Message);
		}		
	}

	/// <summary>
	/// The reverse of the three methods above: only Item_Type '1' rows can be changed, and any
	/// other type returns false.
	/// </summary>
	public bool UpdateColumn_IsSupportAppointment(string key,string value)
	{
		try
		{
			// 组合Parameters
			parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Value", SqlDbType.VarChar,value),
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,int.Parse(key))};

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_UPDATE_ISSUPPORTAPPOINTMENT,parms);
					    
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsSupportAppointment(...):" + ex.Message);
		}		
	}
	
	/// <summary>
	/// No Item_Type guard, so every existing RID can be updated.
	/// </summary>
	public bool UpdateColumn_IsReleasedToPortal(string key,string value)
	{
		try
		{
			// 组合Parameters
			parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Value", SqlDbType.VarChar,value),
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,int.Parse(key))};

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_UPDATE_ISRELEASEDTOPORTAL,parms);
					    
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.UpdateColumn_IsReleasedToPortal(...):" + ex.Message);
		}		
	}

	/// <summary>
	/// 判断是否已存在在相同编码
	/// </summary>
	/// <param name="itemCode"></param>
	/// <returns></returns>
	public bool ExistsByCode(string itemCode )
	{
		// Stays false when the reader returns no row.
		bool exists = false;			
		try
		{	
			// 组合Parameters
			SqlParameter[] parms ={
									  SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,itemCode)};

			SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,
				SQL_EXISTS_BY_CODE,parms);
				
			// One row is enough; any further rows with the same code are not read.
			if (dr.Read() )
			{
				exists = true;
			}

			// The reader is closed only on this path; if Read throws, control goes straight to the
			// catch.
			dr.Close();
				
			return exists;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByCode(...):" + ex.Message);
		}
	}

	/// <summary>
	/// 判断是否已存在在相同名称
	/// </summary>
	/// <param name="item_Name"></param>
	/// <returns></returns>
	public bool ExistsByName(string item_Name)
	{
		// Exact match on Item_Name as compared by the database, with the same single-row test as
		// ExistsByCode.
		bool exists = false;			
		try
		{	
			// 组合Parameters
			SqlParameter[] parms ={
									  SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar,item_Name)};

			SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,
				SQL_EXISTS_BY_NAME,parms);
				
			if (dr.Read() )
			{
				exists = true;
			}

			dr.Close();
				
			return exists;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.ExistsByName(...):" + ex.Message);
		}
	}	
	
	/// <summary>
	/// 获取指定记录实体
	/// </summary>
	/// <param name="rID"></param>
	/// <returns></returns>
	public ChargeItemInfo GetEntity(int rID)
	{
		// Created before the query, so a missing RID returns an unfilled entity rather than null,
		// and callers cannot tell the two cases apart by checking for null.
		ChargeItemInfo entity = new ChargeItemInfo();

		try
		{
			SqlParameter[] parms = GetKeyParameter(rID );

			SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text,
				SQL_GETENTITY,parms);
			
			// RID is the key, so at most one row can match.
			if (dr.Read() )
			{
				// 填充实体
				FillEntity(entity,dr);
			}

			dr.Close();
				
			return entity;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.GetEntity(...):" + ex.Message);
		}
	}

	public ChargeItemInfo GetEntityByItemCode(string itemCode)
	{
		// Like GetEntity, an unknown code returns an unfilled entity and not null.
		ChargeItemInfo entity = new ChargeItemInfo();

		try
		{
			SqlParameter[] parms ={
							 SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode)};

			SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text,
				SQL_GETENTITY_BY_ITEMCODE,parms);
			
			// If several rows share the code, only the first one the database returns is mapped.
			if (dr.Read() )
			{
				// 填充实体
				FillEntity(entity,dr);
			}

			dr.Close();
				
			return entity;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.GetEntityByItemCode(...):" + ex.Message);
		}
	}

	/// <summary>
	/// 填充实体类
	/// </summary>
	/// <param name="entity">将要被填和的实体</param>
	/// <param name="dr">SqlDataReader</param>
	private void FillEntity(ChargeItemInfo entity,SqlDataReader dr)
	{
		// Text columns use ToString, so a database NULL becomes an empty string. The numeric and
		// date conversions throw on DBNull, so a NULL in any of those columns makes the whole read
		// fail.
		entity.RID = System.Convert.ToInt32(dr["RID"]);
		entity.Item_Type = dr["Item_Type"].ToString();
		entity.Item_Code = dr["Item_Code"].ToString();
		entity.Item_Name = dr["Item_Name"].ToString();
		entity.Input_Code = dr["Input_Code"].ToString();
		entity.Unit = dr["Unit"].ToString();
		entity.Price = Convert.ToDecimal(dr["Price"]);
		entity.Purchase_Price = Convert.ToDecimal(dr["Purchase_Price"]);
		entity.Item_Image = dr["Item_Image"].ToString();
		entity.Create_Date = System.Convert.ToDateTime(dr["Create_Date"]);
		entity.Operator_Code = dr["Operator_Code"].ToString();
		entity.Operator_Name = dr["Operator_Name"].ToString();
		entity.Category_Code = dr["Category_Code"].ToString();
		entity.Commision_Type = dr["Commision_Type"].ToString();
		entity.Commision_XS = Convert.ToDecimal(dr["Commision_XS"]);
		entity.Is_Support_SaleActivity = dr["Is_Support_SaleActivity"].ToString();
		entity.Is_SysDefine = dr["Is_SysDefine"].ToString();
		entity.Is_Auto_StockManage = dr["Is_Auto_StockManage"].ToString();
		entity.Min_Level_Number = Convert.ToDecimal(dr["Min_Level_Number"]);
		entity.Max_Level_Number = Convert.ToDecimal(dr["Max_Level_Number"]);
		entity.Is_DeviceID_Enabled = dr["Is_DeviceID_Enabled"].ToString();
		entity.Is_Spec_Enabled = dr["Is_Spec_Enabled"].ToString();
		entity.Remark = dr["Remark"].ToString();
		entity.Member_Discount = Convert.ToDecimal(dr["Member_Discount"]);
		entity.Member_Price = Convert.ToDecimal(dr["Member_Price"]);
		entity.Status = dr["Status"].ToString();
		entity.Item_Desc = dr["Item_Desc"].ToString();
		// Stars must fit in a byte (0 to 255), or Convert.ToByte throws.
		entity.Stars = Convert.ToByte(dr["Stars"]);
		entity.Order_Count = Convert.ToInt32(dr["Order_Count"]);
		entity.Comment_Count = Convert.ToInt32(dr["Comment_Count"]);
		entity.Haoping_Count = Convert.ToInt32(dr["Haoping_Count"]);
		entity.Chaping_Count = Convert.ToInt32(dr["Chaping_Count"]);
		entity.Share_Count = Convert.ToInt32(dr["Share_Count"]);
		entity.Is_Support_Comment = dr["Is_Support_Comment"].ToString();
		entity.Is_Support_Appointment = dr["Is_Support_Appointment"].ToString();
		entity.Is_ReleasedToPortal = dr["Is_ReleasedToPortal"].ToString();
		entity.Is_ReleasedToShop = dr["Is_ReleasedToShop"].ToString();
		entity.Shop_Code = dr["Shop_Code"].ToString();
	}

	/// <summary>
	/// 获取记录集
	/// </summary>
	/// <returns></returns>
	public DataTable GetDataList(string sqlFilter ,string orderBy )
	{
		// A null filter becomes empty, so the checks below and the IsNullOrEmpty test treat null
		// and "" alike.
		sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
        // Trimmed and uppercased only for the checks, so " where x=1" is rejected while the
        // original text is still what gets appended. Any filter whose first three letters are AND
        // in any case is rejected, including one that starts with a column name beginning with
        // those letters.
        string sqlFilterUpper = sqlFilter.ToUpper().Trim();							
		if (sqlFilterUpper.StartsWith("WHERE"))
		{
			// These checks run outside the try, so their messages reach the caller without the
			// CODE_PATH prefix.
			throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
		}
			
		if (sqlFilterUpper.StartsWith("AND"))
		{
			throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
		}		  
        string strSql = SQL_GETLIST;
		if (!string.IsNullOrEmpty(sqlFilter))
		{
			// The "1=1 AND" joint explains the ban on a leading WHERE or AND: filter "Status='1'"
			// with order "Item_Code" gives "SELECT * FROM (...) AS T WHERE 1=1 AND Status='1'
			// ORDER BY Item_Code".
			strSql += " WHERE 1=1 AND " + sqlFilter;
		}
		if (!string.IsNullOrEmpty(orderBy))
		{
			// orderBy is appended unchecked, and an empty value leaves the database's own order.
			strSql += " ORDER BY " + orderBy;
		}

		try
		{
			DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				
			// Only the first result table is returned.
			return ds.Tables[0];
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
		}
	}

    /// <summary>
    /// Same SQL as the overload above, but it runs on the caller's transaction, so it can see rows
    /// that transaction has not yet committed; committing or rolling back stays with the caller.
    /// </summary>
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
        string strSql = SQL_GETLIST;
        if (!string.IsNullOrEmpty(sqlFilter))
        {
            strSql += " WHERE 1=1 AND " + sqlFilter;
        }
        if (!string.IsNullOrEmpty(orderBy))
        {
            strSql += " ORDER BY " + orderBy;
        }

        try
        {
            DataSet ds = SQLHelper.ExecuteDataset(trans, CommandType.Text, strSql);

            return ds.Tables[0];
        }
        catch (Exception ex)
        {
            throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
        }
    }


	/// <summary>
	/// 根据分页相关条件获取一页数据
	/// </summary>
	/// <returns></returns>
	public DataTable GetDataList(int currPage,int pageSize,string sqlFilter ,string orderBy)
	{
		// Same filter rules as the unpaged overload. The filter goes to the procedure without
		// WHERE, so the procedure must add it.
		sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
        string sqlFilterUpper = sqlFilter.ToUpper().Trim();							
		if (sqlFilterUpper.StartsWith("WHERE"))
			throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				
		if (sqlFilterUpper.StartsWith("AND"))
			throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");		  
		
		// 存储过程的参数
		string tableName = "(" + SQL_GETLIST + ")";
		// The joined list query is sent as the table name in parentheses and RID as the key field,
		// so the filter and orderBy may name Category_Name. currPage and pageSize are passed on
		// unchanged.
		SqlParameter[] parms = {
								   SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName),	
								   SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
								   SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
								   SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
								   SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
								   SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)   
							   };
		try
		{
			// Uses ConnectionString and not DBConfig.ConnectionString, unlike the methods above.
			DataSet ds = SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure, PRO_GETLIST, parms);
				
			return ds.Tables[0];
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList(...):" + ex.Message);
		}
	}

	/// <summary>
	/// 获取记录集个数
	/// </summary>
	/// <returns></returns>
	public int GetDataListCnt(string sqlFilter )
	{
		try
		{
			// Here the filter checks sit inside the try, so their messages come back wrapped with
			// the CODE_PATH prefix.
			sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();							
			if (sqlFilterUpper.StartsWith("WHERE"))
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				
			if (sqlFilterUpper.StartsWith("AND"))
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");		      
		
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// No 1=1 joint is used here, so filter "Status='1'" gives "SELECT COUNT(*) FROM
				// ...ChargeItems WHERE Status='1'".
				sqlFilter =  "WHERE " + sqlFilter;
			}		  
		
			string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
			
			// COUNT(*) returns an int, which is why the direct cast works.
			return (int)SQLHelper.ExecuteScalar(ConnectionString,CommandType.Text, strSql);
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.GetDataListCnt(...):" + ex.Message);
		}
	}

	/// <summary>
	/// 获取指定记录参数
	/// </summary>
	/// <param name="entity">实体</param>
	/// <returns>参数数组</returns>
	private SqlParameter[] GetParameters(ChargeItemInfo entity)
	{
		// Always builds the full set of 38 parameters, @RID included, so Insert and Update stay in
		// step with one mapping; a new column must be added here and in the matching SQL text.
		SqlParameter[] parms ={
			 SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
			 SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar,entity.Item_Type),
			 SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,entity.Item_Code),
			 SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar,entity.Item_Name),
			 SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar,entity.Input_Code),
			 SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar,entity.Unit),
			 SQLHelper.MakeInParam("@Price", SqlDbType.Decimal,entity.Price),
			 SQLHelper.MakeInParam("@Purchase_Price", SqlDbType.Decimal,entity.Purchase_Price),
			 SQLHelper.MakeInParam("@Item_Image", SqlDbType.VarChar,entity.Item_Image),
			 SQLHelper.MakeInParam("@Create_Date", SqlDbType.DateTime,entity.Create_Date),
			 SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar,entity.Operator_Code),
			 SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar,entity.Operator_Name),
			 SQLHelper.MakeInParam("@Category_Code", SqlDbType.VarChar,entity.Category_Code),
			 SQLHelper.MakeInParam("@Commision_Type", SqlDbType.VarChar,entity.Commision_Type),
			 SQLHelper.MakeInParam("@Commision_XS", SqlDbType.Decimal,entity.Commision_XS),
			 SQLHelper.MakeInParam("@Is_Support_SaleActivity", SqlDbType.VarChar,entity.Is_Support_SaleActivity),
			 SQLHelper.MakeInParam("@Is_SysDefine", SqlDbType.VarChar,entity.Is_SysDefine),
			 SQLHelper.MakeInParam("@Is_Auto_StockManage", SqlDbType.VarChar,entity.Is_Auto_StockManage),
			 SQLHelper.MakeInParam("@Min_Level_Number", SqlDbType.Decimal,entity.Min_Level_Number),
			 SQLHelper.MakeInParam("@Max_Level_Number", SqlDbType.Decimal,entity.Max_Level_Number),
			 SQLHelper.MakeInParam("@Is_DeviceID_Enabled", SqlDbType.VarChar,entity.Is_DeviceID_Enabled),
			 SQLHelper.MakeInParam("@Is_Spec_Enabled", SqlDbType.VarChar,entity.Is_Spec_Enabled),
			 SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar,entity.Remark),
			 SQLHelper.MakeInParam("@Member_Discount", SqlDbType.Decimal,entity.Member_Discount),
			 SQLHelper.MakeInParam("@Member_Price", SqlDbType.Decimal,entity.Member_Price),
			 SQLHelper.MakeInParam("@Status", SqlDbType.VarChar,entity.Status),
			 SQLHelper.MakeInParam("@Item_Desc", SqlDbType.VarChar,entity.Item_Desc),
			 SQLHelper.MakeInParam("@Stars", SqlDbType.TinyInt,entity.Stars),
			 SQLHelper.MakeInParam("@Order_Count", SqlDbType.Int,entity.Order_Count),
			 SQLHelper.MakeInParam("@Comment_Count", SqlDbType.Int,entity.Comment_Count),
			 SQLHelper.MakeInParam("@Haoping_Count", SqlDbType.Int,entity.Haoping_Count),
			 SQLHelper.MakeInParam("@Chaping_Count", SqlDbType.Int,entity.Chaping_Count),
			 SQLHelper.MakeInParam("@Share_Count", SqlDbType.Int,entity.Share_Count),
			 SQLHelper.MakeInParam("@Is_Support_Comment", SqlDbType.VarChar,entity.Is_Support_Comment),
			 SQLHelper.MakeInParam("@Is_Support_Appointment", SqlDbType.VarChar,entity.Is_Support_Appointment),
			 SQLHelper.MakeInParam("@Is_ReleasedToPortal", SqlDbType.VarChar,entity.Is_ReleasedToPortal),
			 SQLHelper.MakeInParam("@Is_ReleasedToShop", SqlDbType.VarChar,entity.Is_ReleasedToShop),
			 SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar,entity.Shop_Code)};


		return parms;
	}

	/// <summary>
	/// Single-parameter array for the statements that select or delete by RID.
	/// </summary>
	private SqlParameter[] GetKeyParameter(int rID)
	{
		SqlParameter[] parms ={
								  SQLHelper.MakeInParam("@RID", SqlDbType.Int,rID)								 
							  };

		return parms;
	}


	/// <summary>
	/// 根据<paramref name="sqlFilter" />获取TopX数据语句
	/// </summary>
	/// <param name="topNumber"></param>
	/// <param name="sqlFilter"></param>
	/// <param name="orderBy"></param>
	/// <returns></returns>
	public DataTable GetTopXDataList(int topNumber ,string sqlFilter ,string orderBy )
	{
		// Same filter rules as GetDataList.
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

		// topNumber 10 gives "SELECT TOP 10 * FROM ...ChargeItems", and the filter and order are
		// added after that.
		string strSql = string.Format(SQL_GET_TOPX_LIST,topNumber.ToString());

		if (!string.IsNullOrEmpty(sqlFilter))
		{
			// TOP is applied after WHERE and ORDER BY, so these decide which rows are kept within
			// the limit.
			strSql += " WHERE 1=1 AND " + sqlFilter;
		}
		if (!string.IsNullOrEmpty(orderBy))
		{
			strSql += " ORDER BY " + orderBy;
		}

		try
		{
			DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				
			return ds.Tables[0];
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.GetTopXDataList(...):" + ex.Message);
		}
	}	

    /// <summary>
    /// rangeLimitSQL and sqlFilter play different parts: the first limits items before the stock
    /// join, and the second filters the joined result, so it may name Stock_Count or
    /// Stock_Shop_Code.
    /// </summary>
    public DataTable GetDataList_With_Stock(int topNumber, string rangeLimitSQL, string localShopCode, string sqlFilter, string orderBy)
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

        // Both placeholders are filled by string.Format: rangeLimitSQL goes into the inner WHERE
        // and gets no check, so an empty value leaves that WHERE with no condition.
        string strSql = string.Format(SQL_GETLIST_WITH_STOCK, topNumber.ToString(),rangeLimitSQL);

        if (!string.IsNullOrEmpty(sqlFilter))
        {
            // Added after the LEFT JOIN's ON clause, so it applies to the combined rows.
            strSql += " WHERE 1=1 AND " + sqlFilter;
        }
        if (!string.IsNullOrEmpty(orderBy))
        {
            strSql += " ORDER BY " + orderBy;
        }

        // A null shop code becomes an empty string, so the query still runs and no stock row
        // matches unless one has an empty Shop_Code.
        parms = new SqlParameter[]{
            SQLHelper.MakeInParam("@Local_Shop_Code", SqlDbType.VarChar,localShopCode ?? string.Empty)};

        try
        {
            DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql,parms);

            return ds.Tables[0];
        }
        catch (Exception ex)
        {
            throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Stock(...):" + ex.Message);
        }
    }


    /// <summary>
    /// 根据分页相关条件获取一页数据
    /// </summary>
    /// <returns></returns>
    public DataTable GetDataList_With_Spec(int currPage, int pageSize, string sqlFilter, string orderBy)
    {
        // Same filter rules as the other list methods.
        sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
        string sqlFilterUpper = sqlFilter.ToUpper().Trim();
        if (sqlFilterUpper.StartsWith("WHERE"))
            throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");

        if (sqlFilterUpper.StartsWith("AND"))
            throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

        // 存储过程的参数
        string tableName = "(" + SQL_GETLIST_WITH_SPEC + ")";
        // RID repeats across an item's specs, so Unique_Spec_Code serves as the paging key, with
        // one value per returned row.
        SqlParameter[] parms = {
								   SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tableName),	
								   SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
								   SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "Unique_Spec_Code"),
								   SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
								   SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
								   SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)   
							   };
        try
        {
            // Same procedure as the plain paged list; only the table text and key field differ.
            DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

            return ds.Tables[0];
        }
        catch (Exception ex)
        {
            throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Spec(...):" + ex.Message);
        }
    }

    /// <summary>
    /// 获取记录集个数
    /// </summary>
    /// <returns></returns>
    public int GetDataList_With_Spec_Cnt(string sqlFilter)
    {
        try
        {
            // Validation sits inside the try, so rejected filters come back wrapped with the
            // CODE_PATH prefix.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");

            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = "WHERE " + sqlFilter;
            }

            // SQL_GETLIST_WITH_SPEC already ends in "AS T", so this yields "SELECT COUNT(*) FROM
            // (SELECT * FROM (...) AS T) AS T WHERE ...". The count is therefore taken over the
            // same spec rows that GetDataList_With_Spec pages through, and the same filter can
            // name spec or category columns.
            string strSql = string.Format(SQL_GETLIST_WITH_SPEC_CNT,"("+SQL_GETLIST_WITH_SPEC+") AS T") + " " + sqlFilter;

            return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
        }
        catch (Exception ex)
        {
            throw new Exception(CODE_PATH + "ChargeItemDict.GetDataList_With_Spec_Cnt(...):" + ex.Message);
        }
    }

	/// <summary>
	/// 将本地门店商品转换为全局商品
	/// </summary>
	/// <param name="key"></param>
	/// <param name="shopCode"></param>
	/// <returns></returns>
	public bool ConvertToGlobal(string key, string shopCode)
	{
		// key is parsed as the RID and shopCode is stored as given, so calling this again with a
		// different code simply changes the value again.
		try
		{
			// 组合Parameters
			parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar,shopCode),
				SQLHelper.MakeInParam("@RID", SqlDbType.Int,int.Parse(key))};

			int retVal = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text,
				SQL_CONVERT_TO_GLOBAL,parms);
					    
			return retVal>0?true:false;
		}
		catch(Exception ex)
		{
			throw new Exception(CODE_PATH + "ChargeItemDict.ConvertToGlobal(...):" + ex.Message);
		}		
	}

	/// <summary>
	/// Static, so it is set before any instance is built; the instance SQL fields above read it
	/// during construction even though it is declared last. The prefix is read once, and a later
	/// change to DBConfig.Tb_Prefix does not reach this class.
	/// </summary>
	private static string 	Tb_Prefix = DBConfig.Tb_Prefix;
}
}
