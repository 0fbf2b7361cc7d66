/*
 * Manages rows of the prefixed Charge_Group_Master table for ChargeGroupInfo entities. Insert,
 * Update and Delete run on a caller-supplied transaction, while UpdateSortIndex and the read
 * methods open their own connections. Insert also returns the new identity through keyID.
 * GetParameters maps an entity onto eleven typed parameters shared by insert and update, and
 * GetKeyParameter builds the @RID key. The list and count methods refuse a filter starting with
 * WHERE or AND, then either append it to SQL text or pass it to the paging procedure.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;


using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Consume;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
	/// <summary>
	/// ChargeGroup数据访问类:缴费分组主数据
	/// </summary>
	public class ChargeGroup : DAOBase
	{

		/// <summary>
		/// Prefix for rethrown messages; for example, a failed insert reports
		/// DAL.ChargeGroup.ChargeGroup.Insert(...): followed by the original message.
		/// </summary>
		private const string CODE_PATH = "DAL.ChargeGroup.";

		/// <summary>
		/// Last parameter array built by Insert, Update or UpdateSortIndex, shared by calls on the
		/// same instance.
		/// </summary>
		private SqlParameter[] parms = null;
		
		#region  Add And Update And Delete Method

		//所在表名前缀
		private static string Tb_Prefix = DBConfig.Tb_Prefix;

		/// <summary>
		/// The trailing SELECT SCOPE_IDENTITY() makes this a two-statement batch whose scalar
		/// result is the RID generated in this scope.
		/// </summary>
		private string SQL_INSERT = "INSERT INTO " + Tb_Prefix +
			"Charge_Group_Master(Group_Name,Input_Code,Costs,Create_Date,Operator_Code,Operator_Name,Remark,Sort_Index,Status,Shop_Code)" +
			"VALUES(@Group_Name,@Input_Code,@Costs,@Create_Date,@Operator_Code,@Operator_Name,@Remark,@Sort_Index,@Status,@Shop_Code);SELECT SCOPE_IDENTITY() AS ID";

		private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Charge_Group_Master WHERE RID=@RID";

		private string SQL_UPDATE = "UPDATE " + Tb_Prefix +
			"Charge_Group_Master SET Group_Name=@Group_Name,Input_Code=@Input_Code,Costs=@Costs,Create_Date=@Create_Date," +
			"Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Remark=@Remark,Sort_Index=@Sort_Index,Status=@Status," +
			"Shop_Code=@Shop_Code WHERE RID=@RID";

		private string SQL_UPDATE_SORTINDEX = "Update " + Tb_Prefix + "Charge_Group_Master SET Sort_Index=@Sort_Index WHERE RID=@RID";

		private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Charge_Group_Master WHERE RID=@RID";

		private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Charge_Group_Master WHERE RID=@RID";

		/// <summary>
		/// Group names are matched per shop: the same Group_Name under a different Shop_Code does
		/// not count as existing.
		/// </summary>
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Charge_Group_Master WHERE Group_Name=@Group_Name AND Shop_Code=@Shop_Code";

		private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Charge_Group_Master";

		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Charge_Group_Master";

		#endregion

		#region  Pageing And Method
		/// <summary>
		/// Same prefixed paging procedure name that ChargeGift uses.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";
		#endregion

		#region  Add_Update_Method
		/// <summary>
		///  增加一条数据
		/// </summary>	
		/// <param name="trans">事务</param>			
		/// <param name="keyID">返回自动编号</param>
		public bool Insert(ChargeGroupInfo entity, SqlTransaction trans, out int keyID)
		{
			// keyID starts at 0 and keeps that value when no identity comes back.
			keyID = 0;
			try
			{
				this.parms = this.GetParameters(entity);
				object insertedID = SQLHelper.ExecuteScalar(trans, System.Data.CommandType.Text, this.SQL_INSERT, this.parms);
				// SCOPE_IDENTITY yields a numeric rather than an int value, so it is converted
				// instead of cast. Example: a scalar of 42 gives keyID 42, while a null scalar
				// leaves keyID 0 and the method still returns true.
				if (insertedID != null && Convert.ToInt32(insertedID) > 0)
				{
					keyID = int.Parse(insertedID.ToString());
				}
				return true;
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.Insert(...):" + err.Message);
			}
		}

		/// <summary>
		/// 删除一条数据
		/// </summary>
		/// <param name="rID">自动编号</param>
		/// <param name="trans">事务</param>
		public bool Delete(int rID, SqlTransaction trans)
		{
			try
			{
				SqlParameter[] myParms = this.GetKeyParameter(rID);
				// Runs on the caller's transaction and returns false when no row has that RID; the
				// caller decides whether to commit.
				int myReturn = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, SQL_DELETE, myParms);
				return (myReturn > 0);
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.Delete(...):" + err.Message);
			}
		}

		/// <summary>
		/// 更新一条数据
		/// </summary>
		public bool Update(ChargeGroupInfo entity, SqlTransaction trans)
		{
			try
			{
				// Every column, Create_Date included, is rewritten from the entity, so the entity
				// must carry the stored values of fields meant to stay unchanged; entity.RID picks
				// the row.
				this.parms = this.GetParameters(entity);
				int rowsAffected = SQLHelper.ExecuteNonQuery(trans, System.Data.CommandType.Text, SQL_UPDATE, this.parms);
				return (rowsAffected > 0);
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.Update(...):" + err.Message);
			}
		}

		/// <summary>
		/// 更新Sort_Index
		/// </summary>
		public bool UpdateSortIndex(int RID, int sortIndex)
		{
			try
			{
				// Only Sort_Index changes. This runs on its own connection outside any transaction
				// and replaces the parms field.
				parms = new SqlParameter[] { SQLHelper.MakeInParam("@Sort_Index", SqlDbType.Int, sortIndex), SQLHelper.MakeInParam("@RID", SqlDbType.Int, RID) };
				int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_UPDATE_SORTINDEX, this.parms);
				return (rowsAffected > 0);
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.UpdateSortIndex(...):" + err.Message);
			}
		}

		#endregion

		#region  Getting And Exists_Method
		/// <summary>
		/// 判断一条数据是否已经存在:缴费分组主数据
		/// </summary>
		public bool ExistsByID(int rID)
		{
			bool myReturn = false;
			try
			{
				SqlParameter[] myParms = this.GetKeyParameter(rID);
				// The using block disposes the reader even if Read throws; a single row is enough
				// to return true.
				using (SqlDataReader myReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, this.SQL_EXISTS_BY_ID, myParms))
				{
					if (myReader.Read())
					{
						myReturn = true;
					}
				}
				return myReturn;
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.ExistsByID(...):" + err.Message);
			}
		}

		public bool ExistsByName(string groupName, string shopCode)
		{
			bool myReturn = false;
			try
			{
				SqlParameter[] myParms = new SqlParameter[] { SQLHelper.MakeInParam("@Group_Name", SqlDbType.VarChar, groupName), SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, shopCode) };
				using (SqlDataReader myReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, this.SQL_EXISTS_BY_NAME, myParms))
				{
					if (myReader.Read())
					{
						myReturn = true;
					}
				}
				return myReturn;
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.ExistsByName(...):" + err.Message);
			}
		}

		/// <summary>
		/// 获取ChargeGroup的实体:缴费分组主数据
		/// </summary>
		public ChargeGroupInfo GetEntity(int rID)
		{
			// Returned as constructed when no row matches, so a missing RID yields a default
			// ChargeGroupInfo rather than null.
			ChargeGroupInfo entity = new ChargeGroupInfo();
			try
			{
				SqlParameter[] myParms = this.GetKeyParameter(rID);
				using (SqlDataReader myReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_GETENTITY, myParms))
				{
					if (myReader.Read())
					{
						entity.RID = Convert.ToInt32(myReader["RID"]);
						entity.Group_Name = myReader["Group_Name"].ToString();
						entity.Input_Code = myReader["Input_Code"].ToString();
						// Convert.ToDecimal, ToDateTime and ToInt32 throw on a database NULL,
						// which lands in the catch; string columns become empty on NULL.
						entity.Costs = Convert.ToDecimal(myReader["Costs"]);
						entity.Create_Date = Convert.ToDateTime(myReader["Create_Date"]);
						entity.Operator_Code = myReader["Operator_Code"].ToString();
						entity.Operator_Name = myReader["Operator_Name"].ToString();
						entity.Remark = myReader["Remark"].ToString();
						entity.Sort_Index = Convert.ToInt32(myReader["Sort_Index"]);
						entity.Status = myReader["Status"].ToString();
						entity.Shop_Code = myReader["Shop_Code"].ToString();
					}
				}
				return entity;
			}
			catch (Exception err)
			{

				throw new Exception(CODE_PATH + "ChargeGroup.GetEntity(...):" + err.Message);
			}
		}

		/// <summary>
		/// 获取ChargeGroup的数据集合:缴费分组主数据
		/// </summary>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// Null becomes empty, and the trimmed upper-case copy is tested, so a leading WHERE or
			// AND in any case or after spaces is refused. These throws happen outside the try and
			// carry no method prefix.
			sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpper.StartsWith("AND"))
			{
				throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			string mySql = SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// Example: 'Status=1' gives SELECT * FROM the prefixed table WHERE 1=1 AND
				// Status=1, with orderBy appended after ORDER BY. No parameters are bound, so the
				// text carries every value.
				mySql += " WHERE 1=1 AND " + sqlFilter;
			}
			if (!string.IsNullOrEmpty(orderBy))
			{
				mySql += " ORDER BY " + orderBy;
			}
			try
			{
				DataSet myDS = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, System.Data.CommandType.Text, mySql);
				return myDS.Tables[0];
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.GetDataList(...):" + err.Message);
			}
		}
		#endregion

		#region  Pageing And Method
		
		/// <summary>
		/// 获取ChargeGroup的数据集合:缴费分组主数据
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if (sqlFilterUpper.StartsWith("AND"))
			{
				throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			// This local parms array hides the instance field, so paging leaves the field
			// untouched; its six values map by position onto the procedure parameters below.
			object[] parms = new object[6]{
				Tb_Prefix+"Charge_Group_Master",//表名
				sqlFilter,//查询条件
				"RID",//主键
				orderBy,//排序字符串(必须含有ORDER BY)
				currPage,//当前页码
				pageSize//页尺寸
			};
			try
			{
				SqlParameter[] myParms = new SqlParameter[6]{
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,parms[0]),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,parms[1]),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,parms[2]),
					SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,parms[3]),
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,parms[4]),
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,parms[5])
				};
				// Uses the inherited ConnectionString, not the DBConfig.ConnectionString of the
				// unpaged overload.
				DataSet myDS = SQLHelper.ExecuteDataset(this.ConnectionString, System.Data.CommandType.StoredProcedure, PRO_GETLIST, myParms);
				return myDS.Tables[0];
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.GetDataList(...):" + err.Message);
			}
		}

		/// <summary>
		/// 获取ChargeGroup的数据集合的行数:缴费分组主数据
		/// </summary>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				sqlFilter = (sqlFilter == null ? String.Empty : sqlFilter);
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
				// These checks are inside the try, so a rejected filter is rethrown with the
				// GetDataListCnt prefix.
				if (sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if (sqlFilterUpper.StartsWith("AND"))
				{
					throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}
				if (!string.IsNullOrEmpty(sqlFilter))
				{
					// Example: 'Status=1' yields SELECT COUNT(*) FROM the prefixed table WHERE
					// Status=1; an empty filter counts all rows.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string mySql = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) comes back as an int, which matches the unboxing cast.
				return (int)SQLHelper.ExecuteScalar(this.ConnectionString, System.Data.CommandType.Text, mySql);
			}
			catch (Exception err)
			{
				throw new Exception(CODE_PATH + "ChargeGroup.GetDataListCnt(...):" + err.Message);
			}
		}
		#endregion

		#region  Private Method

		/// <summary>
		/// 组织ChargeGroup的参数信息
		/// </summary>
		private SqlParameter[] GetParameters(ChargeGroupInfo entity)
		{
			// Values are gathered in column order first, and the indexes in the parameter array
			// below must stay aligned with this order when a field is added.
			object[] parms = new object[11]{
				entity.RID,//缴费分组编号:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Group_Name,//缴费分组名称:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Input_Code,//输入码:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Costs,//费用:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Create_Date,//录入时间:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Operator_Code,//操作人代号:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Operator_Name,//操作人名称:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Remark,//备注:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Sort_Index,//排序:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Status,//状态:Mapping_ChargeGroup,表ChargeGroup的映射
				entity.Shop_Code//店铺编号:Mapping_ChargeGroup,表ChargeGroup的映射
			};
			// @RID is ignored by the insert batch and is used by the update's WHERE clause.
			SqlParameter[] myParms = new SqlParameter[11]{
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,parms[0]),
				SQLHelper.MakeInParam("@Group_Name",SqlDbType.VarChar,parms[1]),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,parms[2]),
				SQLHelper.MakeInParam("@Costs",SqlDbType.Decimal,parms[3]),
				SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,parms[4]),
				SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,parms[5]),
				SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,parms[6]),
				SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,parms[7]),
				SQLHelper.MakeInParam("@Sort_Index",SqlDbType.Int,parms[8]),
				SQLHelper.MakeInParam("@Status",SqlDbType.VarChar,parms[9]),
				SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,parms[10])
			};
			return myParms;
		}

		/// <summary>
		/// 获取ChargeGroup的主键参数信息
		/// </summary>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// Single @RID parameter for Delete, ExistsByID and GetEntity.
			SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)};
			return parms;
		}

		#endregion
	}
}
