/*
 * Stores and reads shopping cart line items in the prefixed GiftShop_ShoppingCartItems table.
 * Single-row writes and lookups run as parameterized text commands on their own DBConfig
 * connection, except the DeleteByCartID overload that joins a caller's transaction. Readers map a
 * row to ShoppingCartItemInfo through FillEntity. DataTable results from the list methods can be
 * mapped row by row with ConvertDataRowToEntity. Filter strings for the list and count methods are
 * SQL text without the WHERE keyword, and every failure inside a try is rethrown as a plain
 * Exception carrying CODE_PATH, the method name and the original message.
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
    ///     ShoppingCartItem数据层 
    /// </summary>
    public class ShoppingCartItem : DAOBase
    {
        #region 实现单表常规数据方法

        #region SQL语句
        /// <summary>
        /// Values are bound by the @-names built in GetParameters, so the column order here need
        /// not match the parameter array order.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "GiftShop_ShoppingCartItems(Add_Date,Item_ID,Item_Type,Item_Category,Item_Code,Item_Name,Unit,Price,Quantity,Amount,Item_Image,Cart_ID)" +
                                    "VALUES(@Add_Date,@Item_ID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Amount,@Item_Image,@Cart_ID)";
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "GiftShop_ShoppingCartItems WHERE RID=@RID";
        private string SQL_DELETE_BY_CARTID = "DELETE FROM " + Tb_Prefix + "GiftShop_ShoppingCartItems WHERE Cart_ID=@Cart_ID";
        /// <summary>
        /// Quantity, Price and Amount are written exactly as passed; nothing here recomputes Amount
        /// from the other two.
        /// </summary>
        private string SQL_UPDATE_QUANTITYANDAMOUNT = "UPDATE " + Tb_Prefix + "GiftShop_ShoppingCartItems SET Quantity=@Quantity,Price=@Price,Amount=@Amount WHERE RID=@RID";
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "GiftShop_ShoppingCartItems WHERE RID=@RID";
        private string SQL_GETENTITY_BY_PRODUCTCODE = "SELECT * FROM " + Tb_Prefix + "GiftShop_ShoppingCartItems WHERE Cart_ID=@Cart_ID AND Item_Code=@Item_Code";       
        /// <summary>
        /// Same text as SQL_GETENTITY_BY_PRODUCTCODE; ExistsByProductCode only tests whether a
        /// first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_PRODUCTCODE = "SELECT * FROM " + Tb_Prefix + "GiftShop_ShoppingCartItems WHERE Cart_ID=@Cart_ID AND Item_Code=@Item_Code";
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "GiftShop_ShoppingCartItems";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "GiftShop_ShoppingCartItems";
        /// <summary>
        /// Static field initializers run before any instance initializer, so the SQL strings above
        /// see the configured prefix even though this line comes after them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #endregion

        #region IGiftShopShoppingCartItem 成员
        /// <summary>
        /// Prefix for error messages, e.g. "DAL.ShoppingCartItem.ShoppingCartItem.Insert(...):"
        /// followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.ShoppingCartItem.";
        /// <summary>
        /// Stored procedure behind the paged GetDataList; it receives table name, filter, key
        /// field, order, page index and page size.
        /// </summary>
        private string PRO_GETLIST = "va_Pager201301";
        /// <summary>
        /// Overwritten by Insert and UpdateQuantityAndAmount on each call; the other methods build
        /// local arrays instead.
        /// </summary>
        private SqlParameter[] parms;

        public bool Insert(ShoppingCartItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                // True when a row was written; errors come through the catch, not as false.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.Insert(...):" + e.Message);
            }
        }

        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] queryParams = GetKeyParameter(rID);
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, queryParams);
                // False when no row has that RID, so deleting a missing item is not reported as an
                // error.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.Delete(...):" + e.Message);
            }
        }

        public bool DeleteByCartID(int cartID)
        {
            try
            {
                SqlParameter[] queryParams = {
                SQLHelper.MakeInParam("@Cart_ID",SqlDbType.Int, cartID)
                };
                int result = SQLHelper.ExecuteNonQuery(
                    PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE_BY_CARTID, queryParams);
                // False only means no rows matched: a cart that already has no items gives false,
                // while real errors throw.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.DeleteByCartID(...):" + e.Message);
            }
        }

        /// <summary>
        /// Same delete run inside the caller's transaction, so it commits or rolls back together
        /// with the caller's other work.
        /// </summary>
        public bool DeleteByCartID(int cartID, SqlTransaction trans)
        {
            try
            {
                SqlParameter[] queryParams = {
                SQLHelper.MakeInParam("@Cart_ID",SqlDbType.Int, cartID)
                };
                int result = SQLHelper.ExecuteNonQuery(
                    trans, CommandType.Text, SQL_DELETE_BY_CARTID,queryParams);
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.DeleteByCartID(...):" + e.Message);
            }
        }

        /// <summary>
        /// Sets quantity, price and amount of one item chosen by RID. For quantity 3 at price 2.50,
        /// the row holds an amount of 7.50 only if the caller passes 7.50 itself.
        /// </summary>
        public bool UpdateQuantityAndAmount(int cartItemID, decimal newQuantity, decimal newPrice, decimal newAmount)
        {
            try
            {
                parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,cartItemID),
                SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal, newQuantity),
                SQLHelper.MakeInParam("@Price",SqlDbType.Decimal, newPrice),
                SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal, newAmount)
                };
                int result = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_QUANTITYANDAMOUNT, parms);
                // False when no item has that RID.
                return result > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.UpdateQuantityAndAmount(...):" + e.Message);
            }
        }

        public bool ExistsByProductCode(int cartID, string productCode)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@Cart_ID",SqlDbType.Int, cartID),
                SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar, productCode)
			    };
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_PRODUCTCODE, parms);
                // Any first row means the product code is already in this cart; further rows are
                // not read.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.ExistsByProductCode(...):" + e.Message);
            }
        }

        public ShoppingCartItemInfo GetEntity(int cartItemID)
        {
            // Created before the query, so when no row has this RID the caller gets an entity with
            // the ShoppingCartItemInfo defaults rather than null.
            ShoppingCartItemInfo entity = new ShoppingCartItemInfo();
            try
            {
                SqlParameter[] queryParams = GetKeyParameter(cartItemID);
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, queryParams);
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.GetEntity(...):" + e.Message);
            }
        }

        public ShoppingCartItemInfo GetEntityByProductCode(int cartID, string itemCode)
        {
            // As in GetEntity, no match yields a default entity instead of null.
            ShoppingCartItemInfo entity = new ShoppingCartItemInfo();
            try
            {
                SqlParameter[] queryParams = {
				SQLHelper.MakeInParam("@Cart_ID",SqlDbType.Int, cartID),
                SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar, itemCode)
			    };
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY_BY_PRODUCTCODE, queryParams);
                // If several rows share the code in one cart, only the first one returned is read,
                // and the database decides which that is.
                if (dr.Read())
                {
                    FillEntity(entity, dr);
                }
                dr.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.GetEntityByProductCode(...):" + e.Message);
            }
        }

        /// <summary>
        ///     读取实体数据
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="dr"></param>
        private void FillEntity(ShoppingCartItemInfo entity, SqlDataReader dr)
        {
            // There are no DBNull checks here. A NULL in a numeric or date column makes Convert
            // throw, which the calling method rethrows with its prefix. A NULL text column becomes
            // an empty string through DBNull.ToString().
            entity.RID = Convert.ToInt32(dr["RID"]);
            entity.Add_Date = Convert.ToDateTime(dr["Add_Date"]);
            entity.Item_ID = Convert.ToInt32(dr["Item_ID"]);
            entity.Item_Type = dr["Item_Type"].ToString();
            entity.Item_Category = dr["Item_Category"].ToString();
            entity.Item_Code = dr["Item_Code"].ToString();
            entity.Item_Name = dr["Item_Name"].ToString();
            entity.Unit = dr["Unit"].ToString();
            entity.Price = Convert.ToDecimal(dr["Price"]);
            entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
            entity.Amount = Convert.ToDecimal(dr["Amount"]);
            entity.Item_Image = dr["Item_Image"].ToString();
            entity.Cart_ID = Convert.ToInt32(dr["Cart_ID"]);
        }
        /// <summary>
        ///     按指定条件获取所有ShoppingCartItemInfo
        /// </summary>
        /// <param name="sqlFilter">指定的条件，不含"where"单词</param>
        /// <param name="orderBy">指定的排序，不含"order by"单词</param>
        /// <returns>返回数据表</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, which later means no WHERE clause at all.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // The check runs on the trimmed upper-case text, so "  where Cart_ID=1" is rejected as
            // well.
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                // These checks sit outside the try, so their messages reach the caller without the
                // CODE_PATH prefix.
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string commandText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // "1=1 AND" lets the filter be appended unchanged. For example, filter "Cart_ID=5"
                // with orderBy "Add_Date DESC" gives "SELECT * FROM
                // <prefix>GiftShop_ShoppingCartItems WHERE 1=1 AND Cart_ID=5 ORDER BY Add_Date
                // DESC".
                commandText = commandText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                commandText = commandText + " ORDER BY " + orderBy;
            }
            try
            {
                // No parameters are passed: filter and order are already part of the command text.
                DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, commandText);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        ///     以分页方式按指定条件获取所有ShoppingCartItemInfo
        /// </summary>
        /// <param name="currPage">当前页</param>
        /// <param name="pageSize">分页大小</param>
        /// <param name="sqlFilter">指定的条件，不含"where"单词</param>
        /// <returns>返回数据表</returns>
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
            // Filter and order go to PRO_GETLIST as values, with RID named as the key field; the
            // filter must again omit WHERE and a leading AND.
            SqlParameter[] parms = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix+"GiftShop_ShoppingCartItems"),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar, orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};
            try
            {
                // This uses the ConnectionString member, not DBConfig.ConnectionString as the
                // single-row methods do.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        ///     按指定条件获取查询数据的总条数
        /// </summary>
        /// <param name="sqlFilter">指定的条件，不含"where"单词</param>
        /// <returns>返回查询数据的总条数</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Unlike the list overloads, validation here is inside the try, so its messages
                // come back wrapped with the CODE_PATH prefix.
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Here WHERE is added directly, without "1=1 AND". For example, "Cart_ID=5"
                    // gives "SELECT COUNT(*) FROM <prefix>GiftShop_ShoppingCartItems WHERE
                    // Cart_ID=5", while an empty filter leaves only a trailing space.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string commandText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, and the cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, commandText);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "ShoppingCartItem.GetDataListCnt(...):" + e.Message);
            }
        }

        /// <summary>
        ///     将实体类ShoppingCartItemInfo转换为Parameters
        /// </summary>
        /// <param name="entity">ShoppingCartItemInfo实体类</param>
        /// <returns>SQL语句的Parameters</returns>
        private SqlParameter[] GetParameters(ShoppingCartItemInfo entity)
        {
            // Covers every column including RID, so one array serves statements that use any
            // subset of these names.
            SqlParameter[] rParms = {
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@Add_Date",SqlDbType.DateTime,entity.Add_Date),
				SQLHelper.MakeInParam("@Item_ID",SqlDbType.Int,entity.Item_ID),
				SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
				SQLHelper.MakeInParam("@Item_Category",SqlDbType.VarChar,entity.Item_Category),
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
				SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
				SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
				SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
				SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
				SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount),
				SQLHelper.MakeInParam("@Item_Image",SqlDbType.VarChar,entity.Item_Image),
				SQLHelper.MakeInParam("@Cart_ID",SqlDbType.Int,entity.Cart_ID)
			};
            return rParms;
        }
        /// <summary>
        ///     将关键信息转换为Parameters
        /// </summary>
        /// <param name="rID"></param>
        /// <returns>SQL语句的Parameters</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Shared by Delete and GetEntity, which both select a single item by RID.
            SqlParameter[] rParms = {
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
			};
            return rParms;
        }

        /// <summary>
        /// 将DataRow转换为实体类
        /// </summary>
        /// <param name="row">DataRow</param>
        /// <returns>返回ShoppingCartItemInfo实体类</returns>
        public ShoppingCartItemInfo ConvertDataRowToEntity(DataRow row)
        {
            // Each column is copied only when it is not DBNull, so NULLs keep the
            // ShoppingCartItemInfo defaults instead of throwing as in FillEntity; a column missing
            // from the row's table still throws.
            ShoppingCartItemInfo result = new ShoppingCartItemInfo();
            if (row["RID"] != System.DBNull.Value)
            {
                result.RID = Convert.ToInt32(row["RID"]);
            }
            if (row["Add_Date"] != System.DBNull.Value)
            {
                result.Add_Date = Convert.ToDateTime(row["Add_Date"]);
            }
            if (row["Item_ID"] != System.DBNull.Value)
            {
                result.Item_ID = Convert.ToInt32(row["Item_ID"]);
            }
            if (row["Item_Type"] != System.DBNull.Value)
            {
                result.Item_Type = row["Item_Type"].ToString();
            }
            if (row["Item_Category"] != System.DBNull.Value)
            {
                result.Item_Category = row["Item_Category"].ToString();
            }
            if (row["Item_Code"] != System.DBNull.Value)
            {
                result.Item_Code = row["Item_Code"].ToString();
            }
            if (row["Item_Name"] != System.DBNull.Value)
            {
                result.Item_Name = row["Item_Name"].ToString();
            }
            if (row["Unit"] != System.DBNull.Value)
            {
                result.Unit = row["Unit"].ToString();
            }
            if (row["Price"] != System.DBNull.Value)
            {
                result.Price = Convert.ToDecimal(row["Price"]);
            }
            if (row["Quantity"] != System.DBNull.Value)
            {
                result.Quantity = Convert.ToDecimal(row["Quantity"]);
            }
            if (row["Amount"] != System.DBNull.Value)
            {
                result.Amount = Convert.ToDecimal(row["Amount"]);
            }
            if (row["Item_Image"] != System.DBNull.Value)
            {
                result.Item_Image = row["Item_Image"].ToString();
            }
            if (row["Cart_ID"] != System.DBNull.Value)
            {
                result.Cart_ID = Convert.ToInt32(row["Cart_ID"]);
            }
            return result;
        }
        #endregion

        #endregion
    }
}
