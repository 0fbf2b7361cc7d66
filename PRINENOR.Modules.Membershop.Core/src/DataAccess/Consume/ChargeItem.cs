/*
 * Stores and queries the line items of charge records in the prefixed Charge_Items table, each row
 * linked by MasterID to the Charge_ID of a Charge_Master row. A side table records how much of a
 * member-held charge item each line consumed. Insert and AddItemConsumeQuantity run in the
 * caller's SqlTransaction, and Insert hands back the new identity through keyID. When given that
 * same transaction, GetItemConsumeQuantityDataList also sees rows written in it. Listing, paging,
 * counting and totalling all build on one master-to-item join and take a filter without a leading
 * WHERE or AND. Errors are rethrown as plain Exceptions prefixed with CODE_PATH and the method
 * name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    /// <summary>
    /// 一般商品消费记录
    /// </summary>
    public class ChargeItem : DAOBase
    {
        #region Private Constant Field
        private const string CODE_PATH = "DAL.ChargeItem.";
        #endregion

        #region Private Field

        /// <summary>
        /// Insert, Update and AddItemConsumeQuantity overwrite this instance-wide array. Most other
        /// methods declare a local parms that hides it.
        /// </summary>
        private SqlParameter[] parms = null;

        /// <summary>
        /// Inserts the row and returns the new identity in the same batch. ExecuteScalar reads the
        /// first column of SELECT SCOPE_IDENTITY(), which holds the key generated in this insert's
        /// scope.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + @"Charge_Items(MasterID,Item_Type,Item_Category,Item_Code,Item_Name,Item_SpecCode,Item_Spec,Unit,Price,Quantity,Costs,Charges,Discounts,Discount_Desc,Waiter_Code,Waiter_Name)VALUES(@MasterID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Item_SpecCode,@Item_Spec,@Unit,@Price,@Quantity,@Costs,@Charges,@Discounts,@Discount_Desc,@Waiter_Code,@Waiter_Name);SELECT SCOPE_IDENTITY() AS ID";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Charge_Items WHERE RID=@RID";
        /// <summary>
        /// Rewrites only the master, code, name, unit, amount and discount columns. The type,
        /// category, spec and waiter columns keep their stored values.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + @"Charge_Items SET MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Costs=@Costs,Charges=@Charges,Discounts=@Discounts,Discount_Desc=@Discount_Desc WHERE RID=@RID";

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Charge_Items WHERE RID=@RID";
        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + "Charge_Items WHERE RID=@RID";
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "Charge_Items WHERE Item_Name=@Item_Name";

        /// <summary>
        /// Joins each item to its master, so every item row carries the master's bill, customer,
        /// shop and settlement fields, and i.* adds all item columns including RID. GetDataList
        /// uses it without a derived table, so its filters must name columns the FROM clause can
        /// resolve, such as m.Bill_Status or i.Item_Code.
        /// </summary>
        string SQL_GETLIST = @"SELECT m.Charge_ID,
m.BizNo,
m.Charge_Biz_Type,
m.Customer_Type,
m.MemberID,
m.Name,
m.CardNo,
m.MobileNo,
m.Shop_Code,
m.Shop_Name,
m.Merchant_Code,
m.Merchant_Name,
m.Bill_Status,
m.Bill_Type,
m.Remark,
m.Operator_Code,
m.Operator_Name,
m.Operate_Date,
m.Settle_Account_ID,
m.Settle_Account_Flag,
i.* FROM " + Tb_Prefix + "Charge_Master m INNER JOIN " + Tb_Prefix + @"Charge_Items i on m.Charge_ID=i.MasterID";
        private string SQL_GETLIST_CNT = @"SELECT COUNT(*) FROM {0}";
        /// <summary>
        /// Both sums come back NULL when no row matches the filter.
        /// </summary>
        private string SQL_GET_TOTALCHARGES = @"SELECT SUM(Charges) AS TotalCharges,SUM(Discounts) AS TotalDiscountAmount FROM {0}";
        /// <summary>
        /// Static, so it is set during type initialization, before any instance field initializer
        /// above reads it, even though it is declared after them.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Reads items only, without the master join, so filters here can use only Charge_Items
        /// columns.
        /// </summary>
        private string SQL_GETLIST_FOR_EXTENDKEYVALUES = @"SELECT * FROM " + Tb_Prefix + "Charge_Items";

        /// <summary>
        /// Adds one row per consumption of a member-held charge item by a charge line, with its
        /// expiry date and quantity.
        /// </summary>
        private string SQL_ADD_ITEMCONSUMEQUANTITY = @"INSERT INTO " + Tb_Prefix + "Charge_Item_ConsumeQuantity(Charge_Item_ID,Member_ChargeItem_ID,Member_ChargeItem_ExpireDate,Consume_Quantity)VALUES(@Charge_Item_ID,@Member_ChargeItem_ID,@Member_ChargeItem_ExpireDate,@Consume_Quantity)";

        private string SQL_GET_ITEMCONSUMEQUANTITY_LIST = @"SELECT * FROM " + Tb_Prefix + "Charge_Item_ConsumeQuantity";
        #endregion

        #region Public Method
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="keyID">自动增长标识字段的值</param>
        /// <returns></returns>
        public bool Insert(ChargeItemInfo entity, SqlTransaction trans, out int keyID)
        {
            // Stays 0 unless the scalar is a positive number.
            keyID = 0;
            try
            {
                parms = GetParameters(entity);
                // SCOPE_IDENTITY returns a numeric value, so it is converted and parsed. For
                // example, a new row numbered 1052 sets keyID to 1052.
                object insertedID = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                if (insertedID != null && Convert.ToInt32(insertedID) > 0)
                {
                    keyID = int.Parse(insertedID.ToString());
                }

                // Returns true whenever no exception was raised, even if keyID stayed 0.
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.Insert(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据主键删除一条数据
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                // The local parms hides the instance field and leaves it untouched.
                SqlParameter[] parms = GetKeyParameter(rID);
                // Runs outside any transaction. The result is false when no row has the key.
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return ret > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(ChargeItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Matches the row by entity.RID on its own connection. The result is false when no
                // row has that key.
                int ret = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return ret > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判定是否存在相应ID的记录
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Only whether a first row exists matters, and the reader is closed right after.
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (read.Read())
                {
                    exists = true;
                }
                read.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判定是否存在相应NAME的记录
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)
				};

                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                if (read.Read())
                {
                    exists = true;
                }
                read.Close();

                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 返回一个实体
        /// </summary>
        public ChargeItemInfo GetEntity(int rID)
        {
            // Created before the query, so a missing key yields this untouched entity rather than
            // null.
            ChargeItemInfo entity = new ChargeItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (read.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so a null numeric
                    // column ends in the wrapped exception. ToString on DBNull gives an empty
                    // string for the text columns.
                    entity.RID = Convert.ToInt32(read["RID"]);
                    entity.MasterID = Convert.ToInt32(read["MasterID"]);
                    entity.Item_Type = read["Item_Type"].ToString();
                    entity.Item_Category = read["Item_Category"].ToString();
                    entity.Item_Code = read["Item_Code"].ToString();
                    entity.Item_Name = read["Item_Name"].ToString();
                    entity.Item_SpecCode = read["Item_SpecCode"].ToString();
                    entity.Item_Spec = read["Item_Spec"].ToString();
                    entity.Unit = read["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(read["Price"]);
                    entity.Quantity = Convert.ToDecimal(read["Quantity"]);
                    entity.Costs = Convert.ToDecimal(read["Costs"]);
                    entity.Charges = Convert.ToDecimal(read["Charges"]);
                    entity.Discounts = Convert.ToDecimal(read["Discounts"]);
                    entity.Discount_Desc = read["Discount_Desc"].ToString();
                    entity.Waiter_Code = read["Waiter_Code"].ToString();
                    entity.Waiter_Name = read["Waiter_Name"].ToString();
                }
                read.Close();

                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取所有记录(sqlFilter中无需写where关键字)
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty. The checks run on a trimmed, upper-cased copy, while
            // the original text is appended.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string upperSqlFilter = sqlFilter.ToUpper().Trim();
            // The method prefixes the filter with WHERE 1=1 AND itself, so a leading WHERE or AND
            // would repeat the keyword. These throws are outside the try and carry no CODE_PATH.
            if (upperSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (upperSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string commandText = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // Example: filter "i.MasterID=7" with order "i.RID" gives "...on
                // m.Charge_ID=i.MasterID WHERE 1=1 AND i.MasterID=7 ORDER BY i.RID".
                commandText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                commandText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 分页获取记录
        /// </summary>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string upperSqlFilter = sqlFilter.ToUpper().Trim();
            if (upperSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (upperSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The join goes to the procedure in parentheses as @TableName, with RID as
            // @KeyFieldName and the filter without any WHERE. The first result table of the
            // procedure is returned as the page.
            string tableName = "(" + SQL_GETLIST + ")";
            SqlParameter[] parms = new SqlParameter[]{
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName),
				SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
			};

            try
            {
                // Uses the inherited ConnectionString rather than DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(this.ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据指定的查询条件获取记录个数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Same filter rules as GetDataList, but the checks are inside the try, so their
                // messages are rewrapped with CODE_PATH.
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string upperSqlFilter = sqlFilter.ToUpper().Trim();
                if (upperSqlFilter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (upperSqlFilter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // The join is wrapped as derived table t here, so filters name plain column
                    // names. For example, "Bill_Status=1" gives "SELECT COUNT(*) FROM ((join)) as
                    // t WHERE Bill_Status=1".
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Stores the formatted text back into the field. After the first call no {0}
                // remains, so later calls format nothing and reuse the same text, and only the
                // appended WHERE part differs.
                SQL_GETLIST_CNT = string.Format(SQL_GETLIST_CNT, "(" + SQL_GETLIST + ") as t");
                string commandText = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) is an int, which matches the unboxing cast.
                return (int)SQLHelper.ExecuteScalar(this.ConnectionString, CommandType.Text, commandText);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region Private Method
        private SqlParameter[] GetParameters(ChargeItemInfo entity)
        {
            SqlParameter[] parms = {
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
					SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
                    SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
                    SQLHelper.MakeInParam("@Item_Category",SqlDbType.VarChar,entity.Item_Category),
					SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
					SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
                    SQLHelper.MakeInParam("@Item_SpecCode",SqlDbType.VarChar,entity.Item_SpecCode),
                    SQLHelper.MakeInParam("@Item_Spec",SqlDbType.VarChar,entity.Item_Spec),
					SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
					SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
					SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
					SQLHelper.MakeInParam("@Costs",SqlDbType.Decimal,entity.Costs),
					SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
					SQLHelper.MakeInParam("@Discounts",SqlDbType.Decimal,entity.Discounts),
					SQLHelper.MakeInParam("@Discount_Desc",SqlDbType.VarChar,entity.Discount_Desc),
					SQLHelper.MakeInParam("@Waiter_Code",SqlDbType.VarChar,entity.Waiter_Code),
					SQLHelper.MakeInParam("@Waiter_Name",SqlDbType.VarChar,entity.Waiter_Name)
			};
            return parms;
        }

        private SqlParameter[] GetKeyParameter(int rID)
        {
            SqlParameter[] parms ={
                                      SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
				                  };
            return parms;
        }
        /// <summary>
        /// 获取指定查询条件的总收费金额和折扣金额
        /// </summary>
        /// <param name="sqlFilter">sqlFilter中无需写where关键字</param>
        /// <param name="totalCharges">输出总收费金额</param>
        /// <param name="totalDiscountAmount">输出总折扣金额</param>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges, out decimal totalDiscountAmount)
        {
            // Both outputs start at 0, so they stay 0 when no row matches or a sum is NULL.
            totalCharges = 0.0M;
            totalDiscountAmount = 0.0M;
            try
            {
                sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
                string upperSqlFilter = sqlFilter.ToUpper().Trim();
                if (upperSqlFilter.StartsWith("WHERE"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
                }
                if (upperSqlFilter.StartsWith("AND"))
                {
                    throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
                }

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // Only WHERE is prepended, because the filter is applied to the derived table
                    // t built below.
                    sqlFilter = "WHERE " + sqlFilter;
                }

                // Rewrites the field the same way GetDataListCnt does. The first call fills {0},
                // and later calls find none and keep the text.
                SQL_GET_TOTALCHARGES = string.Format(SQL_GET_TOTALCHARGES, "(" + SQL_GETLIST + ") as t");
                string commandText = SQL_GET_TOTALCHARGES + " " + sqlFilter;
                SqlDataReader read = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, commandText);
                if (read.Read())
                {
                    // SUM over zero rows gives DBNull, which this check leaves at 0. For example,
                    // a filter matching no items returns 0.0 for both totals.
                    if (read["TotalCharges"] != null && read["TotalCharges"] != DBNull.Value)
                    {
                        totalCharges = Convert.ToDecimal(read["TotalCharges"]);
                    }
                    if (read["TotalDiscountAmount"] != null && read["TotalDiscountAmount"] != DBNull.Value)
                    {
                        totalDiscountAmount = Convert.ToDecimal(read["TotalDiscountAmount"]);
                    }
                }
                read.Close();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetTotalCharges(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取所有消费项目记录列表(仅用于公共接口调用，平时项目不能调用)
        /// </summary>
        public DataTable GetDataList_For_ExtendKeyValues(string sqlFilter, string orderBy)
        {
            // Same filter rules as GetDataList, applied to Charge_Items alone.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string upperSqlFilter = sqlFilter.ToUpper().Trim();
            if (upperSqlFilter.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (upperSqlFilter.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string commandText = SQL_GETLIST_FOR_EXTENDKEYVALUES;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                commandText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                commandText += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, commandText, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetDataList_For_ExtendKeyValues(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 添加消费项目累计消费数量
        /// </summary>
        /// <param name="memberChargeItemID">为0时表示不消费会员持有的充值产品</param>
        public bool AddItemConsumeQuantity(int charge_Item_ID, int memberChargeItemID, DateTime memberChargeItemExpireDate, decimal consumeQuantity, SqlTransaction trans)
        {
            try
            {
                // Stored in the instance field, as Insert does.
                parms = new SqlParameter[]{
					SQLHelper.MakeInParam("@Charge_Item_ID",SqlDbType.Int,charge_Item_ID),
					SQLHelper.MakeInParam("@Member_ChargeItem_ID",SqlDbType.Int,memberChargeItemID),
					SQLHelper.MakeInParam("@Member_ChargeItem_ExpireDate",SqlDbType.VarChar,memberChargeItemExpireDate),
					SQLHelper.MakeInParam("@Consume_Quantity",SqlDbType.VarChar,consumeQuantity)
			    };
                // Runs on the caller's transaction, so the row commits or rolls back with the
                // caller's other writes.
                int ret = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_ADD_ITEMCONSUMEQUANTITY, parms);
                return ret > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.AddItemConsumeQuantity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取消费项目累计消费数量
        /// </summary>
        public DataTable GetItemConsumeQuantityDataList(int charge_Item_ID, string orderBy, SqlTransaction trans)
        {
            // Built from an int, so the filter is never empty and always takes the WHERE 1=1 AND
            // branch. For example, ID 1052 gives "...ConsumeQuantity WHERE 1=1 AND
            // Charge_Item_ID=1052".
            string sqlFilter = "Charge_Item_ID=" + charge_Item_ID.ToString();
            string commandText = SQL_GET_ITEMCONSUMEQUANTITY_LIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                commandText += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                commandText += " ORDER BY " + orderBy;
            }
            try
            {
                // Runs on the caller's transaction, so rows added through AddItemConsumeQuantity
                // in it are included even before commit.
                DataSet ds = SQLHelper.ExecuteDataset(trans, CommandType.Text, commandText, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.GetItemConsumeQuantityDataList(...):" + ex.Message);
            }
        }
        #endregion
    }
}
