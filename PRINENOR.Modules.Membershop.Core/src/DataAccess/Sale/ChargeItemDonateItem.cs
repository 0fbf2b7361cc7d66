/*
 * Reads and writes donation line-item rows keyed by RID, each tied to a master row through
 * MasterID. Insert runs inside a transaction supplied by the caller and hands back the new
 * identity. Delete, update, lookups and lists each run through the connection-string-based
 * SQLHelper calls. Every SQL text is built once from the table prefix. The list, count and total
 * queries join items to their master rows and append a caller-supplied filter fragment that must
 * not begin with WHERE or AND. Any failure is rethrown as a plain Exception whose message is
 * prefixed with a method path.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;
using PRINENOR.Modules.Membershop.Core.Models.Sale;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Sale
{
    public class ChargeItemDonateItem : DAOBase
    {
        private const string CODE_PATH = "DAL.DonateItem." ;//当前类全路径

        /// <summary>
        /// A static field initializer, so the prefix is read once when the type is first used,
        /// before any instance field below builds its SQL text from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;//获取表前缀

		//创建表ChargeItem_Donate_Items插入命令
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "ChargeItem_Donate_Items(MasterID,Item_Type,Item_Category,Item_Code,Item_Name,Item_SpecCode,Item_Spec,Unit,Price,Quantity,Amount,Expire_Date)VALUES(@MasterID,@Item_Type,@Item_Category,@Item_Code,@Item_Name,@Item_SpecCode,@Item_Spec,@Unit,@Price,@Quantity,@Amount,@Expire_Date);SELECT SCOPE_IDENTITY() AS ID";
        //创建表ChargeItem_Donate_Items删除命令
        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "ChargeItem_Donate_Items WHERE RID=@RID";
        //创建表ChargeItem_Donate_Items更新命令
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "ChargeItem_Donate_Items SET MasterID=@MasterID,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount,Expire_Date=@Expire_Date WHERE RID=@RID";
        //创建表ChargeItem_Donate_Items获取记录实体命令
        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Donate_Items WHERE RID=@RID";
        //创建表ChargeItem_Donate_Items查询记录是否存在命令
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Donate_Items WHERE RID=@RID";
        //创建表ChargeItem_Donate_Items查询记录是否存在命令
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "ChargeItem_Donate_Items WHERE Item_Name=@Item_Name";
        //创建表ChargeItem_Donate_Items获取所有记录命令
        private string SQL_GETLIST = "SELECT m.Shop_Code,m.Shop_Name,m.Donate_Type,m.BizNo,m.CardNo,m.MemberID,m.Name,m.MobileNo,m.Customer_Type,m.Operate_Date,m.Operator_Code,m.Operator_Name,m.Remark,m.Bill_Status,m.Bill_Type,m.BCX_BizNo,m.CX_BizNo,m.Stock_Bill_No,m.Donate_BizNo,i.* FROM " + Tb_Prefix + "ChargeItem_Donate_Master m INNER JOIN " + Tb_Prefix + "ChargeItem_Donate_Items i ON m.RID=i.MasterID";
        //创建表ChargeItem_Donate_Items获取所有记录总数命令
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "ChargeItem_Donate_Master m INNER JOIN " + Tb_Prefix + "ChargeItem_Donate_Items i ON m.RID=i.MasterID";
        //创建获取捐赠合计记录命令
        private string SQL_GET_TOTAL_DONATEAMOUNT = "SELECT SUM(i.Amount) as TotalDonateAmount FROM " + Tb_Prefix + "ChargeItem_Donate_Master m INNER JOIN " + Tb_Prefix + "ChargeItem_Donate_Items i ON m.RID=i.MasterID";
        //创建表ChargeItem_Donate_Items获取记录集命令(存储过程)
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";

        /// <summary>
        /// Shared by Insert and Update, and overwritten on each call; the other methods build local
        /// arrays instead.
        /// </summary>
        private SqlParameter[] parms;

        //创建表ChargeItem_Donate_Items插入数据
        public bool Insert(ChargeItemDonateItemInfo entity, SqlTransaction trans, out int itemID)
        {
            // Returns true whenever nothing throws; itemID stays 0 if the identity query yields
            // null or a value that is not positive.
            itemID = 0;
            try
            {
                // The same parameter set serves Update, so its names must cover both statement
                // texts.
                parms = this.GetParameters(entity);
                // ExecuteScalar returns the first column of the first row, here SCOPE_IDENTITY()
                // from the INSERT batch, i.e. the new RID. Running on trans makes the row part of
                // the caller's transaction, so committing or rolling back is left to the caller.
                object retObj = SQLHelper.ExecuteScalar(trans, CommandType.Text, SQL_INSERT, parms);
                // SCOPE_IDENTITY() comes back as a numeric value, for example decimal 57;
                // Convert.ToInt32 gives 57 for the check and parsing its text "57" sets itemID to
                // 57.
                if ((retObj != null) && (Convert.ToInt32(retObj) > 0)) { itemID = Int32.Parse(retObj.ToString()); }

                return true;
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception is not attached as
                // InnerException, so its type and stack are dropped.
                throw new Exception("DAL.DonateItem.DonateItem.Insert(...):" + ex.Message);
            }
        }

        //创建表ChargeItem_Donate_Items删除数据
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // Gives true only when at least one row was removed; an RID that doesn't exist
                // returns false rather than throwing.
                return (iRet > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.Delete(...):" + ex.Message);
            }
        }

        //创建表ChargeItem_Donate_Items更新数据
        public bool Update(ChargeItemDonateItemInfo entity)
        {
            try
            {
                // The UPDATE writes only MasterID, Item_Code, Item_Name, Unit, Price, Quantity,
                // Amount and Expire_Date, matched on entity.RID; type, category and spec columns
                // keep their stored values.
                parms = this.GetParameters(entity);
                int iRet = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                return (iRet > 0) ? true : false;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.Update(...):" + ex.Message);
            }
        }

        //创建表ChargeItem_Donate_ItemsID查询记录是否存在
        public bool ExistsByID(int rID)
        {
            bool bResult = false;
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);

                // Existence is decided solely by whether any row comes back.
                if (dataReader.Read()) { bResult = true; }
                dataReader.Close();
                return bResult;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.ExistsByID(...):" + ex.Message);
            }
        }

        //捐赠项目名称查询记录是否存在
        public bool ExistsByName(string item_Name)
        {
            bool bResult = false;
            try
            {
                // Matches the exact Item_Name across all items, whatever their MasterID; case
                // sensitivity follows the column's collation.
                SqlParameter[] parms = new SqlParameter[] {
				    SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)			};
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_NAME, parms);

                if (dataReader.Read()) { bResult = true; }
                dataReader.Close();
                return bResult;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.ExistsByName(...):" + ex.Message);
            }
        }

        //创建表ChargeItem_Donate_Items获取记录实体(主键参数方式)
        public ChargeItemDonateItemInfo GetEntity(int rID)
        {
            // A fresh entity is returned even when no row matches, so callers get default values
            // such as RID 0 instead of null.
            ChargeItemDonateItemInfo entity = new ChargeItemDonateItemInfo();
            try
            {
                SqlParameter[] parms = this.GetKeyParameter(rID);
                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);

                if (dataReader.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so a NULL in a
                    // numeric or date column fails the whole read; DBNull.ToString() gives an
                    // empty string for the text columns.
                    entity.RID = Convert.ToInt32(dataReader["RID"]);
                    entity.MasterID = Convert.ToInt32(dataReader["MasterID"]);
                    entity.Item_Type = dataReader["Item_Type"].ToString();
                    entity.Item_Category = dataReader["Item_Category"].ToString();
                    entity.Item_Code = dataReader["Item_Code"].ToString();
                    entity.Item_Name = dataReader["Item_Name"].ToString();
                    entity.Item_SpecCode = dataReader["Item_SpecCode"].ToString();
                    entity.Item_Spec = dataReader["Item_Spec"].ToString();
                    entity.Unit = dataReader["Unit"].ToString();
                    entity.Price = Convert.ToDecimal(dataReader["Price"]);
                    entity.Quantity = Convert.ToDecimal(dataReader["Quantity"]);
                    entity.Amount = Convert.ToDecimal(dataReader["Amount"]);
                    entity.Expire_Date = Convert.ToDateTime(dataReader["Expire_Date"]);
                }
                dataReader.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.GetEntity(...):" + ex.Message);
            }
        }

        //获取记录集
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter is treated as empty, which skips the WHERE clause below.
            sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
            // The uppercased, trimmed copy is used only for the prefix checks; the original text
            // is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            string cmdText = SQL_GETLIST;
            // The leading 1=1 lets the filter start with a bare condition. For example,
            // Shop_Code='A' yields the join followed by " WHERE 1=1 AND Shop_Code='A'".
            if (!String.IsNullOrEmpty(sqlFilter)) { cmdText += " WHERE 1=1 AND " + sqlFilter; }
            // orderBy is appended as given, so it must name columns of the joined result, with the
            // m or i alias where needed.
            if (!String.IsNullOrEmpty(orderBy)) { cmdText += " ORDER BY " + orderBy; }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, cmdText);
                // The first result table of the dataset holds the joined rows; an empty match
                // gives an empty table, not null.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.GetDataList(...):" + ex.Message);
            }
        }

        //获取记录集设定查询条件分页
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            // The same filter rules apply here, and because these checks sit outside the try block
            // their messages reach the caller unwrapped.
            sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

            // The join is wrapped in parentheses so the procedure receives it as a table
            // expression. The master columns are listed without m.RID, so the only RID column in
            // the result is the item's, which is the one named by @KeyFieldName.
            string tableName = "(" + SQL_GETLIST + ")";

            // The filter is passed without any WHERE prefix.
            SqlParameter[] parms = new SqlParameter[] {
				SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tableName),
                SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
				SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
				SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),
				SQLHelper.MakeInParam("@PageIndex", SqlDbType.Int, currPage),
				SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)	};

            try
            {
                // Executed as a stored procedure named by PRO_GETLIST, with the paging values
                // passed as @PageIndex and @PageSize.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.GetDataList(...):" + ex.Message);
            }
        }

        //获取所有记录带设定查询条件的总记录数
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Here the checks run inside try, so a rejected filter surfaces with the
                // GetDataListCnt prefix added to its message.
                sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                // No 1=1 is used here, so Shop_Code='A' becomes "WHERE Shop_Code='A'".
                if (!String.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }

                string cmdText = SQL_GETLIST_CNT + " " + sqlFilter;

                // COUNT(*) returns an int, so the unboxing cast holds; a join with no matching
                // rows gives 0.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, cmdText);
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.GetDataListCnt(...):" + ex.Message);
            }
        }

        //得到创建表ChargeItem_Donate_Items参数
        private SqlParameter[] GetParameters(ChargeItemDonateItemInfo entity)
        {
            // Builds one parameter per entity property, including @RID, so the same array fits
            // both the INSERT and the UPDATE text.
            SqlParameter[] parms = new SqlParameter[] {			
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
				SQLHelper.MakeInParam("@Amount",SqlDbType.Decimal,entity.Amount),
                SQLHelper.MakeInParam("@Expire_Date",SqlDbType.DateTime,entity.Expire_Date)	};
            return parms;
        }

        //得到创建表ChargeItem_Donate_Items删除(主键参数方式)
        private SqlParameter[] GetKeyParameter(int rID)
        {
            // A single @RID parameter serves delete, existence and single-row lookups alike.
            SqlParameter[] parms = new SqlParameter[] { SQLHelper.MakeInParam("@RID", SqlDbType.Int, rID) };

            return parms;
        }

        //获取满足条件的捐赠合计记录
        public void GetTotalDonateAmount(string sqlFilter, out decimal totalDonateAmount)
        {
            // Stays 0 when the query produces no usable sum.
            totalDonateAmount = 0.0M;

            try
            {
                sqlFilter = (sqlFilter == null) ? String.Empty : sqlFilter;
                string sqlFilterUpper = sqlFilter.ToUpper().Trim();
                if (sqlFilterUpper.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
                if (sqlFilterUpper.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }

                if (!String.IsNullOrEmpty(sqlFilter)) { sqlFilter = "WHERE " + sqlFilter; }

                // For example, BizNo='X1' gives the SUM query followed by " WHERE BizNo='X1'".
                string cmdText = SQL_GET_TOTAL_DONATEAMOUNT + " " + sqlFilter;

                SqlDataReader dataReader = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, cmdText);

                if (dataReader.Read())
                {
                    // SUM over no matching rows still returns one row, holding NULL, hence the
                    // DBNull check. Items of 10.5 and 4.5 give 15.0, and no items leave the
                    // default of 0.
                    if ((dataReader["TotalDonateAmount"] != null) && (dataReader["TotalDonateAmount"] != DBNull.Value)) { totalDonateAmount = Convert.ToDecimal(dataReader["TotalDonateAmount"]); }
                }
                dataReader.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("DAL.DonateItem.DonateItem.GetTotalDonateAmount(...):" + ex.Message);
            }
        }
    }
}
