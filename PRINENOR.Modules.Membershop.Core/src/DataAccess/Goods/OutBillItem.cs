/*
 * Reads and writes the line items of outbound stock bills in the prefixed ChargeItem_Out_Items
 * table through SQLHelper, using SQL text built once per instance from the configured table
 * prefix. Single-row writes bind every entity field as a typed parameter. Insert runs inside the
 * caller's transaction and reads back the new identity, while Delete and Update open their own
 * connection. The list, count, paging and total queries all read a join of each item with its
 * master bill, wrapped as a derived table so that caller filters and sort clauses can use the
 * joined column names. Every failure is rethrown as a plain Exception whose message starts with
 * CODE_PATH, so only the message text of the original error survives.
 */
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using System;
using System.Data;
using System.Data.SqlClient;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    /// <summary>
    /// 数据访问类:出库单明细
    /// </summary>
    public class OutBillItem : DAOBase
    {
        //实体文件路径
        private const string CODE_PATH = "DAL.OutBillItem.";

        public OutBillItem()
        { }

        /// <summary>
        /// The prefix is read once when the type initializes, before any instance exists, so every
        /// SQL string below embeds the same prefix and a later change to DBConfig.Tb_Prefix is not
        /// picked up.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// The trailing SELECT SCOPE_IDENTITY() returns the identity generated by this INSERT in
        /// the same scope, and Insert reads that value as the new item RID.
        /// </summary>
        private string SQL_INSERT = string.Concat("INSERT INTO ", Tb_Prefix, "ChargeItem_Out_Items(MasterID,Item_Type,Item_Category,Item_Code,Item_Name,Input_Code,Item_SpecCode,Item_Spec,Unit,Price,Quantity,Amount)VALUES(@MasterID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Input_Code,@Item_SpecCode,@Item_Spec,@Unit,@Price,@Quantity,@Amount);SELECT SCOPE_IDENTITY() AS ID");
        private string SQL_DELETE = string.Concat("DELETE FROM ", Tb_Prefix, "ChargeItem_Out_Items WHERE RID=@RID");
        private string SQL_UPDATE = string.Concat("UPDATE ", Tb_Prefix, "ChargeItem_Out_Items SET MasterID=@MasterID,Item_Type=@Item_Type,Item_Category=@Item_Category,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,Item_SpecCode=@Item_SpecCode,Item_Spec=@Item_Spec,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount WHERE RID=@RID");
        private string SQL_GETENTITY = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeItem_Out_Items WHERE RID=@RID");
        /// <summary>
        /// This is the same text as SQL_GETENTITY, but ExistsByID only asks whether any row comes
        /// back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeItem_Out_Items WHERE RID=@RID");
        /// <summary>
        /// This matches Item_Name exactly across the items of every bill, not within one master
        /// bill.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = string.Concat("SELECT * FROM ", Tb_Prefix, "ChargeItem_Out_Items WHERE Item_Name=@Item_Name");
        /// <summary>
        /// The inner join keeps only items that have a master row. Master columns are listed one by
        /// one and item columns come through i.*, so RID and MasterID in T are the item's own
        /// values, which gives the pager a unique key.
        /// </summary>
        private string SQL_GETLIST = string.Concat("SELECT * FROM (SELECT m.Bill_No,m.In_Bill_No,m.Storage_Code,m.Storage_Name,m.Out_Class_Code,m.Out_Class_Name,m.Receiver_Code,m.Receiver_Name,m.Receiver_Type,m.Register_Code,m.Register_Name,m.Register_Date,m.Checker_Code,m.Checker_Name,m.Check_Date,m.Bill_Amount,m.Print_Count,m.Last_Print_Date,m.Status,m.Remark,m.Shop_Code,m.Shop_Name,i.* FROM ", Tb_Prefix, "ChargeItem_Out_Master m INNER JOIN ", Tb_Prefix, "ChargeItem_Out_Items i ON m.RID=i.MasterID) AS T");
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";
        /// <summary>
        /// The {0} is filled with the wrapped join on the first GetTotalAmount call, and the result
        /// is written back into this field.
        /// </summary>
        private string SQL_GET_TOTALAMOUNT = "SELECT SUM(Amount) AS TotalAmount,SUM(Quantity) AS TotalQuantity FROM {0}";
        private string PRO_GETLIST = string.Concat(Tb_Prefix, "Pager201301");
        /// <summary>
        /// Insert and Update overwrite this field on every call. The other methods declare a local
        /// of the same name instead.
        /// </summary>
        private SqlParameter[] parms;

        /// <summary>
        /// 增加一条数据
        /// </summary>
        public bool Insert(BillItemInfo entity, SqlTransaction trans, out int itemID)
        {
            // An out parameter must be assigned on every path; itemID stays 0 unless the scalar
            // comes back positive.
            itemID = 0;
            try
            {
                // The array includes @RID, but the INSERT text never references it.
                parms = GetParameters(entity);

                // The statement runs on the transaction's connection, so this row commits or rolls
                // back together with the caller's other work on that transaction.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // SCOPE_IDENTITY yields a numeric value. For example, a scalar of 57 passes the
                // check and int.Parse("57") sets itemID to 57.
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    itemID = int.Parse(insertedID.ToString());
                }
                // The method returns true whenever the statement ran without an exception, even if
                // no identity was read, so callers must check itemID to get the new key.
                return true;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.Insert(...):" + ex.Message); }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                // This runs on its own connection, outside any transaction. The result is the
                // count of affected rows, so an RID with no row gives false rather than an error.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.Delete(...):" + ex.Message); }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(BillItemInfo entity)
        {
            try
            {
                // The UPDATE matches on entity.RID and overwrites every column, MasterID included,
                // so the entity must be fully populated. Blank fields are written as they stand.
                parms = GetParameters(entity);

                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // Zero affected rows, for example an RID that does not exist, returns false.
                return result > 0 ? true : false;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.Update(...):" + ex.Message); }
        }

        /// <summary>
        /// 是否存在该记录
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Only the first Read matters: any returned row means the RID exists.
                if (reader.Read()) { result = true; }
                reader.Close();
                return result;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.ExistsByID(...):" + ex.Message); }
        }

        public bool ExistsByName(string item_Name)
        {
            bool result = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name)
				};

                // The name is bound as a VarChar parameter and matched with plain equality.
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (reader.Read()) { result = true; }
                reader.Close();
                return result;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.ExistsByName(...):" + ex.Message); }
        }

        /// <summary>
        /// 获取实体信息
        /// </summary>
        public BillItemInfo GetEntity(int rID)
        {
            // The entity is created before the query. When no row matches it is returned as
            // constructed, never null, so callers cannot tell "missing" apart by a null check.
            BillItemInfo entity = new BillItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so RID, MasterID,
                    // Price, Quantity and Amount must not be NULL. The text columns turn DBNull
                    // into an empty string through ToString.
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.MasterID = Convert.ToInt32(reader["MasterID"]);
                    entity.Item_Type = reader["Item_Type"].ToString();
                    entity.Item_Category = reader["Item_Category"].ToString();
                    entity.Item_Code = reader["Item_Code"].ToString();
                    entity.Item_Name = reader["Item_Name"].ToString();
                    entity.Input_Code = reader["Input_Code"].ToString();
                    entity.Item_SpecCode = reader["Item_SpecCode"].ToString();
                    entity.Item_Spec = reader["Item_Spec"].ToString();
                    entity.Unit = reader["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(reader["Price"]);
                    entity.Quantity = Convert.ToDecimal(reader["Quantity"]);
                    entity.Amount = Convert.ToDecimal(reader["Amount"]);
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.GetEntity(...):" + ex.Message); }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // The keyword check runs on a trimmed, upper-cased copy, so "  where Status='1'" is
            // rejected, but the text appended later is the caller's original.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Because "1=1 AND" comes first, the filter must be a bare condition. For example,
                // Status='1' with orderBy "RID DESC" gives "...) AS T WHERE 1=1 AND Status='1'
                // ORDER BY RID DESC".
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended verbatim and may name any column of T.
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.GetDataList(...):" + ex.Message); }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy, SqlTransaction trans)
        {
            // This overload builds the same SQL but reads on the caller's transaction, so it sees
            // rows already written on that transaction before commit.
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
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(trans, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.GetDataList(...):" + ex.Message); }
        }

        /// <summary>
        /// 获取列表
        /// </summary>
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
            // The parenthesised join is passed as @TableName, so the paging procedure receives a
            // derived table instead of a table name. The key field RID is the item RID.
            string tbName = "(" + SQL_GETLIST + ")";

            // The filter goes in without WHERE, and orderBy is passed even when it is null or
            // empty.
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, tbName),
					SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar, "RID"),
					SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
					SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
					SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
					};

            try
            {
                // This uses the base class's ConnectionString property, not
                // DBConfig.ConnectionString, and calls the prefixed paging procedure.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.GetDataList(...):" + ex.Message); }
        }

        /// <summary>
        /// 获取列表数量
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the filter checks sit inside the try, so their messages reach the caller
                // prefixed with CODE_PATH, unlike in GetDataList.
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
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // For example, the filter Status='1' gives "SELECT COUNT(*) FROM (SELECT * FROM
                // (...) AS T) as t WHERE Status='1'".
                string sql = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t") + " " + sqlFilter;

                // COUNT(*) returns an int, so the unboxing cast matches the scalar's type.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.GetDataListCnt(...):" + ex.Message); }
        }

        #region 内部函数

        /// <summary>
        /// 取得参数
        /// </summary>
        private SqlParameter[] GetParameters(BillItemInfo entity)
        {
            // The array includes @RID so that the same array serves both Insert and Update.
            SqlParameter[] parms = new SqlParameter[]{
							SQLHelper.MakeInParam("@RID", SqlDbType.Int, entity.RID),
							SQLHelper.MakeInParam("@MasterID", SqlDbType.Int, entity.MasterID),
							SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar, entity.Item_Type),
							SQLHelper.MakeInParam("@Item_Category", SqlDbType.VarChar, entity.Item_Category),
							SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar, entity.Item_Code),
							SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, entity.Item_Name),
							SQLHelper.MakeInParam("@Input_Code", SqlDbType.VarChar, entity.Input_Code),
							SQLHelper.MakeInParam("@Item_SpecCode", SqlDbType.VarChar, entity.Item_SpecCode),
							SQLHelper.MakeInParam("@Item_Spec", SqlDbType.VarChar, entity.Item_Spec),
							SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar, entity.Unit),
							SQLHelper.MakeInParam("@Price", SqlDbType.Decimal, entity.Price),
							SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal, entity.Quantity),
							SQLHelper.MakeInParam("@Amount", SqlDbType.Decimal, entity.Amount)
									};

            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID)
					};
            return parms;
        }
        #endregion

        /// <summary>
        /// 获取列表统计数据
        /// </summary>
        public void GetTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            // Both outputs start at zero and stay there when no row is read or a sum is NULL.
            totalAmount = 0.0M;
            totalQuantity = 0;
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
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // The formatted text replaces the template. On later calls on the same instance
                // there is no {0} left, so string.Format returns the text unchanged and the join
                // is not inserted twice.
                SQL_GET_TOTALAMOUNT = string.Format(SQL_GET_TOTALAMOUNT, "(" + SQL_GETLIST + ") as t");

                string sql = SQL_GET_TOTALAMOUNT + " " + sqlFilter;

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, sql);
                if (reader.Read())
                {
                    // SUM over zero matching rows returns NULL, which arrives as DBNull. For
                    // example, a filter that matches nothing leaves 0 and 0.
                    if (reader["TotalAmount"] != null && reader["TotalAmount"] != DBNull.Value)
                    {
                        totalAmount = Convert.ToDecimal(reader["TotalAmount"]);
                    }
                    if (reader["TotalQuantity"] != null && reader["TotalQuantity"] != DBNull.Value)
                    {
                        // Convert.ToInt32 rounds a fractional sum to the nearest integer, with
                        // halves going to the even one: 7.5 becomes 8 and 6.5 becomes 6.
                        totalQuantity = Convert.ToInt32(reader["TotalQuantity"]);
                    }
                }
                reader.Close();
            }
            catch (Exception ex) { throw new Exception(CODE_PATH + "OutBillItem.GetTotalAmount(...):" + ex.Message); }
        }
    }
}
