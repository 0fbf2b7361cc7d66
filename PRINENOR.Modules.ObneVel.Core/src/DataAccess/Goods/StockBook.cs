/*
 * Writes and reads ledger rows in the prefixed ChargeItem_Stock_Book table. Each row records one
 * stock movement: item and storage, price, the quantity before, moved and after, amount,
 * direction, class, business number, operator, date and shop. Insert runs on the caller's
 * SqlTransaction, while Delete, Update, the lookups and the list methods each use a connection
 * string. GetParameters is the single mapping from StockBookInfo to the 22 SQL parameters that
 * Insert and Update share. The unpaged list appends caller-written filter and order text to a
 * fixed SELECT, and the paged list and count pass the same text to the paging procedure or a COUNT
 * query.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods
{
    /// <summary>
    /// 库存台账 数据访问层
    /// </summary>
    public class StockBook : DAOBase
    {
        /// <summary>
        /// Prefixed to every wrapped error message; with the class and method names appended, an
        /// insert failure reads "DAL.StockBook.StockBook.Insert(...):" followed by the original
        /// message.
        /// </summary>
        private const string CODE_PATH = "DAL.StockBook.";

        /// <summary>
        /// 表前缀
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Columns and placeholders line up one to one in the same order; RID is not listed, so its
        /// value comes from the table definition rather than from the entity.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " +
                                    Tb_Prefix +
                                    "ChargeItem_Stock_Book(" +
                                    "Stock_ID," +
                                    "Storage_Code," +
                                    "Storage_Name," +
                                    "Item_Code," +
                                    "Item_Name," +
                                    "Unit," +
                                    "Price," +
                                    "This_Quantity," +
                                    "Pre_Quantity," +
                                    "After_Quantity," +
                                    "Amount," +
                                    "Direction," +
                                    "Class_Code," +
                                    "Class_Name," +
                                    "Biz_No," +
                                    "Operate_Date," +
                                    "Operator_Code," +
                                    "Operator_Name," +
                                    "Shop_Code," +
                                    "Shop_Name," +
                                    "Remark" +
                                    ")VALUES(" +
                                    "@Stock_ID," +
                                    "@Storage_Code," +
                                    "@Storage_Name," +
                                    "@Item_Code," +
                                    "@Item_Name," +
                                    "@Unit," +
                                    "@Price," +
                                    "@This_Quantity," +
                                    "@Pre_Quantity," +
                                    "@After_Quantity," +
                                    "@Amount," +
                                    "@Direction," +
                                    "@Class_Code," +
                                    "@Class_Name," +
                                    "@Biz_No," +
                                    "@Operate_Date," +
                                    "@Operator_Code," +
                                    "@Operator_Name," +
                                    "@Shop_Code," +
                                    "@Shop_Name," +
                                    "@Remark" +
                                    ")";

        private string SQL_DELETE = "DELETE FROM " +
                                    Tb_Prefix +
                                    "ChargeItem_Stock_Book WHERE RID=@RID";
        /// <summary>
        /// Sets every column except RID from the entity, so a field the caller left empty
        /// overwrites the stored value rather than keeping it.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " +
                                    Tb_Prefix +
                                    "ChargeItem_Stock_Book SET " +
                                    "Stock_ID=@Stock_ID," +
                                    "Storage_Code=@Storage_Code," +
                                    "Storage_Name=@Storage_Name," +
                                    "Item_Code=@Item_Code," +
                                    "Item_Name=@Item_Name," +
                                    "Unit=@Unit," +
                                    "Price=@Price," +
                                    "This_Quantity=@This_Quantity," +
                                    "Pre_Quantity=@Pre_Quantity," +
                                    "After_Quantity=@After_Quantity," +
                                    "Amount=@Amount," +
                                    "Direction=@Direction," +
                                    "Class_Code=@Class_Code," +
                                    "Class_Name=@Class_Name," +
                                    "Biz_No=@Biz_No," +
                                    "Operate_Date=@Operate_Date," +
                                    "Operator_Code=@Operator_Code," +
                                    "Operator_Name=@Operator_Name," +
                                    "Shop_Code=@Shop_Code," +
                                    "Shop_Name=@Shop_Name," +
                                    "Remark=@Remark WHERE " +

                                    "RID=@RID" +
                                        "";
        /// <summary>
        /// Same text as SQL_EXISTS_BY_ID; both select the whole row by RID, one to map it and one
        /// only to test presence.
        /// </summary>
        private string SQL_GETENTITY = "SELECT * FROM " +
                                        Tb_Prefix +
                                        "ChargeItem_Stock_Book WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " +
                                          Tb_Prefix +
                                          "ChargeItem_Stock_Book WHERE RID=@RID";
        /// <summary>
        /// The name lookup filters on Storage_Name, the storage location's name, not on the item
        /// name.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " +
                                       Tb_Prefix +
                                       "ChargeItem_Stock_Book WHERE Storage_Name=@Storage_Name";
        /// <summary>
        /// Plain table query; the unpaged GetDataList appends its WHERE and ORDER BY text to this.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Stock_Book";
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Stock_Book";

        /// <summary>
        /// The same paging procedure name the stock class builds from the same prefix.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Written by Insert and Update and passed by the unpaged GetDataList; Delete, the lookups
        /// and the paged list declare local arrays that hide it.
        /// </summary>
        SqlParameter[] parms;

        /// <summary>
        /// 添加对象(支持事务操作)
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool Insert(StockBookInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs on the caller's transaction so the ledger row commits or rolls back
                // together with the stock change; unlike Stock.Insert, no generated ID is
                // returned.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.Insert(...):" + e.Message);
            }
        }

        /// <summary>
        /// 删除指定Key对象
        /// </summary>
        /// <returns></returns>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Returns false when no row has this RID; the delete runs on its own connection,
                // outside any transaction.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.Delete(...):" + e.Message);
            }
        }

        /// <summary>
        /// 保存更改（根据主键修改实体信息）
        /// </summary>
        /// <returns></returns>
        public bool Update(StockBookInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Runs on DBConfig.ConnectionString, not a transaction, even though Insert takes
                // one; no row with entity.RID gives false.
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.Update(...):" + e.Message);
            }
        }

        /// <summary>
        /// 判断对象是否存在 (根据ID)
        /// </summary>
        /// <returns></returns>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Any returned row means the RID exists; only the first row is read before the
                // reader is closed.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.ExistsByID(...):" + e.Message);
            }
        }

        /// <summary>
        /// 判断对象是否存在 (根据名称)
        /// </summary>
        /// <returns></returns>
        public bool ExistsByName(string storage_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
                                                        SQLHelper.MakeInParam("@Storage_Name", SqlDbType.VarChar, storage_Name)
                                                        };
                // Matches the exact Storage_Name; several ledger rows can share one storage, so
                // true only means at least one row exists.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read())
                {
                    exists = true;
                }
                reader.Close();
                return exists;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.ExistsByName(...):" + e.Message);
            }
        }

        /// <summary>
        /// rID指定对象的实体
        /// </summary>
        /// <returns>StockBookInfo</returns>
        public StockBookInfo GetEntity(int rID)
        {
            // Created up front, so an unknown RID returns a StockBookInfo left as its constructor
            // made it instead of null.
            StockBookInfo entity = new StockBookInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.Stock_ID = Convert.ToInt32(reader["Stock_ID"]);
                    entity.Storage_Code = reader["Storage_Code"].ToString();
                    entity.Storage_Name = reader["Storage_Name"].ToString();
                    entity.Item_Code = reader["Item_Code"].ToString();
                    entity.Item_Name = reader["Item_Name"].ToString();
                    entity.Unit = reader["Unit"].ToString();
                    // Convert.ToDecimal and Convert.ToDateTime throw on DBNull, so a null Price,
                    // quantity, Amount or Operate_Date ends in the wrapped exception rather than a
                    // default value.
                    entity.Price = Convert.ToDecimal(reader["Price"]);
                    entity.This_Quantity = Convert.ToDecimal(reader["This_Quantity"]);
                    entity.Pre_Quantity = Convert.ToDecimal(reader["Pre_Quantity"]);
                    entity.After_Quantity = Convert.ToDecimal(reader["After_Quantity"]);
                    entity.Amount = Convert.ToDecimal(reader["Amount"]);
                    entity.Direction = reader["Direction"].ToString();
                    entity.Class_Code = reader["Class_Code"].ToString();
                    entity.Class_Name = reader["Class_Name"].ToString();
                    entity.Biz_No = reader["Biz_No"].ToString();
                    entity.Operate_Date = Convert.ToDateTime(reader["Operate_Date"]);
                    entity.Operator_Code = reader["Operator_Code"].ToString();
                    entity.Operator_Name = reader["Operator_Name"].ToString();
                    entity.Shop_Code = reader["Shop_Code"].ToString();
                    entity.Shop_Name = reader["Shop_Name"].ToString();
                    entity.Remark = reader["Remark"].ToString();

                }
                reader.Close();
                return entity;
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.GetEntity(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取记录集
        /// </summary>
        /// <returns>DataTable</returns>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, so it skips both the prefix checks and the WHERE clause
            // below.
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
            // Example: filter "Shop_Code = 'S1'" and orderBy "Operate_Date DESC" give "SELECT *
            // FROM <prefix>ChargeItem_Stock_Book WHERE 1=1 AND Shop_Code = 'S1' ORDER BY
            // Operate_Date DESC".
            string cmdText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                cmdText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText += " ORDER BY " + orderBy;
            }

            try
            {
                // Passes the shared parms field, which holds whatever an earlier Insert or Update
                // on this instance set, or null.
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 获取记录集[分页]
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="sqlFilter">sqlFilter[不包含where]</param>
        /// <param name="orderBy">orderBy[不包含order by]</param>
        /// <returns>DataTable</returns>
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

            // Pages the ledger table directly by name with RID as the key column; the filter goes
            // without WHERE and orderBy without ORDER BY, as the parameter docs state.
            SqlParameter[] parms = new SqlParameter[] {
                                             SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, Tb_Prefix + "ChargeItem_Stock_Book"),
                                             SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                                             SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
                                             SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                                             SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                                             SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
                                             };
            try
            {
                // Uses ConnectionString from DAOBase, not DBConfig.ConnectionString, which the
                // single-row methods use.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataList(...):" + e.Message);
            }
        }
        /// <summary>
        /// 获取记录集数量[不分页]
        /// </summary>
        /// <param name="sqlFilter">sqlFilter[不包含where]</param>
        /// <returns>int</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Inside the try block, so a rejected prefix is rethrown with the method-path
                // prefix added to its message.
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
                    // An empty filter leaves no WHERE at all, so the count covers the whole table.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Example: filter "Item_Code = 'A1'" gives "SELECT COUNT(*) FROM
                // <prefix>ChargeItem_Stock_Book WHERE Item_Code = 'A1'".
                string cmdTxt = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, which matches the direct cast.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdTxt);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "StockBook.GetDataListCnt(...):" + e.Message);
            }
        }


        private SqlParameter[] GetParameters(StockBookInfo entity)
        {
            SqlParameter[] parms = new SqlParameter[]{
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
            return parms;
        }

        /// <summary>
        /// 获取主键参数
        /// </summary>
        /// <returns>key</returns>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Single RID parameter shared by Delete, ExistsByID and GetEntity.
            SqlParameter[] parms = new SqlParameter[]{
                                                    SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
                                        };
            return parms;
        }
    }
}
