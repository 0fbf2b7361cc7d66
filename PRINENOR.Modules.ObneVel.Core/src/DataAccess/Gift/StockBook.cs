/*
 * Reads and writes single rows of the prefixed Gift_Stock_Book table and maps them to and from
 * StockBookInfo entities through SQLHelper. Row commands get their parameters from GetParameters
 * (every column) or GetKeyParameter (RID only). Insert runs inside the caller's SqlTransaction.
 * The other writes and all reads open their own connection from a connection string. Lists are
 * built in one of two ways: by appending the caller's filter and sort text to a plain SELECT, or
 * by handing that text to the paging stored procedure. GetDataListCnt counts the rows for the same
 * kind of filter, and failures inside each try block are rethrown as a new Exception whose message
 * starts with the method name.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Gift
{
	/// <summary>
	/// 库存流水(Gift_Stock_Book)
	/// </summary>
	public class StockBook:DAOBase
	{
		private const string CODE_PATH = "DAL.StockBook.";
		/// <summary>
		/// Static, so it is read from DBConfig.Tb_Prefix once, when the type is initialized; every
		/// SQL text and the procedure name below are built from this value, and a later change to
		/// DBConfig.Tb_Prefix is not seen by them.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;

		/// <summary>
		/// The column list and the VALUES list must stay in the same order and use the parameter
		/// names made in GetParameters. RID is not written here, so the insert never sets the row
		/// key.
		/// </summary>
		private string SQL_INSERT = 
			"INSERT INTO " + Tb_Prefix + "Gift_Stock_Book(" +
			"Stock_ID,Storage_Code,Storage_Name,Item_Code,Item_Name,Unit,Price,This_Quantity,Pre_Quantity,After_Quantity,Amount,Direction,Class_Code,Class_Name,Biz_No,Operate_Date,Operator_Code,Operator_Name,Shop_Code,Shop_Name,Remark)" +
			"VALUES(" +
			"@Stock_ID,@Storage_Code,@Storage_Name,@Item_Code,@Item_Name,@Unit,@Price,@This_Quantity,@Pre_Quantity,@After_Quantity,@Amount,@Direction,@Class_Code,@Class_Name,@Biz_No,@Operate_Date,@Operator_Code,@Operator_Name,@Shop_Code,@Shop_Name,@Remark)";

		private string SQL_DELETE = 
			"DELETE FROM " + Tb_Prefix + "Gift_Stock_Book " +
			"WHERE RID=@RID";

		private string SQL_UPDATE = 
			"UPDATE " + Tb_Prefix + "Gift_Stock_Book SET " +
			"Stock_ID=@Stock_ID,Storage_Code=@Storage_Code,Storage_Name=@Storage_Name,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,This_Quantity=@This_Quantity,Pre_Quantity=@Pre_Quantity,After_Quantity=@After_Quantity,Amount=@Amount,Direction=@Direction,Class_Code=@Class_Code,Class_Name=@Class_Name,Biz_No=@Biz_No,Operate_Date=@Operate_Date,Operator_Code=@Operator_Code,Operator_Name=@Operator_Name,Shop_Code=@Shop_Code,Shop_Name=@Shop_Name,Remark=@Remark " +
			"WHERE RID=@RID";


		/// <summary>
		/// GetEntity reads the columns of the single row with this RID by name from this SELECT *.
		/// </summary>
		private string SQL_GETENTITY = 
			"SELECT * FROM " + Tb_Prefix + "Gift_Stock_Book " +
			"WHERE RID=@RID";

		/// <summary>
		/// Same text as SQL_GETENTITY; existence is decided only by whether the reader yields a
		/// row, so the selected columns are never read.
		/// </summary>
		private string SQL_EXISTS_BY_ID =		
			"SELECT * FROM " + Tb_Prefix + "Gift_Stock_Book " +
			"WHERE RID=@RID";

		/// <summary>
		/// Many stock-book rows can share one Storage_Name; ExistsByName only needs the first row
		/// returned.
		/// </summary>
		private string SQL_EXISTS_BY_NAME = 
			"SELECT * FROM " + Tb_Prefix + "Gift_Stock_Book " +
			"WHERE Storage_Name=@Storage_Name";

		/// <summary>
		/// No WHERE clause here, because the unpaged GetDataList appends " WHERE 1=1 AND " plus the
		/// filter itself.
		/// </summary>
		private string SQL_GETLIST =		
			"SELECT * FROM " + Tb_Prefix + "Gift_Stock_Book";

		/// <summary>
		/// GetDataListCnt appends "WHERE " plus the filter directly to this text.
		/// </summary>
		private string SQL_GETLIST_CNT =
			"SELECT COUNT(*) FROM " + Tb_Prefix + "Gift_Stock_Book";

		/// <summary>
		/// Name of the paging stored procedure, prefixed like the tables; only the paged
		/// GetDataList calls it.
		/// </summary>
		private string PRO_GETLIST = Tb_Prefix + "Pager201301";

		/// <summary>
		/// Instance field that Insert and Update overwrite with their parameter array, and that the
		/// unpaged GetDataList passes as its parameter list.
		/// </summary>
		SqlParameter[] parms;

		#region 创建与实体对象匹配的参数集合(private SqlParameter[] GetParameters())
		/// <summary>
		/// 创建与实体对象匹配的参数集合
		/// </summary>
		/// <param name="entity">实体</param>
		/// <returns>参数集合</returns>
		private SqlParameter[] GetParameters(Model.Gift.StockBookInfo entity)
		{
			// One parameter per column plus @RID, so the same array serves both INSERT (whose text
			// has no @RID) and UPDATE (where @RID is the WHERE key). Price, the three quantities
			// and Amount are sent as Decimal and Operate_Date as DateTime.
			SqlParameter[] parameters = {
						SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID), 
						SQLHelper.MakeInParam("@Stock_ID", SqlDbType.Int, entity.Stock_ID), 
						SQLHelper.MakeInParam("@Storage_Code", SqlDbType.VarChar, entity.Storage_Code), 
						SQLHelper.MakeInParam("@Storage_Name", SqlDbType.VarChar, entity.Storage_Name), 
						SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code), 
						SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name), 
						SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar, entity.Unit), 
						SQLHelper.MakeInParam("@Price", SqlDbType.Decimal, entity.Price), 
						SQLHelper.MakeInParam("@This_Quantity", SqlDbType.Decimal, entity.This_Quantity), 
						SQLHelper.MakeInParam("@Pre_Quantity", SqlDbType.Decimal, entity.Pre_Quantity), 
						SQLHelper.MakeInParam("@After_Quantity", SqlDbType.Decimal, entity.After_Quantity), 
						SQLHelper.MakeInParam("@Amount", SqlDbType.Decimal, entity.Amount), 
						SQLHelper.MakeInParam("@Direction", SqlDbType.VarChar, entity.Direction), 
						SQLHelper.MakeInParam("@Class_Code", SqlDbType.VarChar, entity.Class_Code), 
						SQLHelper.MakeInParam("@Class_Name", SqlDbType.VarChar, entity.Class_Name), 
						SQLHelper.MakeInParam("@Biz_No", SqlDbType.VarChar, entity.Biz_No), 
						SQLHelper.MakeInParam("@Operate_Date", SqlDbType.DateTime, entity.Operate_Date), 
						SQLHelper.MakeInParam("@Operator_Code", SqlDbType.VarChar, entity.Operator_Code), 
						SQLHelper.MakeInParam("@Operator_Name", SqlDbType.VarChar, entity.Operator_Name), 
						SQLHelper.MakeInParam("@Shop_Code", SqlDbType.VarChar, entity.Shop_Code), 
						SQLHelper.MakeInParam("@Shop_Name", SqlDbType.VarChar, entity.Shop_Name), 
						SQLHelper.MakeInParam("@Remark", SqlDbType.VarChar, entity.Remark) 
			};

			return parameters;
        }
        #endregion

		#region 创建主键的SQL参数集合(private SqlParameter[] GetKeyParameter(...))
		/// <summary>
		/// 创建与实体对象主键匹配的SQL参数集合
		/// </summary>
		/// <param name="rID">主键</param>
		/// <returns>SQL参数集合</returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{
			// The single @RID parameter shared by Delete, ExistsByID and GetEntity.
			SqlParameter[] parameters = {
				SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
			};

			return parameters;
        }
        #endregion

		#region 插入(public bool Insert(...)
		/// <summary>
		/// 插入一条记录。
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <returns>返回布尔值</returns>
		public bool Insert(Model.Gift.StockBookInfo entity,SqlTransaction trans)
		{
			try
			{
				// The command runs on trans and its connection, so the new row commits or rolls
				// back together with the caller's other statements; trans must be open when this
				// is called.
				parms = GetParameters(entity);
				int rowsAffected = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
				// True when the INSERT reports at least one affected row.
				return (rowsAffected>0)?true:false;
			}
			catch(Exception ext)
			{
                // Only the original message text is carried over; the new exception does not set
                // the caught one as its InnerException.
                throw new Exception("DAL.StockBook.StockBook.Insert(...):" + ext.Message);
			}
        }
        #endregion

		#region 删除(public bool Delete(...)
		/// <summary>
		/// 从持久体中删除一条记录。
		/// </summary>
		/// <param name="rID">键值</param>
		/// <returns>返回布尔值</returns>
		public bool Delete(int rID)
		{
			try
			{
				SqlParameter[] parameters = GetKeyParameter(rID);
				// Unlike Insert, this opens its own connection from DBConfig.ConnectionString and
				// takes no transaction, so a delete is not part of any caller's transaction.
				int rowsAffected = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parameters);
				// False when no row had this RID, for example when it was already deleted.
				if (rowsAffected>0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.StockBook.StockBook.Delete(...):" + ext.Message);
            }
        }
        #endregion

		#region 编辑(public bool Update(...))
		/// <summary>
		/// 编辑一条记录。
		/// </summary>
		/// <param name="entity">实体对象</param>
		/// <returns>返回布尔值</returns>
		public bool Update(Model.Gift.StockBookInfo entity)
		{
			try
			{
				parms = GetParameters(entity);
				// Example: an entity with RID 7 rewrites every other column of row 7 and returns
				// true; with RID 0, which matches no row, it returns false.
				int rowsAffected = PRINENOR.Utils.SQLHelper.ExecuteNonQuery(PRINENOR.Modules.ObneVel.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return (rowsAffected>0)?true:false;
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.StockBook.StockBook.Update(...):" + ext.Message);
			}
        }
        #endregion

		#region 判断记录是否存在(public bool ExistsByID(...)
		/// <summary>
		/// 判断记录是否存在。
		/// </summary>
		/// <param name="rID">键值</param>
		/// <returns>返回布尔值，存在返回true，否则返回false</returns>
		public bool ExistsByID(int rID)
		{
			bool result = false;

			try
			{
				SqlParameter[] parameters = GetKeyParameter(rID);
				// Only the result of the first Read matters.
				SqlDataReader sdr = PRINENOR.Utils.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parameters);
				if(sdr.Read())
				{
					result = true;
				}
				// The reader is closed before the result is returned.
				sdr.Close();
				return result;
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.StockBook.StockBook.ExistsByID(...):" + ext.Message);
            }
        }
        #endregion

		#region 判断记录是否存在(public bool ExistsByName(...))
		/// <summary>
		/// 判断记录是否存在。
		/// </summary>
		/// <param name="storage_Name">仓库名称</param>
		/// <returns>返回布尔值，存在返回true，否则返回false</returns>
		public bool ExistsByName(string storage_Name)
		{
            bool result = false;

            try
            {
                // Built inline because the name is not the key, so GetKeyParameter does not apply.
                SqlParameter[] parameters = {                            
                    SQLHelper.MakeInParam("@Storage_Name", SqlDbType.VarChar, storage_Name)
                };

				SqlDataReader sdr = PRINENOR.Utils.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parameters);
				if(sdr.Read())
				{
					result = true;
				}
				sdr.Close();
				return result;
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.StockBook.StockBook.ExistsByName(...):" + ext.Message);
            }
        }
        #endregion

		#region 获取记录集合中的一条记录(public Model.Gift.StockBookInfo GetEntity(...)
		/// <summary>
		/// 获取记录集合中的一条记录。
		/// </summary>
		/// <param name="rID">键值</param>
		/// <returns>返回一个实体类</returns>
		public Model.Gift.StockBookInfo GetEntity(int rID)
		{
            // The entity is created before the query, so when no row matches, the caller receives
            // an entity whose fields hold their default values (RID 0) rather than null.
            Model.Gift.StockBookInfo entity = new Model.Gift.StockBookInfo();

			try
			{
				SqlParameter[] parameters = GetKeyParameter(rID);

				SqlDataReader sdr = PRINENOR.Utils.SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parameters);
				// Only the first row is read; RID is the WHERE key.
				if (sdr.Read())
				{
					// Convert.ToInt32, ToDecimal and ToDateTime throw on a DBNull column value,
					// whereas ToString on DBNull gives an empty string. A NULL text column
					// therefore becomes "", but a NULL numeric or date column makes the call fail
					// with the wrapped exception.
					entity.RID = Convert.ToInt32(sdr["RID"]); 
					entity.Stock_ID = Convert.ToInt32(sdr["Stock_ID"]); 
					entity.Storage_Code = sdr["Storage_Code"].ToString(); 
					entity.Storage_Name = sdr["Storage_Name"].ToString(); 
					entity.Item_Code = sdr["Item_Code"].ToString(); 
					entity.Item_Name = sdr["Item_Name"].ToString(); 
					entity.Unit = sdr["Unit"].ToString(); 
					entity.Price = Convert.ToDecimal(sdr["Price"]); 
					entity.This_Quantity = Convert.ToDecimal(sdr["This_Quantity"]); 
					entity.Pre_Quantity = Convert.ToDecimal(sdr["Pre_Quantity"]); 
					entity.After_Quantity = Convert.ToDecimal(sdr["After_Quantity"]); 
					entity.Amount = Convert.ToDecimal(sdr["Amount"]); 
					entity.Direction = sdr["Direction"].ToString(); 
					entity.Class_Code = sdr["Class_Code"].ToString(); 
					entity.Class_Name = sdr["Class_Name"].ToString(); 
					entity.Biz_No = sdr["Biz_No"].ToString(); 
					entity.Operate_Date = Convert.ToDateTime(sdr["Operate_Date"]); 
					entity.Operator_Code = sdr["Operator_Code"].ToString(); 
					entity.Operator_Name = sdr["Operator_Name"].ToString(); 
					entity.Shop_Code = sdr["Shop_Code"].ToString(); 
					entity.Shop_Name = sdr["Shop_Name"].ToString(); 
					entity.Remark = sdr["Remark"].ToString(); 
				}
				sdr.Close();
				return entity;
			}
			catch (Exception ext)
			{
                throw new Exception("DAL.StockBook.StockBook.GetEntity(...):" + ext.Message);
            }
        }
        #endregion

		#region 获取记录集合(public DataTable GetDataList(...)
		/// <summary>
		/// 获取记录集合
		/// </summary>
		/// <param name="sqlFilter">过滤条件</param>
		/// <param name="orderBy">排序字段</param>
		/// <returns>返回DataTable</returns>
		public DataTable GetDataList(string sqlFilter, string orderBy)
		{ 
			// A null filter is treated as an empty one, meaning no WHERE clause.
			sqlFilter = sqlFilter == null ? string.Empty :sqlFilter;
			// The filter must be a bare condition, because the method adds the WHERE itself. For
			// example, "  where Item_Code='A1'" becomes "WHERE ITEM_CODE='A1'" after ToUpper and
			// Trim, so it is rejected below.
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				// These checks run before the try block, so their messages reach the caller
				// without the method prefix.
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			else if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			string sql = SQL_GETLIST;
			if (!string.IsNullOrEmpty(sqlFilter))
			{
				// Example: filter "Item_Code='A1'" with orderBy "RID DESC" gives "SELECT * FROM
				// <prefix>Gift_Stock_Book WHERE 1=1 AND Item_Code='A1' ORDER BY RID DESC".
				sql = sql + " WHERE 1=1 AND " + sqlFilter;
			}

			if (!string.IsNullOrEmpty(orderBy))
			{
				// orderBy is appended verbatim, so it must be valid ORDER BY text such as
				// "Operate_Date DESC".
				sql = sql + " ORDER BY " + orderBy;
            }

            try
			{
				DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql, parms);
				// A plain SELECT produces a single result set, which is returned as the first
				// table.
				return ds.Tables[0];
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.StockBook.StockBook.GetDataList(...):" + ext.Message);
            }
        }
        #endregion

		#region 获取记录集合(public DataTable GetDataList(int,int,...)
		/// <summary>
		/// 获取记录集合
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">页大小</param>
		/// <param name="sqlFilter">过滤条件</param>
		/// <param name="orderBy">排序字段</param>
		/// <returns>记录集合</returns>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter,string orderBy)
		{
			// Same null handling and leading WHERE/AND check as the unpaged overload.
			sqlFilter = sqlFilter == null ? string.Empty :sqlFilter;
			string sqlFilterUpper = sqlFilter.ToUpper().Trim();
			if (sqlFilterUpper.StartsWith("WHERE"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
			}
			else if(sqlFilterUpper.StartsWith("AND"))
			{
				throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
			}

			// The filter and sort text go to the procedure unchanged, together with RID as the key
			// column; currPage and pageSize are also passed as given, so the procedure decides how
			// pages are numbered.
			SqlParameter[] parameters = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,(Tb_Prefix + "Gift_Stock_Book")),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

			try
			{
				// Uses ConnectionString, not the DBConfig.ConnectionString that the unpaged reads
				// use.
				DataSet ds = PRINENOR.Utils.SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parameters);
				return ds.Tables[0];
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.StockBook.StockBook.GetDataList(...):" + ext.Message);
            }
        }
		#endregion

		#region 获取记录集合数量(public int GetDataListCnt(...)
		/// <summary>
		/// 获取记录集合数量
		/// </summary>
		/// <param name="sqlFilter">过滤条件</param>
		/// <returns>记录集合数量</returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// Here the checks sit inside the try block, so a rejected filter comes back
				// re-wrapped with the "GetDataListCnt(...):" prefix.
				sqlFilter = sqlFilter == null ? string.Empty :sqlFilter;
				string sqlFilterUpper = sqlFilter.ToUpper().Trim();
				if (sqlFilterUpper.StartsWith("WHERE"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
				}
				else if(sqlFilterUpper.StartsWith("AND"))
				{
					throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
				}

				if (!string.IsNullOrEmpty(sqlFilter))
				{
					// Unlike GetDataList, no "1=1 AND" is added. For example, "Item_Code='A1'"
					// gives "SELECT COUNT(*) FROM <prefix>Gift_Stock_Book WHERE Item_Code='A1'",
					// and an empty filter leaves only a trailing space.
					sqlFilter = "WHERE " + sqlFilter;
				}

				string sql = SQL_GETLIST_CNT + " " + sqlFilter;
				// COUNT(*) yields an int, which the cast unboxes directly; no parameters are
				// passed, so the filter text is the whole condition.
				return (int)(SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql));
			}
			catch(Exception ext)
			{
                throw new Exception("DAL.StockBook.StockBook.GetDataListCnt(...):" + ext.Message);
			}
        }
		#endregion
	}
}
