/*
 * Reads and writes rows of the Member_ChargeItems table, where each row holds a member, an item
 * code, a granted Quantity and a Consumed_Quantity. Insert and the two quantity adjustments take
 * the caller's SqlTransaction and so belong to a larger unit of work. Delete, the existence
 * checks, GetEntity and the list queries run on their own connection string. The list methods take
 * filter and order text built by the caller and refuse filters that begin with WHERE or AND. They
 * either append that text to fixed SELECT statements or pass it to the prefixed Pager201301 stored
 * procedure for paging.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Config;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// Derives from DAOBase, which supplies the ConnectionString used by the paged list and count
    /// methods.
    /// </summary>
    public class MemberChargeItem:DAOBase
    {
        /// <summary>
        /// Static, so it is set before the instance SQL strings below are built from it.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        private const string CODE_PATH = "DAL.MemberChargeItem.";

        #region Sql语句
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Member_ChargeItems(MemberID,Item_Type,Item_Code,Item_Name,Unit,Quantity,Consumed_Quantity)" +
"VALUES(@MemberID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Quantity,@Consumed_Quantity)";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Member_ChargeItems WHERE RID=@RID";

        private string SQL_UPDATE_DONATEQUANTITY = "UPDATE " + Tb_Prefix + "Member_ChargeItems SET Quantity=Quantity+@Quantity"
            + " WHERE MemberID=@MemberID AND Item_Code=@Item_Code";

        /// <summary>
        /// Also relative: Consumed_Quantity 3 with a quantity of 2 becomes 5, and a negative
        /// quantity reverses a consumption.
        /// </summary>
        private string SQL_UPDATE_CONSUMEDQUANTITY = "UPDATE " + Tb_Prefix + "Member_ChargeItems SET Consumed_Quantity=Consumed_Quantity+@Quantity"
            + " WHERE MemberID=@MemberID AND Item_Code=@Item_Code";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Member_ChargeItems WHERE RID=@RID";

        /// <summary>
        /// Same text as SQL_GETENTITY; the existence check only asks whether the reader yields any
        /// row.
        /// </summary>
        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Member_ChargeItems WHERE RID=@RID";

        /// <summary>
        /// Matches Item_Name across all members, not within one member.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Member_ChargeItems WHERE Item_Name=@Item_Name";

        private string SQL_GETLIST = "SELECT * FROM " + Tb_Prefix + "Member_ChargeItems";

        /// <summary>
        /// Reports the remaining amount under the name Quantity, so Quantity 10 with
        /// Consumed_Quantity 4 shows 6. The INNER JOIN drops any member item whose Item_Code has no
        /// row in ChargeItem_Dict.
        /// </summary>
        private string SQL_GETLIST_WITHPRIE = "SELECT mc.MemberID,mc.Item_Type,mc.Item_Code,mc.Item_Name,mc.Unit,(mc.Quantity-mc.Consumed_Quantity) as Quantity,d.Price FROM " + Tb_Prefix + "Member_ChargeItems mc"
            + " INNER JOIN " + Tb_Prefix + "ChargeItem_Dict d on mc.Item_Code=d.Item_Code";

        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM " + Tb_Prefix + "Member_ChargeItems";

        /// <summary>
        /// Name of the paging stored procedure, prefixed like the tables and used by the paged
        /// GetDataList.
        /// </summary>
        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region Sql参数
        private SqlParameter[] parms;

        /// <summary>
        /// Maps every column of MemberChargeItemInfo to a parameter, sending Quantity and
        /// Consumed_Quantity as Decimal.
        /// </summary>
        private SqlParameter[] GetParameters(MemberChargeItemInfo entity)
        {
            return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
					SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar,entity.MemberID),
					SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar,entity.Item_Type),
					SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,entity.Item_Code),
					SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar,entity.Item_Name),
					SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar,entity.Unit),
					SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal,entity.Quantity),
					SQLHelper.MakeInParam("@Consumed_Quantity", SqlDbType.Decimal,entity.Consumed_Quantity),
				};
        }
        private SqlParameter[] GetKeyParameter(int rID)
        {
            return new SqlParameter[] { 
					SQLHelper.MakeInParam("@RID",SqlDbType.Int,rID)
				};
        }
        #endregion



        #region 数据更新
        /// <summary>
        /// 添加新记录
        /// 所需参数：MemberID,Item_Type,Item_Code,Item_Name,Unit,Quantity,Consumed_Quantity
        /// </summary>
        public bool Insert(MemberChargeItemInfo entity, SqlTransaction trans)
        {
            // Runs inside the caller's transaction. True means the INSERT reported at least one
            // row; the new RID is not returned.
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.Insert(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除一条记录
        /// 所需参数：RID
        /// </summary>
        public bool Delete(int rID)
        {
            // Uses DBConfig.ConnectionString rather than a transaction, so this delete stands
            // alone and is not undone with any caller's work.
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新赠送品剩余数量
        /// 所需参数：MemberID，Item_Code，Quantity(可正可负)
        /// </summary>
        public bool UpdateDonateQuantity(string memberID, string itemCode, decimal quantity, SqlTransaction trans)
        {
            try
            {
                // Parameters of a text command are matched by name, so their order here does not
                // have to follow the order in the SQL.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,quantity),
                    SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar,memberID),
                    SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,itemCode),
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_DONATEQUANTITY, parms);
                // False when no row has this MemberID and Item_Code; this method does not create
                // the row.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.UpdateDonateQuantity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新赠送品消耗数量
        /// 所需参数：MemberID，Item_Code，Quantity(可正可负)
        /// </summary>
        public bool UpdateConsumedQuantity(string memberID, string itemCode, decimal quantity, SqlTransaction trans)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Quantity",SqlDbType.Decimal,quantity),
                    SQLHelper.MakeInParam("@MemberID", SqlDbType.VarChar,memberID),
                    SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,itemCode),
                };
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_UPDATE_CONSUMEDQUANTITY, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.UpdateConsumedQuantity(...):" + ex.Message);
            }
        }
        #endregion

        #region 数据检索
        /// <summary>
        /// 判断指定规格ID是否已经存在
        /// 所需参数：RID
        /// 返回true表示已存在，否则表示还不存在
        /// </summary>
        public bool ExistsByID(int rID)
        {
            bool exists = false;
            // Only the first Read matters: one or more matching rows give true, and none gives
            // false.
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.ExistsByID(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 判断指定规格代码是否已经存在
        /// 所需参数：Item_Name
        /// 返回true表示已存在，否则表示还不存在
        /// </summary>
        public bool ExistsByName(string item_Name)
        {
            bool exists = false;
            try
            {
                SqlParameter[] parms = new SqlParameter[] { 
					SQLHelper.MakeInParam("@Item_Name",SqlDbType.VarChar,item_Name)
				};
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
                throw new Exception(CODE_PATH + "MemberChargeItem.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据ID获取一条记录
        /// 所需参数：RID
        /// </summary>
        public MemberChargeItemInfo GetEntity(int rID)
        {
            // Created before the query so that when no row has this RID the caller gets an
            // unfilled entity rather than null.
            MemberChargeItemInfo entity = new MemberChargeItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Number columns go through Convert, so a NULL in RID, Quantity or
                    // Consumed_Quantity throws and is rewrapped below; a NULL text column becomes
                    // an empty string through ToString.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MemberID = dr["MemberID"].ToString();
                    entity.Item_Type = dr["Item_Type"].ToString();
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
                    entity.Unit = dr["Unit"].ToString();
                    entity.Quantity = Convert.ToDecimal(dr["Quantity"]);
                    entity.Consumed_Quantity = Convert.ToDecimal(dr["Consumed_Quantity"]);
                }
                dr.Close();
                return entity;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 返回数据集,包含价格（商品码及其价格需要提前录入收费项目字典表）
        /// </summary>
        public DataTable GetDataListWithPrice(string sqlFilter, string orderBy)
        {
            // A null filter becomes empty, so the prefix checks below can run and no WHERE is
            // added.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

            // Upper-cased and trimmed only for the prefix tests; the untouched text is what gets
            // appended. Because this is a plain prefix test, both " where x=1" and "and x=1" are
            // refused.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlStr = this.SQL_GETLIST_WITHPRIE;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The filter follows WHERE 1=1 AND unchanged. For example "mc.MemberID='A1'"
                // produces ... WHERE 1=1 AND mc.MemberID='A1'. Item_Code exists in both joined
                // tables, so a filter on it needs the mc or d alias.
                sqlStr += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                // orderBy is appended after ORDER BY exactly as given, so it must be the column
                // list without the keyword.
                sqlStr += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataListWithPrice(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 返回数据集
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Same filter and order handling as GetDataListWithPrice, but over the plain table, so
            // Quantity here is the granted amount, not the remaining one.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            string sqlStr = this.SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlStr += " WHERE 1=1 AND " + sqlFilter;
            }
            if (!string.IsNullOrEmpty(orderBy))
            {
                sqlStr += " ORDER BY " + orderBy;
            }

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlStr, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取分页数据集
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页大小(1-1000)</param>
        /// <param name="sqlFilter">WHERE条件，不包含where关键字</param>
        /// <param name="orderBy">排序</param>
        public DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }

            // The table name, filter, order, page index and page size go to the stored procedure
            // as parameter values, with RID named as the key field; how a page is cut is decided
            // inside the procedure.
            SqlParameter[] parms = new SqlParameter[] { 
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,Tb_Prefix + "Member_ChargeItems"),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
					SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),	
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),			
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)				
				};
            try
            {
                // Uses the ConnectionString member from DAOBase, while the non-paged methods use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 返回数据集记录总数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {

            // Here the validation throws sit inside the try, so unlike the list methods their
            // messages reach the caller prefixed with CODE_PATH.
            try
            {
                sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);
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
                    // The filter follows WHERE directly: "Item_Type='X'" produces SELECT COUNT(*)
                    // FROM ...Member_ChargeItems WHERE Item_Type='X', and an empty filter counts
                    // every row.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlStr = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) comes back from SQL Server as an int, so the direct cast holds.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlStr);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "MemberChargeItem.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
