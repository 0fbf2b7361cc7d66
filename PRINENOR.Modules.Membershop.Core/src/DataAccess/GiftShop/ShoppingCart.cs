/*
 * Stores and reads rows of the prefixed GiftShop_ShoppingCarts table for ShoppingCartInfo entities
 * through SQLHelper with parameterized commands. Insert returns the new key through
 * SCOPE_IDENTITY, and carts are read by RID or by MemberID through the shared FillEntity mapper.
 * ConvertDataRowToEntity maps a DataRow, checking each column for DBNull first. Failures are
 * rethrown as new exceptions carrying CODE_PATH and the method name.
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
	/// 数据访问类:ShoppingCart
	/// </summary>
	public class ShoppingCart:DAOBase
	{
		#region 日志代码路径
		private const string CODE_PATH="DAL.ShoppingCart.";
		#endregion

		#region 定义基础SQL语句。
		/// <summary>
		/// The batch inserts and then selects SCOPE_IDENTITY(), so ExecuteScalar receives the RID
		/// generated by this insert in the same scope.
		/// </summary>
		private string SQL_INSERT =string.Format("INSERT INTO {0}GiftShop_ShoppingCarts(MemberID,Customer_Type,Create_Date)VALUES(@MemberID,@Customer_Type,@Create_Date);SELECT SCOPE_IDENTITY() AS ID",Tb_Prefix);
		private string SQL_UPDATE =string.Format("UPDATE {0}GiftShop_ShoppingCarts SET MemberID=@MemberID,Customer_Type=@Customer_Type,Create_Date=@Create_Date WHERE RID=@RID",Tb_Prefix);
		private string SQL_GETENTITY =string.Format("SELECT * FROM {0}GiftShop_ShoppingCarts WHERE RID=@RID",Tb_Prefix);
		private string SQL_GETENTITY_BY_MEMBERID = string.Format("SELECT * FROM {0}GiftShop_ShoppingCarts WHERE MemberID=@MemberID", Tb_Prefix);
		private string SQL_EXISTS_BY_MEMBERID = string.Format("SELECT * FROM {0}GiftShop_ShoppingCarts WHERE MemberID=@MemberID", Tb_Prefix);

		#endregion

		#region 定义变量
		private SqlParameter[] parms;
		/// <summary>
		/// Declared below the SQL strings but static, so it is initialized before any instance
		/// field initializer passes it to string.Format.
		/// </summary>
		private static string Tb_Prefix = DBConfig.Tb_Prefix;
		#endregion

		#region 实现基类的方法。
		/// <summary>
		/// 插入一个记录。
		/// </summary>
		/// <param name="entity">对应实体类的对象</param>
		/// <param name="cartID">新插入记录的主键值</param>
		/// <returns>如果操作成功，返回true</returns>
		public bool Insert(ShoppingCartInfo entity, out int cartID)
		{
            // cartID starts at 0 and stays 0 if the scalar is null or not positive, while the
            // method still returns true; only an exception signals failure.
            cartID = 0;
			try
			{
				parms=GetParameters(entity);
				object result = SQLHelper.ExecuteScalar(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
				if (result != null && Convert.ToInt32(result) > 0)
				{
					// The identity comes back as a number; for example, a result of 42 prints as
					// "42", which int.Parse reads back as 42.
					cartID = int.Parse(result.ToString());
				}
				return true;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ShoppingCart.Insert(...):"+ex.Message);
			}
		}

		/// <summary>
		/// 更新一个记录。
		/// </summary>
		/// <param name="entity">对应实体类的对象</param>
		/// <returns>如果操作成功，返回true否则返回false</returns>
		public bool Update(ShoppingCartInfo entity)
		{
			try
			{
				parms=GetParameters(entity);
                // Rows are matched on RID only, and every other column, including MemberID, is
                // overwritten from the entity.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
				return result>0?true:false;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ShoppingCart.Update(...):"+ex.Message);
			}
		}

        /// <summary>
        /// Returns true when any cart row has this MemberID; the row's contents are not read.
        /// </summary>
        public bool ExistsByMemberID(string memberID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = {
                  SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
				};
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_MEMBERID, parms);
                if (dr.Read()) { exists = true; };
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ShoppingCart.ExistsByMemberID(...):" + ex.Message);
            }
        }

		/// <summary>
		/// 得到一个实体类的对象。
		/// </summary>
		/// <param name="rID">主键值</param>
		/// <returns>如果成功返回实体类的对象否则返回空对象</returns>
		public ShoppingCartInfo GetEntity(int rID)
		{
			// Returned unfilled when no row matches, so a missing RID yields a default entity
			// rather than null.
			ShoppingCartInfo item=new ShoppingCartInfo();
			try
			{
				SqlParameter[] parms=GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
				if(dr.Read())
				{
                    FillEntity(item, dr);
				}
				dr.Close();
				return item;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ShoppingCart.GetEntity(...):"+ex.Message);
			}
		}
		/// <summary>
		/// If several carts share a MemberID, only the first row read is mapped, and the query has
		/// no ORDER BY to decide which row comes first.
		/// </summary>
		public ShoppingCartInfo GetEntityByMemberID(string memberID)
		{
			ShoppingCartInfo item=new ShoppingCartInfo();
			try
			{
				SqlParameter[] parms ={
                    SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,memberID),
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_MEMBERID, parms);
				if(dr.Read())
				{
                    FillEntity(item, dr);
				}
				dr.Close();
				return item;
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH+"ShoppingCart.GetEntityByMemberID(...):"+ex.Message);
			}
		}

        /// <summary>
        /// Both lookups share this mapper; a DBNull in RID or Create_Date throws from Convert,
        /// while a DBNull text column becomes an empty string.
        /// </summary>
        private void FillEntity(ShoppingCartInfo entity, SqlDataReader dr)
        {
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.MemberID = dr["MemberID"].ToString();
            entity.Customer_Type = dr["Customer_Type"].ToString();
            entity.Create_Date = Convert.ToDateTime(dr["Create_Date"]);
        }

		#endregion

		#region 构造SqlParameter[] 的辅助方法
		/// <summary>
		/// 构造SqlParameter[] 对象,传入对应的参数值。
		/// </summary>
		/// <returns>初始化之后的SqlParameter[]对象</returns>
		private SqlParameter[] GetParameters(ShoppingCartInfo entity)
		{
			// @RID is read only by SQL_UPDATE; the insert text ignores it.
			SqlParameter[] parms={
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
				SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,entity.Customer_Type),
				SQLHelper.MakeInParam("@Create_Date",SqlDbType.DateTime,entity.Create_Date)
			};
			return parms;
		}

		/// <summary>
		/// 构造SqlParameter[] 对象,对应主键传入对应的参数值。
		/// </summary>
		/// <returns>初始化之后的SqlParameter[]对象</returns>
		private SqlParameter[] GetKeyParameter(int rID)
		{
		    // Built fresh on every call, because one SqlParameter cannot be attached to two
		    // commands at once.
		    SqlParameter[] parms={
			    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
			return parms;
		}
		#endregion

		#region 转换方法。
		/// <summary>
		/// 将DataRow对象转换成一个实体类对象。
		/// </summary>
		/// <param name="row">DataRow对象</param>
		/// <returns>返回对应的实体类</returns>
		public ShoppingCartInfo ConvertDataRowToEntity(DataRow row)
		{
			// Unlike FillEntity, each column is checked for DBNull first, so a null column keeps
			// the entity's default instead of throwing.
			ShoppingCartInfo item=new ShoppingCartInfo();
		    if(row["RID"]!=DBNull.Value){item.RID=Convert.ToInt32(row["RID"]);}
			if(row["MemberID"]!=DBNull.Value){item.MemberID=row["MemberID"].ToString();}
			if(row["Customer_Type"]!=DBNull.Value){item.Customer_Type=row["Customer_Type"].ToString();}
			if(row["Create_Date"]!=DBNull.Value){item.Create_Date=Convert.ToDateTime(row["Create_Date"]);}
			return item;
		}
		#endregion
	}
}
