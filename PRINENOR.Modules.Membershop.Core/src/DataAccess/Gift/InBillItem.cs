/*
 * Reads and writes the line items of gift stock-in bills in the Gift_In_Items table, whose name is
 * prefixed with DBConfig.Tb_Prefix. Lists, counts and totals join those items to their
 * Gift_In_Master header, so each row also carries its bill number, storage, supplier, checker and
 * status. Single-row writes and lookups use parameterised SQL keyed on RID. List, count and total
 * queries append the caller's filter and order text to the joined query, and the paged list passes
 * that query to a stored procedure instead. Only Insert runs inside a caller's transaction; every
 * other method is given a connection string, and failures are rethrown with CODE_PATH and the
 * method name in front of the original message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Gift;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Gift
{
    /// <summary>
    /// The SQL texts are instance fields built from the static Tb_Prefix when an instance is
    /// created; GetTotalAmount rewrites one of them, and Insert and Update overwrite the shared
    /// parms field.
    /// </summary>
    public class InBillItem : DAOBase
    {
        #region Construction
        public InBillItem() { }

        #endregion Construction

        #region Variables
        /// <summary>
        /// Prefix for rethrown messages; an Insert failure reads
        /// DAL.InBillItem.InBillItem.Insert(...): followed by the original message text.
        /// </summary>
        const string CODE_PATH = "DAL.InBillItem.";

        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Gift_In_Items(
										MasterID,Item_Code,Item_Name,Input_Code,Unit,Price,Quantity,Amount
									)
									VALUES(
										@MasterID,@Item_Code,@Item_Name,@Input_Code,@Unit,@Price,@Quantity,
										@Amount
									)";

        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + @"Gift_In_Items WHERE RID=@RID";

        /// <summary>
        /// Overwrites every column, MasterID included, of the row with the given RID, so the entity
        /// must hold the full row and not only the changed fields.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Gift_In_Items SET
										MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Input_Code=@Input_Code,
										Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount
									WHERE RID=@RID";

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + @"Gift_In_Items WHERE RID=@RID";

        /// <summary>
        /// Same text as SQL_GETENTITY; ExistsByID only checks whether a first row comes back.
        /// </summary>
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + @"Gift_In_Items WHERE RID=@RID";

        /// <summary>
        /// Matches the exact item name on any bill, not only within one MasterID.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + @"Gift_In_Items WHERE Item_Name=@Item_Name";


        //2013-01-09 修改：将从表关联到主表以获取主表的Bill_No等相关信息
        private string SQL_GETLIST = @"SELECT * FROM (SELECT m.Bill_No,
m.Out_Bill_No,m.Invoice_No,m.Storage_Code,m.Storage_Name,m.In_Class_Code,m.In_Class_Name,
m.Supplier_Code,m.Supplier_Name,m.Supplier_Type,m.Register_Code,m.Register_Name,m.Register_Date,
m.Checker_Code,m.Checker_Name,m.Check_Date,m.Bill_Amount,m.Print_Count,m.Last_Print_Date,m.Status,m.Remark,
m.Shop_Code,m.Shop_Name,
i.* FROM " + Tb_Prefix + @"Gift_In_Master m INNER JOIN " + Tb_Prefix + @"Gift_In_Items i ON m.RID=i.MasterID) AS T";
        /// <summary>
        /// {0} receives the joined list query wrapped as a derived table named t, so count and
        /// total filters may name header columns such as Bill_No as well as item columns.
        /// </summary>
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM {0}";
        private string SQL_GET_TOTALAMOUNT = @"SELECT SUM(Amount) AS TotalAmount,SUM(Quantity) AS TotalQuantity FROM {0}";
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        /// <summary>
        /// Static, so it already holds its value when the instance field initializers above read it
        /// during construction.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        //parameter/配置参数
        SqlParameter[] parms = null;

        /// <summary>
        /// 新增记录
        /// </summary>
        public bool Insert(BillItemInfo entity,SqlTransaction trans)
        {
            // Runs on the caller's transaction, so the row stays only if the caller commits; true
            // means at least one row was affected.
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一行
        /// </summary>
        public bool Delete(int rID)
        {
            // Deletes by RID with no transaction; a missing RID gives false rather than an
            // exception.
            try
            {
                SqlParameter[] prams = GetKeyParameter(rID);
                //Delete代码生成
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, prams);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一行
        /// </summary>
        public bool Update(BillItemInfo entity)
        {
            // False means no row matched entity.RID, for example an entity that was never loaded
            // and still has RID 0.
            try
            {
                parms = GetParameters(entity);
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return result > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在该RID内容
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool result = false;
            try
            {
                //存在性判断代码生成
                SqlParameter[] prams = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, prams);
                // True as soon as one row is read; the reader is closed before the result is
                // returned.
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.ExistsByID(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 判断是否存在该Item_Name内容
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool result = false;
            try
            {
                //存在性判断代码生成
                SqlParameter[] prams = {
					SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)
				};

                // The name goes in as a VarChar parameter, so the database compares it rather than
                // having it pasted into the SQL text.
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, prams);
                if (dr.Read())
                {
                    result = true;
                }
                dr.Close();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回一个实体
        /// </summary>
        public BillItemInfo GetEntity(int rID)
        {
            // Created before the query, so when no row has rID the caller gets an entity with
            // default field values instead of null; ExistsByID tells the two cases apart.
            BillItemInfo entity = new BillItemInfo();
            try
            {
                SqlParameter[] prams = GetKeyParameter(rID);
                //实体读取代码生成
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, prams);
                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so these columns must
                    // hold values; the string columns use ToString, which turns DBNull into an
                    // empty string.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
                    entity.Input_Code = dr["Input_Code"].ToString();
                    entity.Unit = dr["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(dr["Price"]);
                    entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    entity.Amount = Convert.ToDecimal(dr["Amount"]);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得数据集
        /// <param name="sqlFilter">条件(例：Column_A=1 And Column_B like '%PRINENOR%')，不含“Where”</param>
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty. The keyword checks run on an upper-cased, trimmed copy,
            // so " where x=1" and "And x=1" are both rejected while the original text goes into
            // the query. These checks sit outside the try, so their messages reach the caller
            // without the CODE_PATH prefix.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            string cmdText = SQL_GETLIST;

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter follows the alias T and may name any column of the joined select;
                // filter Status=1 with orderBy Bill_No ends the text with AS T WHERE 1=1 AND
                // Status=1 ORDER BY Bill_No.
                cmdText = cmdText + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                cmdText = cmdText + " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
                // All matching rows come back in the first table, with no paging.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得数据集
        /// <param name="sqlFilter">条件(例：Column_A=1 And Column_B like '%PRINENOR%')，不含“Where”</param>
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND"))
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            // The joined query goes to the procedure as a parenthesised derived table through
            // @TableName; the filter is passed without any WHERE prefix.
            string getListSql = "(" + SQL_GETLIST + ")";

            // The key RID is the item RID, since the selected header columns leave out m.RID.
            SqlParameter[] prams = {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,getListSql),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

            try
            {
                // Uses ConnectionString, where the other methods use DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, prams);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 取得数据集数量
        /// <param name="sqlFilter">条件(例：Column_A=1 And Column_B like '%PRINENOR%')，不含“Where”</param>
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            // Here the checks run inside the try, so a rejected filter is rethrown with the
            // CODE_PATH prefix.
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Unlike GetDataList there is no 1=1 here, and an empty filter counts every
                    // joined row.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Filter Status=1 gives SELECT COUNT(*) FROM (SELECT * FROM (...) AS T) as t WHERE
                // Status=1.
                string commandText = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t") + " " + sqlFilter;

                // SQL Server returns COUNT(*) as int, which arrives boxed as Int32, so the direct
                // cast matches.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, commandText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.GetDataListCnt(...):" + ex.Message);
            }
        }

        private SqlParameter[] GetParameters(BillItemInfo entity)
        {
            SqlParameter[] prams = {
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
				SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
				SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
				SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
				SQLHelper.MakeInParam("@Input_Code",SqlDbType.VarChar,entity.Input_Code),
				SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
				SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
				SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
				SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount)
			};
            return prams;
        }

        /// <summary>
        /// Delete, ExistsByID and GetEntity all key on RID alone.
        /// </summary>
        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] prams = {
				SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
			};
            return prams;
        }

        public void GetTotalAmount(string sqlFilter, out decimal totalAmount, out int totalQuantity)
        {
            // Zero first, so the outputs are defined even when no row matches and SUM yields NULL.
            totalAmount = 0.0M;
            totalQuantity = 0;
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE"))
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                if (sqlFilterUpper.StartsWith("AND"))
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter = "WHERE " + sqlFilter;

                }

                // The formatted text is written back into the field; after the first call it no
                // longer contains {0}, so later calls on the same instance reuse the already
                // filled query.
                SQL_GET_TOTALAMOUNT = string.Format(SQL_GET_TOTALAMOUNT, "(" + SQL_GETLIST + ") as t");
                string commandText = SQL_GET_TOTALAMOUNT + " " + sqlFilter;
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, commandText);
                if (dr.Read())
                {
                    // A SUM over no rows reads as DBNull and leaves the zeros. Amounts 10.5 and
                    // 4.5 with quantities 2 and 3 give 15.0 and 5.
                    if (dr["TotalAmount"] != null && dr["TotalAmount"] != DBNull.Value)
                    {
                        totalAmount = Convert.ToDecimal(dr["TotalAmount"]);
                    }
                    if (dr["TotalQuantity"] != null && dr["TotalQuantity"] != DBNull.Value)
                    {
                        // Convert.ToInt32 rounds a decimal sum to the nearest integer and sends
                        // halves to the even number: 2.5 gives 2 and 3.5 gives 4.
                        totalQuantity = Convert.ToInt32(dr["TotalQuantity"]);
                    }
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "InBillItem.GetTotalAmount(...):" + ex.Message);
            }
        }

    }
}
