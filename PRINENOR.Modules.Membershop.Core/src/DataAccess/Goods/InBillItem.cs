/*
 * Maintains bill item rows in the prefixed ChargeItem_In_Items table for BillItemInfo entities;
 * each row is linked by MasterID to a header row in ChargeItem_In_Master. Single-row commands are
 * parameterized. The list, count, paging and totals queries all wrap SQL_GETLIST, an inner join of
 * items to headers, as a derived table, so a caller's filter can name header and item columns
 * alike. Insert runs in the caller's transaction and returns the new item RID. GetTotalAmount sums
 * Amount and Quantity over the same filtered set. Errors are rethrown as new exceptions prefixed
 * with the literal class and method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Goods;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Goods
{
    public class InBillItem : DAOBase
    {
        private const string CODE_PATH = "DAL.InBillItem.";
        /// <summary>
        /// Static, so it is set before the instance SQL strings that concatenate it are
        /// initialized.
        /// </summary>
        private static string Tb_Prefix = PRINENOR.Modules.Membershop.Core.Config.DBConfig.Tb_Prefix;


        #region SQL
        #region 增
        /// <summary>
        /// Inserts without RID and returns SCOPE_IDENTITY() in the same batch; an item whose
        /// MasterID matches no header row never appears in the list queries, which use an inner
        /// join.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_In_Items(MasterID,Item_Type,Item_Category,Item_Code,Item_Name,Input_Code,Item_SpecCode,Item_Spec,Unit,Price,Quantity,Amount)"
            + "VALUES(@MasterID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Input_Code,@Item_SpecCode,@Item_Spec,@Unit,@Price,@Quantity,@Amount);SELECT SCOPE_IDENTITY() AS ID";
        #endregion

        #region 删
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_In_Items WHERE RID=@RID";
        #endregion

        #region 改
        /// <summary>
        /// Rows are matched by RID, which is not in the SET list; MasterID is, so an update can
        /// move an item to another header.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_In_Items SET "
            + " MasterID=@MasterID,Item_Type=@Item_Type,Item_Category=@Item_Category,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,Item_SpecCode=@Item_SpecCode,Item_Spec=@Item_Spec,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount"
            + " WHERE RID=@RID";
        #endregion

        #region 查
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Items WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Items WHERE RID=@RID";
        /// <summary>
        /// Looks up by Item_Name across all bills, not within one MasterID.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_In_Items WHERE Item_Name=@Item_Name";
        /// <summary>
        /// Only the listed header columns come from m, and i.* supplies the item columns, so RID,
        /// MasterID, Amount and Quantity in T are the item's own; the whole join is aliased T so it
        /// can be wrapped again as a derived table.
        /// </summary>
        private string SQL_GETLIST = "SELECT * FROM("
            + "SELECT m.Bill_No,m.Out_Bill_No,m.Invoice_No,m.Storage_Code,m.Storage_Name,m.In_Class_Code,m.In_Class_Name,m.Supplier_Code,m.Supplier_Name,m.Supplier_Type"
            + ",m.Register_Code,m.Register_Name,m.Register_Date,m.Checker_Code,m.Checker_Name,m.Check_Date,m.Bill_Amount,m.Print_Count,m.Last_Print_Date,m.Status,m.Remark,m.Shop_Code,m.Shop_Name"
            + ",i.* FROM " + Tb_Prefix + "ChargeItem_In_Master m INNER JOIN " + Tb_Prefix + "ChargeItem_In_Items i ON m.RID=i.MasterID) AS T";
        /// <summary>
        /// GetDataListCnt fills {0} into a local string, leaving this field unchanged.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        /// <summary>
        /// GetTotalAmount overwrites this field with its formatted text; later calls format a
        /// string with no {0} left, so the SQL stays the same as long as SQL_GETLIST contains no
        /// braces.
        /// </summary>
        private string SQL_GET_TOTALAMOUNT = "SELECT SUM(Amount) AS TotalAmount,SUM(Quantity) AS TotalQuantity FROM {0}";

        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion
        #endregion

        /// <summary>
        /// Set by Insert and Update; the other methods use local arrays of the same name.
        /// </summary>
        private SqlParameter[] parms;

        #region 增
        public bool Insert(BillItemInfo entity, SqlTransaction trans, out int itemID)
        {
            itemID = 0;
            try
            {
                parms = this.GetParameters(entity);
                // Runs on trans, so the insert belongs to the caller's transaction; for example,
                // an identity of 15 sets itemID to 15, while a null or non-positive scalar leaves
                // itemID at 0 and the method still returns true.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    itemID = int.Parse(insertedID.ToString());
                }
                return true;
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.Insert(...):" + ex.Message); }
        }
        #endregion

        #region 删
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                // Deletes one item by RID on its own connection, outside any transaction; the
                // header row, including its Bill_Amount, is not touched here.
                int iReturn = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return iReturn > 0 ? true : false;
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.Delete(...):" + ex.Message); }
        }
        #endregion

        #region 改
        public bool Update(BillItemInfo entity)
        {
            try
            {
                parms = this.GetParameters(entity);
                int iReturn = SQLHelper.ExecuteNonQuery(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return iReturn > 0 ? true : false;
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.Update(...):" + ex.Message); }
        }
        #endregion

        #region 查
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Any returned row means an item with that RID exists.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close(); return exists;
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.ExistsByID(...):" + ex.Message); }
        }

        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms ={
                    SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)
                };
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close(); return exists;
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.ExistsByName(...):" + ex.Message); }
        }

        public BillItemInfo GetEntity(int rID)
        {
            // Returned unfilled when no row matches rID, so a miss gives a default entity, not
            // null.
            BillItemInfo entity = new BillItemInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // A DBNull in RID, MasterID, Price, Quantity or Amount throws from Convert and
                    // is wrapped; DBNull text columns become empty strings.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    entity.Item_Type = dr["Item_Type"].ToString();
                    entity.Item_Category = dr["Item_Category"].ToString();
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
                    entity.Input_Code = dr["Input_Code"].ToString();
                    entity.Item_SpecCode = dr["Item_SpecCode"].ToString();
                    entity.Item_Spec = dr["Item_Spec"].ToString();
                    entity.Unit = dr["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(dr["Price"]);
                    entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    entity.Amount = Convert.ToDecimal(dr["Amount"]);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.GetEntity(...):" + ex.Message); }
        }

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null becomes empty so the prefix checks and the IsNullOrEmpty test below work; a
            // filter starting with WHERE or AND after trimming and upper-casing is rejected before
            // the try, so that error has no prefix.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND"))
            { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string sql = SQL_GETLIST;
            // The filter applies outside the derived table; for example, Bill_No='A1' AND
            // MasterID=3 yields SELECT * FROM(...) AS T WHERE 1=1 AND Bill_No='A1' AND MasterID=3,
            // so header and item columns can be mixed.
            if (!string.IsNullOrEmpty(sqlFilter))
            { sql += " WHERE 1=1 AND " + sqlFilter; }
            if (!string.IsNullOrEmpty(orderBy))
            { sql += " ORDER BY " + orderBy; }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.GetDataList(...):" + ex.Message); }
        }

        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND"))
            { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The whole join is passed as @TableName in parentheses, with RID, here the item's
            // RID, as @KeyFieldName.
            string tablename = "(" + SQL_GETLIST + ")";
            SqlParameter[] parms ={
                SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tablename),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {
                // Uses the inherited ConnectionString, unlike the other methods, which read
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.GetDataList(...):" + ex.Message); }
        }

        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND"))
                { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
                // Validation sits inside the try here, so its messages are wrapped with the method
                // prefix too.
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // For example, filter MasterID=3 gives SELECT COUNT(*) FROM ((SELECT ...) AS T) as
                // t WHERE MasterID=3, which counts joined item rows; the (int) cast relies on
                // COUNT(*) returning int.
                string sql = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t") + " " + sqlFilter;

                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.GetDataListCnt(...):" + ex.Message); }
        }
        #endregion

        #region Get SqlParameters
        private SqlParameter[] GetParameters(BillItemInfo entity)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
                SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
                SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
                SQLHelper.MakeInParam("@Item_Category",SqlDbType.VarChar,entity.Item_Category),
                SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
                SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code),
                SQLHelper.MakeInParam("@Item_SpecCode",SqlDbType.VarChar,entity.Item_SpecCode),
                SQLHelper.MakeInParam("@Item_Spec",SqlDbType.VarChar,entity.Item_Spec),
                SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
                SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
                SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
                SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount)
            };
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[] {
                SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
        }
        #endregion

        /// <summary>
        /// Sums Amount and Quantity over the same filtered join as GetDataList; both outputs stay 0
        /// when no rows match, because SUM over no rows returns NULL, which the DBNull checks skip.
        /// </summary>
        public void GetTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            totalAmount = 0.0M;
            totalQuantity = 0;
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND"))
                { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;
                }
                // The wrapped form is ... FROM ((SELECT ...) AS T) as t, and the WHERE clause
                // built above is appended after it.
                SQL_GET_TOTALAMOUNT = string.Format(SQL_GET_TOTALAMOUNT, "(" + SQL_GETLIST + ") as t");
                string sql = SQL_GET_TOTALAMOUNT + " " + sqlFilter;
                SqlDataReader dr = SQLHelper.ExecuteReader(PRINENOR.Modules.Membershop.Core.Config.DBConfig.ConnectionString, CommandType.Text, sql);
                if (dr.Read())
                {
                    if (dr["TotalAmount"] != null && dr["TotalAmount"] != DBNull.Value)
                    {
                        totalAmount = Convert.ToDecimal(dr["TotalAmount"]);
                    }
                    if (dr["TotalQuantity"] != null && dr["TotalQuantity"] != DBNull.Value)
                    {
                        // Convert.ToInt32 rounds a fractional decimal sum to the nearest integer,
                        // with halves going to even, so 2.5 gives 2 and 3.5 gives 4; a sum outside
                        // int range throws an OverflowException that gets wrapped.
                        totalQuantity = Convert.ToInt32(dr["TotalQuantity"]);
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            { throw new Exception("DAL.InBillItem.InBillItem.GetTotalAmount(...):" + ex.Message); }
        }
    }
}
