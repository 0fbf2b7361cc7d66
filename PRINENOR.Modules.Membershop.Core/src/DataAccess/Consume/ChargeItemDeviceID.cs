/*
 * Reads and writes rows of the prefixed Charge_Items_DeviceIDs table, each pairing an ItemID with
 * a DeviceID under an RID key. Insert runs on a caller's SqlTransaction, while Delete, Update,
 * ExistsByID and GetEntity open their own connection through DBConfig.ConnectionString. Entity
 * values reach SQL through GetParameters or GetKeyParameter. They come back through FillEntity for
 * a data reader, or through ConvertDataRowToEntity for a DataTable row. The list and count methods
 * share one filter rule: the caller passes a bare condition and the method adds the WHERE itself,
 * so a filter starting with WHERE or AND is rejected before any query runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Utils;
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
	/// <summary>
	/// 收费项目设备ID数据库操作
	/// </summary>
	public class ChargeItemDeviceID : DAOBase
    {
        /// <summary>
        /// Prefixed to every wrapped exception message so the failing method shows in the text,
        /// e.g. "DAL.ChargeItemDeviceID.Insert(...):" followed by the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.ChargeItemDeviceID.";
		/// <summary>
		/// Static readonly, so it is read once when the type is initialised; every statement string
		/// below is built from it, and a later change to DBConfig.Tb_Prefix is not seen by this
		/// class.
		/// </summary>
		private readonly static string  Tb_Prefix = DBConfig.Tb_Prefix;
		//  数据SQL语句
		private string  SQL_INSERT   = @"INSERT INTO " + Tb_Prefix + @"Charge_Items_DeviceIDs(ItemID,DeviceID)VALUES(@ItemID,@DeviceID)";
		private string	SQL_DELETE	= @"DELETE FROM " + Tb_Prefix + @"Charge_Items_DeviceIDs WHERE RID=@RID";
		private string	SQL_UPDATE	= @"UPDATE " + Tb_Prefix + @"Charge_Items_DeviceIDs SET ItemID=@ItemID,DeviceID=@DeviceID WHERE RID=@RID";
		private string	SQL_GETENTITY 	= @"SELECT * FROM " + Tb_Prefix + @"Charge_Items_DeviceIDs WHERE RID=@RID";
		private string	SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Charge_Items_DeviceIDs WHERE RID=@RID";
		private string	SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Charge_Items_DeviceIDs WHERE ";
		private string	SQL_GETLIST  = @"SELECT * FROM " + Tb_Prefix + @"Charge_Items_DeviceIDs";
		private string	SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM " + Tb_Prefix + @"Charge_Items_DeviceIDs";
		/// <summary>
		/// The {0} placeholder is filled by string.Format in GetTopXDataList, e.g. topNum 5 gives
		/// SELECT TOP 5 *.
		/// </summary>
		private string	SQL_GET_TOPX_LIST = @"SELECT TOP {0} * FROM " + Tb_Prefix + @"Charge_Items_DeviceIDs";
		/// <summary>
		/// Stored procedure called by the paged GetDataList with the table name, filter, key field,
		/// order, page index and page size.
		/// </summary>
		private string	PRO_GETLIST  = Tb_Prefix + @"Pager201301";
		
		//  SqlParameters
		private SqlParameter[] parms;

		/// <summary>
		/// ChargeItemDeviceID构造函数
		/// </summary>
		public ChargeItemDeviceID()
		{

		}

		/// <summary>
		/// 添加数据
		/// </summary>
		/// <param name="entity">ChargeItemDeviceIDInfo实体对象</param>
		/// <returns>操作是否成功</returns>
		public bool Insert( ChargeItemDeviceIDInfo entity ,SqlTransaction trans)
		{
			try
			{
				parms = GetParameters(entity);
				// Runs on the transaction's connection, so the new row is committed or rolled back
				// together with the caller's other work.
				int cnt = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
			
				// True when at least one row was affected; a database error surfaces as the
				// wrapped exception below rather than as false.
				return cnt > 0 ? true : false;
			}
			catch (Exception ex)
			{
				// Only the inner message survives in the new exception text, after CODE_PATH and
				// the method name.
				throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 删除数据
		/// </summary>
		/// <param name="rID">主键 自动增长</param>
		/// <returns>操作是否成功</returns>
		public bool Delete( int rID)
		{
			try
			{
				SqlParameter[] myParms = GetKeyParameter( rID);

				int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, myParms);
				
				// No matching RID gives a count of 0 and therefore false, not an exception.
				return cnt > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 更新数据
		/// </summary>
		/// <param name="entity">ChargeItemDeviceIDInfo实体对象</param>
		/// <returns>操作是否成功</returns>
		public bool Update(ChargeItemDeviceIDInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// The row is matched on entity.RID, so the entity must carry the key of an
				// existing row; otherwise nothing changes and false is returned.
				int cnt = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString,CommandType.Text, SQL_UPDATE, parms);
			
				return cnt > 0 ? true : false;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 是否已存在该记录
		/// </summary>
		/// <returns>bool</returns>
		public bool ExistsByID(int rID)
		{
			bool result = false;
			try
			{
				SqlParameter[] myParms = GetKeyParameter(rID);

				SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString,CommandType.Text,SQL_EXISTS_BY_ID, myParms);
				// Any returned row means the key exists; its columns are never read.
				if(dr.Read())
				{
					result = true;
				}
				dr.Close();

				return result;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获得ChargeItemDeviceIDInfo实体对象
		/// </summary>
		/// <param name="rID">主键 自动增长</param>
		/// <returns>ChargeItemDeviceIDInfo实体对象</returns>
		public ChargeItemDeviceIDInfo GetEntity( int rID)
		{
			// Created before the query, so when no row matches, the caller gets this entity with
			// its initial values rather than null.
			ChargeItemDeviceIDInfo entity = new ChargeItemDeviceIDInfo() ;
			try
			{
				SqlParameter[] myParms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, myParms);
				if (dr.Read())
				{
					FillEntity(entity, dr);
				}
				dr.Close();

				return entity;
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetEntity(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Unlike ConvertDataRowToEntity, there is no DBNull check here, so RID and ItemID must be
		/// non-null for Convert.ToInt32 to succeed.
		/// </summary>
		private void FillEntity(ChargeItemDeviceIDInfo entity, SqlDataReader dr)
		{
			entity.RID=Convert.ToInt32(dr["RID"]);
entity.ItemID=Convert.ToInt32(dr["ItemID"]);
entity.DeviceID=dr["DeviceID"].ToString();

				
		}

		/// <summary>
		/// 获得数据列表
		/// </summary>
		/// <param name="sqlFilter">sqlFilter</param>
		/// <param name="orderBy">orderBy</param>
		/// <returns>DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter becomes empty so the prefix checks can run; they compare an
			// upper-cased, trimmed copy, so " where x" and "And x" are rejected too.
			sqlFilter  = (sqlFilter == null ? string.Empty : sqlFilter);
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if(sqlFilterUpper.StartsWith("WHERE"))
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			if(sqlFilterUpper.StartsWith("AND"))
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			
			string cmdText = SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				// The 1=1 lets the caller's condition follow AND directly; e.g. filter "ItemID=3"
				// with orderBy "RID DESC" gives SELECT * FROM <prefix>Charge_Items_DeviceIDs WHERE
				// 1=1 AND ItemID=3 ORDER BY RID DESC.
				cmdText += " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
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
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 分页获得数据列表
		/// </summary>
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter,  string orderBy)
		{
			sqlFilter  = (sqlFilter == null ? string.Empty : sqlFilter);
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if(sqlFilterUpper.StartsWith("WHERE"))
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			if(sqlFilterUpper.StartsWith("AND"))
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			
			// Filter and order text reach the stored procedure as parameter values; how PageIndex
			// and PageSize select the rows is decided inside the procedure.
			SqlParameter[] prams = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Charge_Items_DeviceIDs"),
				SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),//起始记录数
				SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)//查询结果集数
			};
			try
			{
				// Uses the ConnectionString member of DAOBase, not DBConfig.ConnectionString as
				// the other queries do.
				DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, prams);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获得查询结果数
		/// </summary>
		/// <param name="sqlFilter">sqlFilter</param>
		/// <returns>int</returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
            {
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // The count query gets a plain WHERE without 1=1, e.g. "ItemID=3" becomes
                    // SELECT COUNT(*) FROM ... WHERE ItemID=3; an empty filter leaves only a
                    // trailing space and every row is counted.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an SQL int, which the cast unboxes straight to int.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdText);
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获得前几条记录
		/// </summary>
		/// <param name="topNum">前几条</param>
		/// <param name="sqlFilter">sqlFilter</param>
		/// <param name="orderBy">orderBy</param>
		/// <returns>DataTable</returns>
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if(sqlFilterUpper.StartsWith("WHERE"))
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			if(sqlFilterUpper.StartsWith("AND"))
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			
			// topNum is written into the statement as text, e.g. 10 gives TOP 10; the same WHERE
			// 1=1 AND and ORDER BY rules as GetDataList then apply.
			string cmdText = string.Format(SQL_GET_TOPX_LIST,topNum.ToString());
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				cmdText += " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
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
				throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
			}
		}

		private SqlParameter[] GetParameters(ChargeItemDeviceIDInfo entity)
		{ 
			// Shared by Insert and Update; of the statements that use it, only the UPDATE
			// statement refers to @RID, in its WHERE clause.
			return new SqlParameter[] {
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
					SQLHelper.MakeInParam("@ItemID",SqlDbType.Int,entity.ItemID),
					SQLHelper.MakeInParam("@DeviceID",SqlDbType.VarChar,entity.DeviceID)
					};
		}

		/// <summary>
		/// 获得带参数的主键
		/// </summary>
		/// <returns>SqlParameter[]</returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{ 
			// Builds the single @RID parameter used by Delete, ExistsByID and GetEntity.
			return new SqlParameter[] { 
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
					};
		}

		/// <summary>
		/// ConvertDataRowToEntity
		/// </summary>
		public ChargeItemDeviceIDInfo ConvertDataRowToEntity(DataRow row)
		{
			// Each column is copied only when it is not DBNull, so a null column leaves that
			// property as the new entity already holds it.
			ChargeItemDeviceIDInfo entity = new ChargeItemDeviceIDInfo();
			
			if(row["RID"] != DBNull.Value)
			{
				entity.RID=Convert.ToInt32(row["RID"]);
			}
			if(row["ItemID"] != DBNull.Value)
			{
				entity.ItemID=Convert.ToInt32(row["ItemID"]);
			}
			if(row["DeviceID"] != DBNull.Value)
			{
				entity.DeviceID=row["DeviceID"].ToString();
			}
			
			return entity;
		}
	}
}
