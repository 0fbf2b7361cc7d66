/*
 * Stores and reads line items of the prefixed Gift_Donate_Items table as GiftDonateItemInfo
 * entities; each item is tied by MasterID to a row of Gift_Donate_Master. Insert runs on a
 * transaction passed in by the caller, so the row commits or rolls back with the caller's other
 * work. Delete, Update, the existence checks and GetEntity each run alone on
 * DBConfig.ConnectionString and key on RID. The list and count methods query the master-item inner
 * join rather than the item table alone; they reject filters that begin with WHERE or AND, then
 * append the caller's filter and order text. Failures are rethrown as plain Exceptions prefixed
 * with CODE_PATH.
 */
using PRINENOR.Utils;
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{
    /// <summary>
    ///退赠单-明细
    /// </summary>
	public class GiftDonateItem : DAOBase
	{
        /// <summary>
        /// Messages combine this prefix with the method text, giving for example
        /// DAL.GiftDonateDetail.GiftDonateDetail.Insert(...): followed by the original message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftDonateDetail.";
        /// <summary>
        /// Written by Insert and Update before each statement. The other methods use a local array
        /// of the same name, which hides this field.
        /// </summary>
        private SqlParameter[] parms;
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        #region SQL语句
        /// <summary>
        /// RID is not in the column list, so an inserted row never takes its RID from the entity.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gift_Donate_Items" +
                "(MasterID,Item_Type,Item_Code,Item_Name,Unit,Price,Quantity,Amount)" +
                "VALUES(@MasterID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Amount)";

        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Gift_Donate_Items WHERE RID=@RID";

        /// <summary>
        /// RID is only matched, never assigned. Update moves every other column, including
        /// MasterID, to the entity's values, which can reattach an item to a different master.
        /// </summary>
        private string SQL_UPDATE = @"UPDATE " + Tb_Prefix + "Gift_Donate_Items SET " +
                    "MasterID=@MasterID,Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price," +
                    "Quantity=@Quantity,Amount=@Amount WHERE RID=@RID";

        private string SQL_GETENTITY = @"SELECT * FROM " + Tb_Prefix + "Gift_Donate_Items WHERE RID=@RID";

        private string SQL_EXISTS_BY_ID = @"SELECT * FROM " + Tb_Prefix + "Gift_Donate_Items WHERE RID=@RID";

        /// <summary>
        /// Matches the item name exactly across all donation items, whichever master they belong
        /// to.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = @"SELECT * FROM " + Tb_Prefix + "Gift_Donate_Items WHERE Item_Name=@Item_Name";

        /// <summary>
        /// The master columns are listed one by one and leave out m.RID, so the result has a single
        /// RID column: the item's, from i.*. The paged GetDataList relies on this when it names RID
        /// as the key field. Because of the inner join, only items whose MasterID matches a master
        /// row appear.
        /// </summary>
        private string SQL_GETLIST = "SELECT m.Shop_Code,m.Shop_Name,m.Donate_Type,m.BizNo,m.CardNo,m.MemberID,m.Name,m.MobileNo,m.Customer_Type,m.Operate_Date,m.Operator_Code,m.Operator_Name,m.Remark,m.Bill_Status,m.Bill_Type,m.BCX_BizNo,m.CX_BizNo,m.Stock_Bill_No,m.Donate_BizNo,i.* " +
                "FROM " + Tb_Prefix + "Gift_Donate_Master m INNER JOIN " + Tb_Prefix + "Gift_Donate_Items i ON m.RID=i.MasterID";

        /// <summary>
        /// Counts rows of the same inner join, so items without a master row are not counted. A
        /// filter passed to GetDataListCnt can use the m and i aliases.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) " +
                "FROM " + Tb_Prefix + "Gift_Donate_Master m INNER JOIN " + Tb_Prefix + "Gift_Donate_Items i ON m.RID=i.MasterID";

        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region 数据操作方法
        public GiftDonateItem()
        { }    
              
        /// <summary>
        /// 新增一条数据
        /// </summary>
        public bool Insert(GiftDonateItemInfo entity, SqlTransaction trans)
        {
            try
            {
                // GetParameters also supplies @RID, which SQL_INSERT does not reference.
                parms = GetParameters(entity);
                // Runs on the caller's transaction, so the row persists only if the caller
                // commits. The transaction, its connection, and the commit or rollback all stay
                // with the caller.
                int count = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                // Returns true when a row was written; a failed insert throws instead of returning
                // false.
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.Insert(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                // Unlike Insert, this runs outside any transaction. Returns false when no item has
                // that RID.
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.Delete(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool Update(GiftDonateItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                // Returns false when no row has entity.RID, for instance for an entity that was
                // never read from the table.
                int count = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return count > 0 ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 是否已存在该记录
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool isExists = false;
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Returns true as soon as one row can be read; nothing else in the row is
                // inspected.
                if (reader.Read())
                {
                    isExists = true;
                }
                reader.Close();
                return isExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.ExistsByID(...):" + ex.Message);
            }
        }

        public bool ExistsByName(string item_Name)
        {
            bool isExists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[]
                {                    
	            SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)               
                };
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);
                // Returns true even when more than one item has that name.
                if (reader.Read())
                {
                    isExists = true;
                }
                reader.Close();
                return isExists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.ExistsByName(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 返回实例
        /// </summary>
        public GiftDonateItemInfo GetEntity(int rID)
        {
            // Returned as is when no row matches, so a missing RID gives a fresh entity and never
            // null.
            GiftDonateItemInfo entity = new GiftDonateItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader reader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (reader.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on a NULL column (DBNull), which
                    // sends control to the catch. The string columns instead turn NULL into an
                    // empty string through ToString.
                    entity.RID = Convert.ToInt32(reader["RID"]);
                    entity.MasterID = Convert.ToInt32(reader["MasterID"]);
                    entity.Item_Type = (reader["Item_Type"].ToString());
                    entity.Item_Code = (reader["Item_Code"].ToString());
                    entity.Item_Name = (reader["Item_Name"].ToString());
                    entity.Unit = (reader["Unit"].ToString());
                    entity.Price = Convert.ToDecimal(reader["Price"]);
                    entity.Quantity = Convert.ToDecimal(reader["Quantity"]);
                    entity.Amount = Convert.ToDecimal(reader["Amount"]);
                }
                reader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.GetEntity(...):" + ex.Message);
            }
        }

        /// <summary>   
        /// 通过SQL过滤条件返回列表
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Checked on a trimmed upper-case copy, so " and Price>0" is rejected, as is any
            // filter whose first word begins with those letters. These checks are outside the try
            // and reach the caller without the prefix.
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
                // The filter goes into the join's WHERE clause, so a column found in both tables,
                // such as RID, must be qualified with m or i. For example, i.Item_Type='1' gives
                // ... ON m.RID=i.MasterID WHERE 1=1 AND i.Item_Type='1'.
                sql = sql + " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql = sql + " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>   
        /// 分页通过SQL过滤条件返回列表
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
            // The whole join, wrapped in parentheses, is passed as @TableName in place of a table
            // name. RID, the only RID column in its output, is given as the key field.
            string sql = "(" + SQL_GETLIST + ")";

            SqlParameter[] parms = new SqlParameter[]
            {
                //存储过程参数
                    SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,sql),
	            SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
                    SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
                    SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
                    SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),
                    SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)
            };
            try
            {                
                // Uses the inherited ConnectionString instead of DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 通过SQL过滤条件返回数据表相关记录的行数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks run inside the try, so a rejected filter is rethrown with the
                // CODE_PATH prefix.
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
                // With filter i.Quantity>1 this gives SELECT COUNT(*) FROM X_Gift_Donate_Master m
                // INNER JOIN X_Gift_Donate_Items i ON m.RID=i.MasterID WHERE i.Quantity>1 when the
                // prefix is X_. With no filter, only a trailing space is added.
                string sql = SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back as a boxed int, so the cast unboxes it.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftDonateDetail.GetDataListCnt(...):" + ex.Message);
            }
        }

        private SqlParameter[] GetParameters(GiftDonateItemInfo entity)
        {
            // One array serves both Insert and Update. All nine names match SQL_UPDATE, while
            // SQL_INSERT uses every name except @RID. Price, Quantity and Amount are bound as
            // Decimal, and nothing here checks that Amount equals Price times Quantity.
            SqlParameter[] parms = new SqlParameter[]
                {       	
		            SQLHelper.MakeInParam("@RID",SqlDbType.Int,entity.RID),
		            SQLHelper.MakeInParam("@MasterID",SqlDbType.Int,entity.MasterID),
		            SQLHelper.MakeInParam("@Item_Type",SqlDbType.VarChar,entity.Item_Type),
		            SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,entity.Item_Code),
		            SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,entity.Item_Name),
		            SQLHelper.MakeInParam("@Unit",SqlDbType.VarChar,entity.Unit),
		            SQLHelper.MakeInParam("@Price",SqlDbType.Decimal,entity.Price),
		            SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,entity.Quantity),
		            SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount)
                };
            return parms;
        }
        
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // Used by Delete, ExistsByID and GetEntity, whose statements all match on @RID.
            SqlParameter[] parms = new SqlParameter[] { 
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
            };
            return parms;
        }

        #endregion
	}
}
