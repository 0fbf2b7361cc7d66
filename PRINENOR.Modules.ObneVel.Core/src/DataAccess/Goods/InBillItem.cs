/*
 * Reads and writes rows of the stock-in item table, each tied to a master bill row through
 * MasterID, and reports on them joined with their master. Single-row calls bind their values
 * through SqlParameters built by GetParameters or GetKeyParameter. The list, count and total calls
 * append a caller-supplied SQL filter and order text to one fixed join query. Every SQL string is
 * composed when an instance is created, using the table prefix from DBConfig. Any database or
 * conversion error is rethrown as a plain Exception that carries only the class path, the method
 * name and the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Goods {
    public class InBillItem : DAOBase {
        private const string CODE_PATH = "DAL.InBillItem.";
        /// <summary>
        /// Copied from DBConfig once, when the type initializes. The instance SQL strings below are
        /// concatenated from this copy, so later changes to DBConfig.Tb_Prefix do not reach them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_In_Items(MasterID,Item_Type,Item_Category,Item_Code,Item_Name,Input_Code,Unit,Price,Quantity,Amount)" +
                                                    "VALUES(@MasterID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Input_Code,@Unit,@Price,@Quantity,@Amount)";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_In_Items WHERE RID=@RID";

        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_In_Items SET MasterID=@MasterID,Item_Type=@Item_Type,Item_Category=@Item_Category,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code," +
                                                    "Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount WHERE RID=@RID";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Items WHERE RID=@RID";

        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Items WHERE RID=@RID";

        /// <summary>
        /// Matches Item_Name as the database collation compares it, so any one of several rows with
        /// that name makes ExistsByName true.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Items WHERE Item_Name=@Item_Name";

        /// <summary>
        /// Projects every master column except its RID, then every item column. The only RID in the
        /// result is therefore the item's, which is the key the paged call names and the column
        /// GetTotalAmount's derived table exposes.
        /// </summary>
        private string SQL_GETLIST = "SELECT m.Bill_No,m.Out_Bill_No,m.Invoice_No,m.Storage_Code,m.Storage_Name,m.In_Class_Code,m.In_Class_Name,m.Supplier_Code,m.Supplier_Name,m.Supplier_Type,m.Register_Code,m.Register_Name,m.Register_Date,m.Checker_Code,m.Checker_Name,m.Check_Date,m.Bill_Amount,m.Print_Count,m.Last_Print_Date,m.Status,m.Remark,m.Shop_Code,m.Shop_Name,i.* " +
                                    "FROM " + Tb_Prefix + "ChargeItem_In_Master m INNER JOIN " + Tb_Prefix + "ChargeItem_In_Items i ON m.RID=i.MasterID";

        /// <summary>
        /// Uses the same join as SQL_GETLIST, so with the same filter the count matches the number
        /// of rows GetDataList returns.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_In_Master m INNER JOIN " + Tb_Prefix + "ChargeItem_In_Items i ON m.RID=i.MasterID";

        /// <summary>
        /// GetTotalAmount replaces {0} with the list query wrapped as a derived table.
        /// </summary>
        private string SQL_GET_TOTALAMOUNT = "SELECT SUM(Amount) AS TotalAmount,SUM(Quantity) AS TotalQuantity FROM {0}";

        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Shared by all calls on one instance. Insert and Update store their parameter arrays
        /// here, and the non-paged GetDataList passes whatever it holds along with its query.
        /// </summary>
        private SqlParameter[] parms;

        #region "v1.0"
        /// <summary>
        /// Runs on the caller's transaction and its connection, so the row persists only if the
        /// caller commits. Returns true when at least one row was inserted.
        /// </summary>
        public bool Insert(BillItemInfo entity, SqlTransaction trans) {
            try {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0 ? true : false;
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region v2.0

        /// <summary>
        /// Removes one row by key on its own connection; false means no row had that RID.
        /// </summary>
        public bool Delete(int rID) {
            try {
                SqlParameter[] parameters = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parameters);
                return rowsAffected > 0 ? true : false;
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Overwrites every column except RID in the row whose RID equals entity.RID; false means
        /// no row had that key.
        /// </summary>
        public bool Update(BillItemInfo entity) {
            try {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return rowsAffected > 0 ? true : false;
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Returns true as soon as the reader yields a first row; the reader is closed before the
        /// result is returned.
        /// </summary>
        public bool ExistsByID(int rID) {
            bool result = false;
            try {
                SqlParameter[] parameters = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parameters);
                if (reader.Read()) {
                    result = true;
                }
                reader.Close();
                return result;
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string item_Name) {
            bool result = false;
            try {
                SqlParameter[] parameters = new SqlParameter[] { SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar, item_Name) };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parameters);
                if (reader.Read()) {
                    result = true;
                }
                reader.Close();
                return result;
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Always returns an object. When no row has this RID, the result is a new BillItemInfo
        /// with its default values, so use ExistsByID to tell a miss from a hit.
        /// </summary>
        public BillItemInfo GetEntity(int rID) {
            BillItemInfo result = new BillItemInfo();
            try {
                SqlParameter[] parameters = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parameters);
                if (reader.Read()) {
                    // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so a NULL in a
                    // numeric column surfaces as the wrapped exception below rather than as zero.
                    result.RID = Convert.ToInt32(reader["RID"]);
                    result.MasterID = Convert.ToInt32(reader["MasterID"]);
                    result.Item_Type = reader["Item_Type"].ToString();//商品类别
                    result.Item_Category = reader["Item_Category"].ToString();//物品分类
                    result.Item_Code = reader["Item_Code"].ToString();//物品编码
                    result.Item_Name = reader["Item_Name"].ToString();//物品名称
                    result.Input_Code = reader["Input_Code"].ToString();//输入码
                    result.Unit = reader["Unit"].ToString();//计量单位
                    result.Price = Convert.ToDecimal(reader["Price"]);//单价
                    result.Quantity = Convert.ToDecimal(reader["Quantity"]);//数量
                    result.Amount = Convert.ToDecimal(reader["Amount"]);//金额
                }
                reader.Close();
                return result;
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds the join query as text: a non-empty filter follows WHERE 1=1 AND, and orderBy
        /// follows ORDER BY verbatim. For example, filter "m.Bill_No='B1'" with order "i.RID"
        /// yields "... WHERE 1=1 AND m.Bill_No='B1' ORDER BY i.RID".
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy) {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            // The filter is trimmed and upper-cased only for this check, so " where x=1" is
            // rejected too; the untouched original is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND")) {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string _sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter)) {
                // The filter runs against the join itself, so columns present in both tables, such
                // as RID, need the m. or i. alias.
                _sql = _sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy)) {
                _sql = _sql + " ORDER BY " + orderBy;
            }
            try {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, _sql, parms);
                return ds.Tables[0];
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Paging is done by the stored procedure named in PRO_GETLIST. It receives the list query
        /// in parentheses as the table, the raw filter and orderBy, RID as the key field, and the
        /// page index and size unchanged. The first result table is returned.
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND")) {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            string _tableName = "(" + SQL_GETLIST + ")";
            SqlParameter[] spe = new SqlParameter[] {
                SQLHelper.MakeInParam("@TableName", SqlDbType.VarChar, _tableName),
                SQLHelper.MakeInParam("@SqlFilter", SqlDbType.VarChar, sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName", SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy", SqlDbType.VarChar, orderBy),
                SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
                SQLHelper.MakeInParam("@PageSize", SqlDbType.Int, pageSize)
            };
            try {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, spe);
                return ds.Tables[0];
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Counts the joined rows. Here the filter is prefixed with a bare WHERE, so an empty
        /// filter counts every item row that has a master.
        /// </summary>
        public int GetDataListCnt(string sqlFilter) {
            try {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND")) {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }
                if (!string.IsNullOrEmpty(sqlFilter)) {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string _sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // SQL Server returns COUNT(*) as an int, and this cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, _sql);
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.GetDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// Builds all eleven parameters for both Insert and Update; their order does not matter
        /// because the text commands bind parameters by name.
        /// </summary>
        private SqlParameter[] GetParameters(BillItemInfo entity) {
            return new SqlParameter[] {
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                    SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
                    SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
                    SQLHelper.MakeInParam("@Item_Category",SqlDbType.VarChar,entity.Item_Category),
                    SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                    SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                    SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code),
                    SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                    SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
                    SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
                    SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount)
                };
        }

        private SqlParameter[] GetKeyParameter(int rID) {
            return new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };
        }

        /// <summary>
        /// 获取合计金额(Sum)
        /// </summary>
        public void GetTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity) {
            // The outputs start at zero and keep that value when the sums are NULL, which SUM
            // yields when no row matches the filter.
            totalAmount = 0.0M;
            totalQuantity = 0;
            try {
                sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (sqlFilterUpper.StartsWith("AND")) {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter)) {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // Overwrites the field with the formatted query. The result has no {0} left, so
                // later calls format it again into the same text.
                SQL_GET_TOTALAMOUNT = string.Format(SQL_GET_TOTALAMOUNT, "(" + SQL_GETLIST + ") as t");
                // The filter applies to the derived table t, so it names the output columns
                // without the m. or i. aliases.
                string _sql = SQL_GET_TOTALAMOUNT + " " + sqlFilter;

                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, _sql);
                if (reader.Read()) {
                    if (reader["TotalAmount"] != null && reader["TotalAmount"] != DBNull.Value) {
                        totalAmount = Convert.ToDecimal(reader["TotalAmount"]);
                    }
                    if (reader["TotalQuantity"] != null && reader["TotalQuantity"] != DBNull.Value) {
                        // Convert.ToInt32 rounds a decimal sum to the nearest integer, with ties
                        // going to even. For example, quantities 1.5 and 1.0 sum to 2.5, which
                        // gives 2.
                        totalQuantity = Convert.ToInt32(reader["TotalQuantity"]);
                    }
                }
                reader.Close();
            } catch (Exception ex) {
                throw new Exception(CODE_PATH + "InBillItem.GetTotalAmount(...):" + ex.Message);
            }
        }
        #endregion
    }
}
