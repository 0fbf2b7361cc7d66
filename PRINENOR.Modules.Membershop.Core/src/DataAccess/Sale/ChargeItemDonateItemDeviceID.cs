/*
 * Reads and writes rows of the prefixed ChargeItem_Donate_Items_DeviceIDs table, each pairing an
 * ItemID with a DeviceID and keyed by RID. Insert runs on a transaction the caller owns, while
 * Delete, Update and the queries each open their own connection. The list and count queries take a
 * caller-written filter fragment that must not start with WHERE or AND, and add it to fixed SQL
 * text. Paging goes through a stored procedure instead. ConvertDataRowToEntity turns a returned
 * row back into a BillItemDeviceIDInfo, and every failure is rethrown with CODE_PATH and the
 * method name in front of the message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{
	/// <summary>
	/// 推荐赠送项目表管理
	/// </summary>
	public class ChargeItemDonateItemDeviceID : DAOBase
	{
		/// <summary>
		/// 推荐赠送发设备ID表管理--代码模板路径
		/// </summary>
		private const string CODE_PATH = "DAL.DonateItemDeviceID.";
		
		private string SQL_INSERT = "INSERT INTO "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs(ItemID,DeviceID)VALUES(@ItemID,@DeviceID)";
		private string SQL_DELETE = "DELETE FROM "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs WHERE RID=@RID";
		private string SQL_UPDATE = "UPDATE "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs SET RID=@RID,ItemID=@ItemID,DeviceID=@DeviceID WHERE RID=@RID";
		private string SQL_GETENTITY = "SELECT * FROM "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs WHERE RID=@RID";
		private string SQL_EXISTS_BY_ID = "SELECT * FROM "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs WHERE RID=@RID";
		private string SQL_EXISTS_BY_NAME = "SELECT * FROM "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs WHERE ";
		private string SQL_GETLIST = "SELECT * FROM "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs";
		private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs";
		private string SQL_GET_TOPX_LIST = "SELECT TOP {0} * FROM "+Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs";
		/// <summary>
		/// A static initializer runs before any instance field initializer, so the instance SQL
		/// strings above already see the prefix from DBConfig.
		/// </summary>
		static string Tb_Prefix=DBConfig.Tb_Prefix;//表名前缀
		/// <summary>
		/// Name of the paging stored procedure, which carries the same table prefix.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix+"Pager201301";
		
		/// <summary>
		/// Insert and Update store their parameter array in this field, while the other methods
		/// declare a local array of the same name.
		/// </summary>
		private SqlParameter[] parms;

        #region 增、删、改操作
        /// <summary>
        /// Runs on the caller's transaction, so commit and rollback stay with the caller. Returns
        /// true when at least one row was written.
        /// </summary>
        public bool Insert(BillItemDeviceIDInfo entity, SqlTransaction trans)
		{
			try
			{
				parms = this.GetParameters(entity);
				int rowcount = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
				return rowcount > 0;
			}
			catch(Exception ex)
			{
				// Only the message of the caught exception is carried into the new one, not the
				// original exception object.
				throw new Exception(CODE_PATH + "Insert(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// Returns false when no row has this RID, because the affected row count is then 0.
		/// </summary>
		public bool Delete(int rID)
		{
			try
			{
                SqlParameter[] parms = this.GetKeyParameter(rID);
				int rowcount = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
				return rowcount > 0;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Delete(...):" + ex.Message);
			}
		}

        /// <summary>
        /// Matches on entity.RID and rewrites all three columns, with RID set to the value it
        /// already has.
        /// </summary>
        public bool Update(BillItemDeviceIDInfo entity)
		{
			try
			{
                parms = this.GetParameters(entity);
				int rowcount = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return rowcount > 0;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
			}
		}

        #endregion

        #region 查询相关---------------------------------------------------------------------------

        /// <summary>
        /// The RID counts as present as soon as the reader returns a first row.
        /// </summary>
        public bool ExistsByID(int rID)
		{
			bool result = false;
			
			try
			{
                SqlParameter[] parms = this.GetKeyParameter(rID);

                using (SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, System.Data.CommandType.Text, SQL_EXISTS_BY_ID, parms))
				{
					if(dr.Read())
					{
						result = true;
					}
					dr.Close();
				}
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
			}
			
			return result;
		}
		
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{
			// A null filter becomes empty, so the checks below and the IsNullOrEmpty test see a
			// string.
			sqlFilter=(sqlFilter==null)? string.Empty:sqlFilter;
			// Case and surrounding spaces are ignored, so " where ItemID=3" is rejected just like
			// "WHERE ItemID=3".
			string tempFilter=sqlFilter.ToUpper().Trim();
			if(tempFilter.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(tempFilter.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			
			string strSql = SQL_GETLIST;
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				// With filter "ItemID=3" and orderBy "RID DESC", the text becomes "SELECT * FROM
				// <prefix>ChargeItem_Donate_Items_DeviceIDs WHERE 1=1 AND ItemID=3 ORDER BY RID
				// DESC".
				strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				strSql = strSql + " ORDER BY " + orderBy;
			}
			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}
		
		public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			sqlFilter=(sqlFilter==null)? string.Empty:sqlFilter;
			string tempFilter=sqlFilter.ToUpper().Trim();
			if(tempFilter.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(tempFilter.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			
			// The procedure gets the table name, the filter, RID as the key column, the sort order
			// and the page index and size. A null orderBy is passed as it is.
			SqlParameter[] parms=
				{       
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"ChargeItem_Donate_Items_DeviceIDs"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
		  			SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
					SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
		  			SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
		  			SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
				};
			
			try
			{
				// This call uses the inherited ConnectionString, not DBConfig.ConnectionString.
				DataSet ds=SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
			}
		}

		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				sqlFilter=(sqlFilter==null)? string.Empty:sqlFilter;
				string tempFilter=sqlFilter.ToUpper().Trim();
				// These checks are inside the try, so a rejected filter is also rethrown with the
				// CODE_PATH prefix.
				if(tempFilter.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				if(tempFilter.StartsWith("AND"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}
				
				if(!string.IsNullOrEmpty(sqlFilter))
				{
					// Here the filter gets a plain "WHERE " prefix, so "ItemID=3" gives "SELECT
					// COUNT(*) FROM <prefix>ChargeItem_Donate_Items_DeviceIDs WHERE ItemID=3". An
					// empty filter counts every row.
					sqlFilter = "WHERE " + sqlFilter;
				}
				string strSql = SQL_GETLIST_CNT + " " + sqlFilter;
				
				// COUNT(*) returns an int, which is why the direct cast of the scalar result
				// works.
				return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, strSql);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
			}
		}
		
		public DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
		{
			sqlFilter=(sqlFilter==null)? string.Empty:sqlFilter;
			string tempFilter=sqlFilter.ToUpper().Trim();
			if(tempFilter.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			if(tempFilter.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}
			
			// The row limit is placed into the TOP clause, so a topNum of 5 gives "SELECT TOP 5 *
			// FROM ...". The filter and order are added after it, as in GetDataList.
			string strSql = string.Format(SQL_GET_TOPX_LIST, topNum.ToString());
			if(!string.IsNullOrEmpty(sqlFilter))
			{
				strSql = strSql + " WHERE 1=1 AND " + sqlFilter;
			}
			if(!string.IsNullOrEmpty(orderBy))
			{
				strSql = strSql + " ORDER BY " + orderBy;
			}
			try
			{
				DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, strSql);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
			}
		}
					
		#endregion
		
		#region 辅助方法-----------------------------------------------------------------------------
		
		private SqlParameter[] GetParameters(BillItemDeviceIDInfo entity)
		{
			SqlParameter[] parms=
				{       
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
		  			SQLHelper.MakeInParam("@ItemID",SqlDbType.Int,entity.ItemID),
		  			SQLHelper.MakeInParam("@DeviceID",SqlDbType.VarChar,entity.DeviceID)
			};
			
			return parms;
		}		
		
		private SqlParameter[] GetKeyParameter(int rID)
		{
			SqlParameter[] parms=
				{       
		  			SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)				
				};
			
			return parms;	
		}
		
        /// <summary>
        /// The row must have RID, ItemID and DeviceID columns. A column that holds DBNull keeps the
        /// default value of a new BillItemDeviceIDInfo.
        /// </summary>
        public BillItemDeviceIDInfo ConvertDataRowToEntity(DataRow row)
        {
            BillItemDeviceIDInfo entity = new BillItemDeviceIDInfo();

			
			if(row["RID"]!=System.DBNull.Value)
			{
                entity.RID = Convert.ToInt32(row["RID"]);
			}
			if(row["ItemID"]!=System.DBNull.Value)
			{
                entity.ItemID = Convert.ToInt32(row["ItemID"]);
			}
			if(row["DeviceID"]!=System.DBNull.Value)
			{
                entity.DeviceID = row["DeviceID"].ToString();
			}

            return entity;
        }

        #endregion
    }
}
