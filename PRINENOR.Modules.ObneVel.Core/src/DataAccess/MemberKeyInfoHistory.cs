/*
 * Stores and reads audit rows in Member_KeyInfo_Histories. Each row records a member's old and new
 * value for one Info_Type, with the operator, shop, date and a remark. Insert runs in the caller's
 * SqlTransaction and returns the new identity through its out parameter. Update, delete, the
 * existence checks, single-row reads and the list queries each run on their own against a
 * connection string. GetParameters turns one entity into the full parameter set shared by Insert
 * and Update, and GetKeyParameter supplies @RID for the key-based calls.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Config;
using System.Data;
using System.Data.SqlClient;
namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
		/// <summary>
		/// MemberKeyInfoHistory数据访问类
		/// </summary>
		public class MemberKeyInfoHistory:DAOBase
		{
				private const string CODE_PATH="DAL.MemberKeyInfoHistory.";
				#region 变量区
				/// <summary>
				/// The trailing SELECT SCOPE_IDENTITY() makes the batch return the RID generated by
				/// this insert, which Insert reads through ExecuteScalar.
				/// </summary>
				string SQL_INSERT = "INSERT INTO "+Tb_Prefix+"Member_KeyInfo_Histories(MemberID,Old_Value,New_Value,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Info_Type,Remark)VALUES(@MemberID,@Old_Value,@New_Value,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Info_Type,@Remark);SELECT SCOPE_IDENTITY() AS ID";
				string SQL_DELETE = "DELETE FROM "+Tb_Prefix+"Member_KeyInfo_Histories WHERE RID=@RID";
				string SQL_UPDATE = "UPDATE "+Tb_Prefix+"Member_KeyInfo_Histories SET MemberID=@MemberID,Old_Value=@Old_Value,New_Value=@New_Value,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Info_Type=@Info_Type,Remark=@Remark WHERE RID=@RID";
				string SQL_GETENTITY = "SELECT * FROM "+Tb_Prefix+"Member_KeyInfo_Histories WHERE RID=@RID";
				string SQL_EXISTS_BY_ID = "SELECT * FROM "+Tb_Prefix+"Member_KeyInfo_Histories WHERE RID=@RID";
				/// <summary>
				/// Looks rows up by Operator_Name, so ExistsByName only tells whether that operator
				/// has any history row at all.
				/// </summary>
				string SQL_EXISTS_BY_NAME = "SELECT * FROM "+Tb_Prefix+"Member_KeyInfo_Histories WHERE Operator_Name=@Operator_Name";
				string SQL_GETLIST = "SELECT * FROM "+Tb_Prefix+"Member_KeyInfo_Histories";
				string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+Tb_Prefix+"Member_KeyInfo_Histories";
				string PRO_GETLIST = Tb_Prefix+"Pager201301";
				/// <summary>
				/// Declared after the SQL strings that use it, but static fields are initialised
				/// before any instance initialiser, so those strings still get the configured
				/// prefix.
				/// </summary>
				private static string Tb_Prefix = DBConfig.Tb_Prefix;
				private SqlParameter[] parms;
				#endregion
	
				#region 方法区
				/// <summary>
				/// 插入数据
				/// </summary>
				/// <param name="entity">实体对象</param>
				public bool Insert(MemberKeyInfoHistoryInfo entity, SqlTransaction trans, out int RID)
				{
						// Set first so the out parameter always has a value; it stays 0 when no
						// identity comes back.
						RID = 0;
						try
						{
								parms = GetParameters(entity);
								object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, this.SQL_INSERT, parms);
								// SCOPE_IDENTITY yields a numeric value; going through ToString
								// and int.Parse turns, for example, 42 into RID 42.
								if (insertedID != null && Convert.ToInt32(insertedID) > 0)
								{
										RID = int.Parse(insertedID.ToString());
								}
								// Returns true whenever no exception occurs; RID, not the return
								// value, shows whether an id was obtained.
								return true;
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.Insert(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 删除数据
				/// </summary>
				/// <param name="rID">RID</param>
				public bool Delete(int rID)
				{
						try
						{
								SqlParameter[] parms = GetKeyParameter(rID);
								int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
								return (rowsAffected > 0 ? true : false);
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.Delete(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 修改数据
				/// </summary>
				/// <param name="entity">实体对象</param>
				public bool Update(MemberKeyInfoHistoryInfo entity)
				{
						try
						{
								// Writes every column of the row whose RID matches entity.RID, so
								// any entity field left at its default replaces the stored value.
								// Returns false when no row has that RID.
								parms = GetParameters(entity);
								int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, this.SQL_UPDATE, parms);
								return (rowsAffected > 0 ? true : false);
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.Update(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 判断是否存在
				/// </summary>
				/// <param name="rID">主键RID</param>
				public bool ExistsByID(int rID)
				{
						bool exists = false;
						try
						{
								SqlParameter[] parms = GetKeyParameter(rID);
								SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_ID, parms);
								if (dr.Read())
								{
										exists = true;
								}
								dr.Close();
								return exists;
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.ExistsByID(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 判断是否存在
				/// </summary>
				/// <param name="operator_Name">操作人名称</param>
				public bool ExistsByName(string operator_Name)
				{
						bool exists = false;
						try
						{
								SqlParameter[] parms = new SqlParameter[]
                {
                    SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,operator_Name)
                };
								SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, this.SQL_EXISTS_BY_NAME, parms);
								if (dr.Read())
								{
										exists = true;
								}
								dr.Close();
								return exists;
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.ExistsByName(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 读取单行数据
				/// </summary>
				/// <param name="rID">RID</param>
				public MemberKeyInfoHistoryInfo GetEntity(int rID)
				{
						// Returned unfilled, not null, when no row matches. Operate_Date goes
						// through Convert.ToDateTime, so a NULL date throws and is rewrapped with
						// CODE_PATH.
						MemberKeyInfoHistoryInfo rlt = new MemberKeyInfoHistoryInfo();
						try
						{
								SqlParameter[] parms = GetKeyParameter(rID);
								SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
								if (dr.Read())
								{
										rlt.RID = Convert.ToInt32(dr["RID"]);
										rlt.MemberID = dr["MemberID"].ToString();
										rlt.Old_Value = dr["Old_Value"].ToString();
										rlt.New_Value = dr["New_Value"].ToString();
										rlt.Operate_Date = Convert.ToDateTime(dr["Operate_Date"]);
										rlt.Operator_Code = dr["Operator_Code"].ToString();
										rlt.Operator_Name = dr["Operator_Name"].ToString();
										rlt.Shop_Code = dr["Shop_Code"].ToString();
										rlt.Shop_Name = dr["Shop_Name"].ToString();
										rlt.Info_Type = dr["Info_Type"].ToString();
										rlt.Remark = dr["Remark"].ToString();
								}
								dr.Close();
								return rlt;
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetEntity(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 读取多行数据
				/// </summary>
				/// <param name="sqlFilter">SQL过滤条件，不能以"where"和"and"开头。</param>
				/// <param name="orderBy">排序字段，不能以"order by"开头</param>
				public DataTable GetDataList(string sqlFilter, string orderBy)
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
						// The filter is appended after WHERE 1=1 AND exactly as given, and orderBy
						// after ORDER BY, as in the other list queries.
						string cmdText = this.SQL_GETLIST;
						if (!String.IsNullOrEmpty(sqlFilter))
						{
								cmdText = cmdText + " WHERE 1=1 AND " + sqlFilter;
						}
						if (!String.IsNullOrEmpty(orderBy))
						{
								cmdText = cmdText + " ORDER BY " + orderBy;
						}
						try
						{
								DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
								return ds.Tables[0];
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataList(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 分页获取数据列表
				/// </summary>
				/// <param name="pageSize">每页的记录数</param>
				/// <param name="currPage">当前页，页索引从1开始</param>
				/// <param name="sqlFilter">SQL过滤条件（不能包括 where 或 and 开头）</param>
				/// <param name="orderBy">排序字段，不能以"order by"开头</param>
				public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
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
						// A paged read through the prefixed Pager201301 procedure, with RID as the
						// key field and the filter passed as a parameter value rather than joined
						// into SQL text here.
						SqlParameter[] parms = {
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"Member_KeyInfo_Histories"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
						SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
						try
						{
								// Uses DAOBase's ConnectionString, while the non-paged reads use
								// DBConfig.ConnectionString.
								DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);

								return ds.Tables[0];
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataList(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 根据SQL过滤条件获取记录的总数
				/// </summary>
				/// <param name="sqlFilter">SQL过滤条件</param>
				public int GetDataListCnt(string sqlFilter)
				{
						// The validation sits inside the try, so its exceptions reach callers
						// wrapped with CODE_PATH, unlike those of GetDataList.
						try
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
								if (!String.IsNullOrEmpty(sqlFilter))
								{
										// "Info_Type='Mobile'" produces SELECT COUNT(*) FROM
										// ...Member_KeyInfo_Histories WHERE Info_Type='Mobile'; an
										// empty filter counts every row.
										sqlFilter = "WHERE " + sqlFilter;
								}
								string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;
								return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdText);
						}
						catch (Exception ex)
						{
								throw new Exception(CODE_PATH + "MemberKeyInfoHistory.GetDataListCnt(...):" + ex.Message);
						}
				}

				/// <summary>
				/// 取得参数数组
				/// </summary>
				/// <param name="entity">实例对象</param>
				/// <returns>SqlParameter数组</returns>
				private SqlParameter[] GetParameters(MemberKeyInfoHistoryInfo entity)
				{

						// Includes @RID even though the INSERT text does not use it, so one array
						// serves both Insert and Update.
						SqlParameter[] parms = {
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                SQLHelper.MakeInParam("@Old_Value",SqlDbType.VarChar,entity.Old_Value),
                SQLHelper.MakeInParam("@New_Value",SqlDbType.VarChar,entity.New_Value),
                SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
								SQLHelper.MakeInParam("@Info_Type",SqlDbType.VarChar,entity.Info_Type),
                SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark)
			};
						return parms;
				}

				/// <summary>
				/// 取得主键参数数组
				/// </summary>
				/// <param name="rID">RID</param>
				/// <returns>SqlParameter数组</returns>
				private SqlParameter[] GetKeyParameter(int rID)
				{

						// The single @RID parameter used by Delete, ExistsByID and GetEntity.
						SqlParameter[] parms = { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };
						return parms;
				}
				#endregion
		}
}
