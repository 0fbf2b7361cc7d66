/*
 * Stores and reads order line items in the prefixed GiftShop_Order_Items table as OrderItemInfo
 * objects. GetParameters turns an entity into named SqlParameters for the fixed INSERT and UPDATE
 * text, GetKeyParameter supplies @RID for key lookups, and SQLHelper runs every statement. Insert
 * joins the caller's transaction, while the other calls open their own connection. Filtered lists
 * and counts join the caller's filter text into SELECT statements or pass it to the shared paging
 * procedure. Errors are rethrown as plain Exceptions whose message is prefixed with the class and
 * method.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.GiftShop;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop
{
	/// <summary>
	/// 数据访问类:OrderItem
	/// </summary>
	public class OrderItem:DAOBase
	{
		#region 日志代码路径
		private const string CODE_PATH="DAL.OrderItem.";
		#endregion

		#region 定义基础SQL语句。
		/// <summary>
		/// RID is left out of the column list; Item_Image is written here together with the other
		/// ten columns.
		/// </summary>
		private string SQL_INSERT =string.Format("INSERT INTO {0}GiftShop_Order_Items(Order_ID,Item_ID,Item_Type,Item_Category,Item_Code,Item_Name,Unit,Price,Quantity,Amount,Item_Image)VALUES(@Order_ID,@Item_ID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Amount,@Item_Image)",Tb_Prefix);
		private string SQL_DELETE =string.Format("DELETE FROM {0}GiftShop_Order_Items WHERE RID=@RID",Tb_Prefix);
		/// <summary>
		/// Item_Image is not in the SET list, so an update keeps the stored image value whatever
		/// the entity holds.
		/// </summary>
		private string SQL_UPDATE =string.Format("UPDATE {0}GiftShop_Order_Items SET Order_ID=@Order_ID,Item_ID=@Item_ID,Item_Type=@Item_Type,Item_Category=@Item_Category,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount WHERE RID=@RID",Tb_Prefix);
		private string SQL_GETENTITY =string.Format("SELECT * FROM {0}GiftShop_Order_Items WHERE RID=@RID",Tb_Prefix);
		private string SQL_EXISTS_BY_ID =string.Format("SELECT * FROM {0}GiftShop_Order_Items WHERE RID=@RID",Tb_Prefix);
		/// <summary>
		/// Equality match on Item_Name; ExistsByName only checks whether any row comes back.
		/// </summary>
		private string SQL_EXISTS_BY_NAME =string.Format("SELECT * FROM {0}GiftShop_Order_Items WHERE Item_Name=@Item_Name",Tb_Prefix);
		private string SQL_GETLIST =string.Format("SELECT * FROM {0}GiftShop_Order_Items",Tb_Prefix);
		private string SQL_GETLIST_CNT =string.Format("SELECT COUNT(*) FROM {0}GiftShop_Order_Items",Tb_Prefix);
		//---------------------------存储过程相关------------------------
		private string PRO_GETLIST = string.Format("{0}Pager201301",Tb_Prefix);
		#endregion

		#region 定义变量
		/// <summary>
		/// Only Insert and Update assign this field; other methods use a local of the same name.
		/// </summary>
		private SqlParameter[] parms;
		/// <summary>
		/// Static, so it is initialized before the instance SQL strings above are built from it.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		#endregion

		#region 实现基类的方法。
		/// <summary>
		/// 插入一个记录。
		/// </summary>
		/// <param name="entity">对应实体类的对象</param>
		/// <returns>如果操作成功，返回true否则返回false</returns>
		public bool Insert(OrderItemInfo entity,SqlTransaction trans)
		{
			try
			{
				parms=GetParameters(entity);
                // Executes on the caller's transaction, so the row is kept only if the caller
                // commits.
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
				return result > 0 ? true : false;
			}
			catch(Exception ex)
			{
				// CODE_PATH already ends in "OrderItem.", so messages read
				// DAL.OrderItem.OrderItem.Insert(...): followed by the original message, and that
				// message is the only part of the original exception that is kept.
				throw new Exception(CODE_PATH+"OrderItem.Insert(...):"+ex.Message);
			}
		}

        /// <summary>
        /// 删除一个记录。
        /// </summary>
        /// <param name="rID">主键值</param>
        /// <returns>如果操作成功，返回true否则返回false</returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Uses its own connection outside any transaction; false when no row has this RID.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.Delete(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 更新一个记录。
		/// </summary>
		/// <param name="entity">对应实体类的对象</param>
		/// <returns>如果操作成功，返回true否则返回false</returns>
		public bool Update(OrderItemInfo entity)
		{
			try
			{
				parms=GetParameters(entity);
                // Finds the row by entity.RID; false when that RID matches no row.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return result>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"OrderItem.Update(...):"+ex.Message);
			}
		}

		/// <summary>
		/// 判断一个主键属性的值在表中是否存在记录。
		/// </summary>
		/// <param name="rID">主键值</param>
		/// <returns>如果存在，则返回true否则返回false</returns>
		public bool ExistsByID(int rID)
		{
			bool exists=false;
			try
			{
				SqlParameter[] parms=GetKeyParameter(rID);
                // Only whether a row comes back matters; its columns are not inspected.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
				if(dr.Read()){exists=true;};
				dr.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"OrderItem.ExistsByID(...):"+ex.Message);
			}
		}

		/// <summary>
		/// [NAME]字段值是否存在。
		/// </summary>
		/// <param name="item_Name">要判断的名称</param>
		/// <returns>如果存在返回true，不存在返回false。</returns>
		public bool ExistsByName(string item_Name)
		{
			bool exists=false;
			try
			{
				SqlParameter[] parms={
                  SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name),
				};
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
				if(dr.Read()){exists=true;};
				dr.Close();
				return exists;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"OrderItem.ExistsByName(...):"+ex.Message);
			}
		}

		/// <summary>
		/// 得到一个实体类的对象。
		/// </summary>
		/// <param name="rID">主键值</param>
		/// <returns>如果成功返回实体类的对象否则返回空对象</returns>
		public OrderItemInfo GetEntity(int rID)
		{
			// Returned even when nothing matches, so a missing RID gives an object with
			// constructor values instead of null.
			OrderItemInfo item=new OrderItemInfo();
			try
			{
				SqlParameter[] parms=GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if(dr.Read())
				{
					// Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so a null numeric
					// column fails the whole call, while DBNull string columns become empty
					// strings.
					item.RID=Convert.ToInt32(dr["RID"]);
					item.Order_ID=Convert.ToInt32(dr["Order_ID"]);
					item.Item_ID=Convert.ToInt32(dr["Item_ID"]);
					item.Item_Type=dr["Item_Type"].ToString();
					item.Item_Category=dr["Item_Category"].ToString();
					item.Item_Code=dr["Item_Code"].ToString();
					item.Item_Name=dr["Item_Name"].ToString();
					item.Unit=dr["Unit"].ToString();
					item.Price=Convert.ToDecimal(dr["Price"]);
					item.Quantity=Convert.ToDecimal(dr["Quantity"]);
					item.Amount=Convert.ToDecimal(dr["Amount"]);
					item.Item_Image=dr["Item_Image"].ToString();
				}
				dr.Close();
				return item;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"OrderItem.GetEntity(...):"+ex.Message);
			}
		}

		/// <summary>
		/// 得到经过过滤的数据列表
		/// </summary>
		/// <param name="sqlFilter">表示拼写的SQL语句中Where关键字以后的子句。</param>
		/// <param name="orderBy">表示拼写的SQL语句中Order by关键字以后的子句。</param>
		/// <returns>返回数据表DataTable对象</returns>
		public DataTable GetDataList(string sqlFilter,string orderBy)
		{
			// Null means no filter. The check below runs on a trimmed upper-case copy, so a filter
			// with leading spaces or lower case is still rejected.
			sqlFilter=sqlFilter==null?String.Empty:sqlFilter;
			string sqlFilterStr=sqlFilter.ToUpper().Trim();
			if(sqlFilterStr.StartsWith("WHERE")){ throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");}
			if(sqlFilterStr.StartsWith("AND")){ throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");}
			string sqlList=SQL_GETLIST;
			// For sqlFilter "Order_ID=12" and orderBy "RID" this builds SELECT * FROM
			// <prefix>GiftShop_Order_Items WHERE 1=1 AND Order_ID=12 ORDER BY RID. The rejections
			// above are thrown before the try and carry no prefix.
			if(!String.IsNullOrEmpty(sqlFilter)) {sqlList=sqlList+" WHERE 1=1 AND "+sqlFilter;}
			if(!String.IsNullOrEmpty(orderBy)) {sqlList=sqlList+" ORDER BY "+orderBy; }
			try
			{
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlList);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"OrderItem.GetDataList(...):"+ex.Message);
			}
		}

		/// <summary>
		/// 获取分页数据表
		/// </summary>
		/// <param name="currPage">当前页</param>
		/// <param name="pageSize">每页数量(PageSize)</param>
		/// <param name="sqlFilter">SQL语句中的Where查询条件</param>
		/// <param name="orderBy">排序方式</param>
		/// <returns>返回数据表DataTable对象</returns>
		public DataTable GetDataList(int currPage,int pageSize,string sqlFilter, string orderBy)
		{
			sqlFilter=sqlFilter==null?String.Empty:sqlFilter;
			string sqlFilterStr=sqlFilter.ToUpper().Trim();
			if(sqlFilterStr.StartsWith("WHERE")){ throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");}
			if(sqlFilterStr.StartsWith("AND")){ throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");}
			// Sends the table name, the bare filter text and RID as the key column to the paging
			// procedure; currPage and pageSize are passed as given.
			SqlParameter[] parms={
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"GiftShop_Order_Items"),	//表名
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),		      //查询条件
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),//排序方式
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),	//当前页码
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize),	//每页数量
			  };
			try
			{
				// Uses the inherited ConnectionString member, not DBConfig.ConnectionString.
				DataSet ds=SQLHelper.ExecuteDataset(ConnectionString,CommandType.StoredProcedure,PRO_GETLIST,parms);
				return ds.Tables[0];
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"OrderItem.GetDataList(...):"+ex.Message);
			}
		}

		/// <summary>
		/// 获取实体列表数。
		/// </summary>
		/// <param name="sqlFilter">sqlFilter</param>
		/// <returns>返回实体列表数</returns>
		public int GetDataListCnt(string sqlFilter)
		{
			try
			{
				// This check runs inside the try, so a rejected filter is rethrown with the
				// DAL.OrderItem.OrderItem.GetDataListCnt(...): prefix.
				sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
				string sqlFilterStr = sqlFilter.ToUpper().Trim();
				if (sqlFilterStr.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
				if (sqlFilterStr.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
				// No 1=1 term here: "Order_ID=12" becomes WHERE Order_ID=12, and an empty filter
				// counts the whole table.
				if (!string.IsNullOrEmpty(sqlFilter)) {sqlFilter = "WHERE " + sqlFilter; }

                string sqlString = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns a boxed int, which this cast unboxes.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlString);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"OrderItem.GetDataListCnt(...):"+ex.Message);
			}
		}
		#endregion

		#region 构造SqlParameter[] 的辅助方法
		/// <summary>
		/// 构造SqlParameter[] 对象,传入对应的参数值。
		/// </summary>
		/// <returns>初始化之后的SqlParameter[]对象</returns>
		private SqlParameter[] GetParameters(OrderItemInfo entity)
		{
			// Bound by name, so the order here does not matter but the names must match the SQL
			// placeholders. Only the UPDATE uses @RID, and only the INSERT uses @Item_Image.
			SqlParameter[] parms={
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@Order_ID",SqlDbType.Int,entity.Order_ID),
				SQLHelper.MakeInParam("@Item_ID",SqlDbType.Int,entity.Item_ID),
				SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
				SQLHelper.MakeInParam("@Item_Category",SqlDbType.VarChar,entity.Item_Category),
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
				SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
				SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
				SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
				SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
				SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount),
				SQLHelper.MakeInParam("@Item_Image",SqlDbType.VarChar,entity.Item_Image)
			};
			return parms;
		}

		/// <summary>
		/// 构造SqlParameter[] 对象,对应主键传入对应的参数值。
		/// </summary>
		/// <returns>初始化之后的SqlParameter[]对象</returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{
		    SqlParameter[] parms={
			    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
			return parms;
		}
		#endregion

	}
}
