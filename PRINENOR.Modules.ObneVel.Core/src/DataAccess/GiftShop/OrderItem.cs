/*
 * Reads and writes rows of the GiftShop_Order_Items table (with the configured prefix) through
 * SQLHelper, one row per order line. Each instance builds its SQL text once from the static
 * Tb_Prefix, and single-row operations bind their values through GetParameters or GetKeyParameter.
 * Insert runs inside the caller's SqlTransaction. Every other method opens its own connection from
 * a connection string. Insert and Update also leave their parameter array in the shared parms
 * field, and the unpaged GetDataList later sends that array along. Every failure is rethrown as a
 * plain Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop
{
    /// <summary>
    /// 订单单据明细
    /// </summary>
    public class OrderItem : DAOBase
    {
        /// <summary>
        /// Start of every rethrown error message; together with the class and method name it
        /// yields, for example, "DAL.OrderItem.OrderItem.Insert(...):" followed by the original
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.OrderItem.";

        /// <summary>
        /// Static, so it is set when the type is first used, before any instance field initializer
        /// below reads it; with a prefix of T_, every statement targets T_GiftShop_Order_Items.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        // 新增sql模板
        private string SQL_INSERT = string.Format(
            @"INSERT INTO {0}GiftShop_Order_Items(Order_ID,Item_Type,Item_Category,Item_Code,Item_Name,Unit,Price,Quantity,Amount,Item_Pic)VALUES(@Order_ID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Amount,@Item_Pic)",
            Tb_Prefix);

        // 删除sql模板
        private string SQL_DELETE = string.Format(
            @"DELETE FROM {0}GiftShop_Order_Items WHERE RID=@RID",
            Tb_Prefix);

        // 更新sql模板
        private string SQL_UPDATE = string.Format(
            @"UPDATE {0}GiftShop_Order_Items SET Order_ID=@Order_ID,Item_Type=@Item_Type,Item_Category=@Item_Category,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount WHERE RID=@RID",
            Tb_Prefix);

        // 查询(得到一个实体对象)sql模板
        private string SQL_GETENTITY = string.Format(
            @"SELECT * FROM {0}GiftShop_Order_Items WHERE RID=@RID",
            Tb_Prefix);

        // 判断指定的编码是否有重复记录
        private string SQL_EXISTS_BY_ID = string.Format(
            @"SELECT * FROM {0}GiftShop_Order_Items WHERE RID=@RID",
            Tb_Prefix);

        // 判断指定的编码是否有重复记录
        private string SQL_EXISTS_BY_NAME = string.Format(
            @"SELECT * FROM {0}GiftShop_Order_Items WHERE Item_Name=@Item_Name",
            Tb_Prefix);

        // 得到所有记录的SQL模板
        private string SQL_GETLIST = string.Format(
             @"SELECT * FROM {0}GiftShop_Order_Items",
             Tb_Prefix);

        // 记录总数的SQL模板
        private string SQL_GETLIST_CNT = string.Format(
            @"SELECT COUNT(*) FROM {0}GiftShop_Order_Items",
            Tb_Prefix);

        //列表分页存储过程
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";


        /// <summary>
        /// Shared by Insert and Update, which each overwrite it with the entity's parameters; the
        /// unpaged GetDataList sends whatever it holds at that moment, which is null on a fresh
        /// instance. The other methods declare a local array with the same name instead.
        /// </summary>
        private SqlParameter[] parms;

        #region 新增、删除、更新、赋值

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Insert(Model.GiftShop.OrderItemInfo entity, SqlTransaction trans)
        {
            try
            {
                // 设置参数
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so committing or rolling back is up to the
                // caller; RID is not in the INSERT column list, so entity.RID has no effect on the
                // new row.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);

                // True when at least one row was written; a count of zero returns false rather
                // than throwing.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                // Only the message survives: the original exception type and stack trace are not
                // attached to the new Exception.
                throw new Exception(CODE_PATH + "OrderItem.Insert(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Uses its own connection, so the delete runs outside any transaction a caller may
                // have open.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);

                // A RID that matches no row affects 0 rows and so returns false.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Update(Model.GiftShop.OrderItemInfo entity)
        {
            try
            {
                // 设置参数
                parms = GetParameters(entity);
                // Every column except Item_Pic is overwritten from the entity, matched on
                // entity.RID. GetParameters binds @Item_Pic, but SQL_UPDATE never references it,
                // so the stored picture stays as it was.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);

                // False when no row has entity.RID.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断指定的编号是否存在
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // The query returns whole rows, but only whether a first row exists is checked.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                // Closed right after the single Read, on the path that returns normally.
                dr.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断指定的名称是否重复
        /// </summary>
        /// <param name="item_Name"></param>
        /// <returns></returns>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                // Filters on Item_Name alone, so an item with that name under any order counts as
                // existing.
                SqlParameter[] parms = { SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name) };
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据编号得到一个实体
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        public Model.GiftShop.OrderItemInfo GetEntity(int rID)
        {
            // Created before the query so that a RID with no row yields this blank entity instead
            // of null; callers detect not-found from its default field values.
            Model.GiftShop.OrderItemInfo entity = new Model.GiftShop.OrderItemInfo();

            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                // Only the first matching row is read.
                if (dr.Read())
                {
                    // Numeric columns go through Convert, which throws on a database NULL; text
                    // columns use ToString, which turns a NULL into an empty string.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.Order_ID = Convert.ToInt32(dr["Order_ID"]);
                    entity.Item_Type = dr["Item_Type"].ToString();
                    entity.Item_Category = dr["Item_Category"].ToString();
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
                    entity.Unit = dr["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(dr["Price"]);
                    entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    // Amount is taken as stored, not recomputed from Price and Quantity.
                    entity.Amount = Convert.ToDecimal(dr["Amount"]);
                    entity.Item_Pic = dr["Item_Pic"].ToString();
                }
                dr.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.GetEntity(...):" + ex.Message);
            }
        }
        
        /// <summary>
        /// 得到参数集合
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        private SqlParameter[] GetParameters(Model.GiftShop.OrderItemInfo entity)
        {
            // Builds all eleven parameters every time. Each statement uses only the names it
            // references, so the INSERT ignores @RID and the UPDATE ignores @Item_Pic.
            SqlParameter[] parms = {
                                        SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                                        SQLHelper.MakeInParam("@Order_ID",SqlDbType.Int,entity.Order_ID),
                                        SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
                                        SQLHelper.MakeInParam("@Item_Category",SqlDbType.VarChar,entity.Item_Category),
                                        SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                                        SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                                        SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                                        SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
                                        SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
                                        SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount),
                                        SQLHelper.MakeInParam("@Item_Pic",SqlDbType.VarChar,entity.Item_Pic)
                                    };
            return parms;
        }
        /// <summary>
        /// 得到主键参数
        /// </summary>
        /// <param name="rID"></param>
        /// <returns></returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single @RID parameter used by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms ={
                                      SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
                                  };
            return parms;
        }
        #endregion

        #region 列表

        /// <summary>
        /// 载入DataTable[sqlFilter过滤条件]
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which selects every row.
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The check runs on a trimmed, upper-case copy, so leading spaces or lower case are
            // still caught, e.g. " where Order_ID=5" is refused; the untouched original is what
            // gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // These throws come before the try, so they reach the caller without the CODE_PATH
            // prefix.
            if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string sqlStr = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter is appended as raw SQL. For the filter Order_ID=5 and orderBy RID
                // DESC, the text ends "GiftShop_Order_Items WHERE 1=1 AND Order_ID=5 ORDER BY RID
                // DESC".
                sqlStr += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlStr = sqlStr + " ORDER BY " + orderBy;
            }

            try
            {
                // Passes the shared parms field, so the array last stored by Insert or Update on
                // this instance goes with the query, or null if neither has run.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr, parms);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 载入DataTable[sqlFilter过滤条件][分页]
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="sqlFilter"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // The filter reaches the paging procedure with no WHERE keyword, and RID is named as
            // the key column; currPage and pageSize are passed unchanged, with no range check
            // here.
            SqlParameter[] parms = new SqlParameter[] {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar,Tb_Prefix + "GiftShop_Order_Items"),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),            
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),            
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int,pageSize)  
            };

            try
            {
                // Uses ConnectionString, not the DBConfig.ConnectionString that the unpaged
                // methods use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST,
                    parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 记录总数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                // Unlike in the list methods, these checks sit inside the try, so a rejected
                // filter comes back rewrapped with the CODE_PATH prefix.
                if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only WHERE is prepended here, without the 1=1 AND that GetDataList adds.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // For the filter Order_ID=5 this becomes "SELECT COUNT(*) FROM
                // ...GiftShop_Order_Items WHERE Order_ID=5"; an empty filter leaves only a
                // trailing space.
                string sqlStr = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) comes back as an int, so the direct cast holds. A filter written for
                // the paged GetDataList can be reused here to get the total.
                int val = (int)SQLHelper.ExecuteScalar(
                    ConnectionString, CommandType.Text, sqlStr);

                return val;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "OrderItem.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
