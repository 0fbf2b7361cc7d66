/*
 * Stores and queries gift-exchange line items: rows of the prefixed Gift_Exchange_Items table,
 * keyed by the integer RID and tied to a master row through MasterID. Insert runs on a
 * caller-supplied SqlTransaction so that it commits or rolls back with the caller's other work,
 * while Delete, Update and the lookups each open their own call on the configured connection.
 * Listing, paging and counting all read through one join of Gift_Exchange_Master and
 * Gift_Exchange_Items, so each result row carries master fields next to the item columns. Database
 * failures are rethrown as an Exception whose message begins with CODE_PATH and a method name.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model.Sale;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Sale
{
    public class GiftExchangeItem:DAOBase
    {
        /// <summary>
        /// Captured once when the type initializes; the instance SQL strings join it in at
        /// construction.
        /// </summary>
        private static string Tb_Prefix = DBConfig.Tb_Prefix;

        /// <summary>
        /// Message prefix for wrapped errors; combined with the method text, a failure reads like
        /// "DAL.GiftExchangeDetail.GiftExchangeDetail.Insert(...):" plus the inner message.
        /// </summary>
        private const string CODE_PATH = "DAL.GiftExchangeDetail.";

        #region Sql语句
        /// <summary>
        /// RID is left out of the column list, so its value is assigned by the table, not taken
        /// from entity.RID, and it is not read back after the insert.
        /// </summary>
        private string SQL_INSERT = "INSERT INTO " + Tb_Prefix + "Gift_Exchange_Items(MasterID,Item_Type,Item_Code,Item_Name,Unit,Price,Quantity,Amount)" +
"VALUES(@MasterID,@Item_Type,@Item_Code,@Item_Name,@Unit,@Price,@Quantity,@Amount)";

        private string SQL_DELETE = "DELETE FROM " + Tb_Prefix + "Gift_Exchange_Items WHERE RID=@RID";

        /// <summary>
        /// Rewrites every column except RID, MasterID included, for the row whose RID matches.
        /// </summary>
        private string SQL_UPDATE = "UPDATE " + Tb_Prefix + "Gift_Exchange_Items SET " +
        "MasterID=@MasterID,Item_Type=@Item_Type,Item_Code=@Item_Code,Item_Name=@Item_Name,Unit=@Unit,Price=@Price,Quantity=@Quantity,Amount=@Amount" +
        " WHERE RID=@RID";

        private string SQL_GETENTITY = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Items WHERE RID=@RID";

        private string SQL_EXISTS_BY_ID = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Items WHERE RID=@RID";

        /// <summary>
        /// Matches Item_Name across all masters, since there is no MasterID condition.
        /// </summary>
        private string SQL_EXISTS_BY_NAME = "SELECT * FROM " + Tb_Prefix + "Gift_Exchange_Items WHERE Item_Name=@Item_Name";

        /// <summary>
        /// Only named master columns are selected, so the single RID in the result comes from d.*
        /// and is the item's RID; this keeps RID unambiguous when the query is wrapped as a derived
        /// table for paging and counting.
        /// </summary>
        private string SQL_GETLIST = "SELECT m.Shop_Code,m.Shop_Name,m.CardNo,m.MemberID,m.Name,m.MobileNo,m.BizNo,m.Cost_Points"
            + ",m.Bill_Status,m.Bill_Type,m.BCX_BizNo,m.CX_BizNo,m.Stock_Bill_No,m.Operate_Date,m.Operator_Code,m.Operator_Name,m.Remark,m.Settle_Account_Flag,d.*"
            + " FROM " + Tb_Prefix + "Gift_Exchange_Master m"
            + " INNER JOIN " + Tb_Prefix + "Gift_Exchange_Items d ON m.RID=d.MasterID";

        /// <summary>
        /// The {0} placeholder is filled by GetDataListCnt with the parenthesized join.
        /// </summary>
        private string SQL_GETLIST_CNT = "SELECT COUNT(*) FROM {0}";

        private string PRO_GETLIST = Tb_Prefix + "Pager201301";
        #endregion

        #region Sql参数
        /// <summary>
        /// Holds the array last built by Insert or Update on this instance.
        /// </summary>
        private SqlParameter[] parms;

        private SqlParameter[] GetParameters(GiftExchangeItemInfo entity)
        {
            return new SqlParameter[]{
					SQLHelper.MakeInParam("@RID", SqlDbType.Int,entity.RID),
					SQLHelper.MakeInParam("@MasterID", SqlDbType.Int,entity.MasterID),
					SQLHelper.MakeInParam("@Item_Type", SqlDbType.VarChar,entity.Item_Type),
					SQLHelper.MakeInParam("@Item_Code", SqlDbType.VarChar,entity.Item_Code),
					SQLHelper.MakeInParam("@Item_Name", SqlDbType.VarChar,entity.Item_Name),
					SQLHelper.MakeInParam("@Unit", SqlDbType.VarChar,entity.Unit),
					SQLHelper.MakeInParam("@Price", SqlDbType.Decimal,entity.Price),
					SQLHelper.MakeInParam("@Quantity", SqlDbType.Decimal,entity.Quantity),
					SQLHelper.MakeInParam("@Amount", SqlDbType.Decimal,entity.Amount),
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
        /// 所需参数：MasterID,Item_Type,Item_Code,Item_Name,Unit,Price,Quantity,Amount
        /// </summary>
        public bool Insert(GiftExchangeItemInfo entity, SqlTransaction trans)
        {
            try
            {
                parms = GetParameters(entity);
                // Executes on trans and its connection, so the row becomes permanent only when the
                // caller commits, and a rollback removes it together with the rest of the
                // transaction's work.
                int rowsAffected = SQLHelper.ExecuteNonQuery(trans, CommandType.Text, SQL_INSERT, parms);
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.Insert(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 删除一条记录
        /// 所需参数：RID
        /// </summary>
        public bool Delete(int rID)
        {
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms);
                // False when no item had that RID; deleting a missing item does not throw.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.Delete(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 更新一条记录
        /// 所需参数：RID,MasterID,Item_Type,Item_Code,Item_Name,Unit,Price,Quantity,Amount
        /// </summary>
        public bool Update(GiftExchangeItemInfo entity)
        {
            try
            {
                parms = GetParameters(entity);
                int rowsAffected = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE, parms);
                // False when entity.RID matches no row; Update never inserts a missing item.
                return rowsAffected > 0;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.Update(...):" + ex.Message);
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
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_EXISTS_BY_ID, parms);
                // Any row with that RID gives true; its columns are not read.
                if (dr.Read())
                {
                    exists = true;
                }
                dr.Close();
                return exists;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.ExistsByID(...):" + ex.Message);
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
                throw new Exception(CODE_PATH + "GiftExchangeDetail.ExistsByName(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 根据ID获取一条记录
        /// 所需参数：RID
        /// </summary>
        public GiftExchangeItemInfo GetEntity(int rID)
        {
            // Returned unchanged when nothing matches, so a missing RID produces an entity with
            // default values rather than null.
            GiftExchangeItemInfo entity = new GiftExchangeItemInfo();
            try
            {
                SqlParameter[] parms = GetKeyParameter(rID);
                SqlDataReader dr = SQLHelper.ExecuteReader(DBConfig.ConnectionString, CommandType.Text, SQL_GETENTITY, parms);
                if (dr.Read())
                {
                    // Convert.ToInt32 and Convert.ToDecimal throw on DBNull, so a NULL in RID,
                    // MasterID, Price, Quantity or Amount ends in the wrapped exception below,
                    // while the string columns turn NULL into empty strings.
                    entity.RID = Convert.ToInt32(dr["RID"]);
                    entity.MasterID = Convert.ToInt32(dr["MasterID"]);
                    entity.Item_Type = dr["Item_Type"].ToString();
                    entity.Item_Code = dr["Item_Code"].ToString();
                    entity.Item_Name = dr["Item_Name"].ToString();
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
                throw new Exception(CODE_PATH + "GiftExchangeDetail.GetEntity(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 返回数据集
        /// </summary>
        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // A null filter becomes an empty string, which returns every joined row.
            sqlFilter = (sqlFilter == null ? string.Empty : sqlFilter);

            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            // Refused because a " WHERE 1=1 AND " prefix is added below. The check trims and
            // upper-cases first, and it runs outside the try, so the message carries no CODE_PATH
            // prefix.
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
                // The filter applies to the join directly, so it may use the m. and d. aliases.
                // Example: "m.CardNo='C1'" with orderBy "d.RID" gives ...INNER JOIN
                // <prefix>Gift_Exchange_Items d ON m.RID=d.MasterID WHERE 1=1 AND m.CardNo='C1'
                // ORDER BY d.RID.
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
                throw new Exception(CODE_PATH + "GiftExchangeDetail.GetDataList(...):" + ex.Message);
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
            // Uses the same null handling and WHERE/AND refusal as the unpaged overload, before
            // any database call.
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
            // The join is parenthesized and passed as the table name. The m. and d. aliases are
            // not visible outside a derived table, so here the filter and order must name result
            // columns such as CardNo or Item_Code; RID is given as the key field.
            string tbname = string.Format("({0})", SQL_GETLIST);
            SqlParameter[] parms = new SqlParameter[] { 
					SQLHelper.MakeInParam("@TableName",SqlDbType.VarChar,tbname),
					SQLHelper.MakeInParam("@SqlFilter",SqlDbType.VarChar,sqlFilter),
					SQLHelper.MakeInParam("@KeyFieldName",SqlDbType.VarChar,"RID"),
					SQLHelper.MakeInParam("@OrderBy",SqlDbType.VarChar,orderBy),	
					SQLHelper.MakeInParam("@PageIndex",SqlDbType.Int,currPage),			
					SQLHelper.MakeInParam("@PageSize",SqlDbType.Int,pageSize)				
				};
            try
            {
                // Runs on the inherited ConnectionString, while the other methods use
                // DBConfig.ConnectionString.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.StoredProcedure, PRO_GETLIST, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.GetDataList(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 返回数据集记录总数
        /// </summary>
        public int GetDataListCnt(string sqlFilter)
        {

            try
            {
                // The filter checks run inside the try here, so a rejected filter surfaces with
                // the CODE_PATH prefix.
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
                // Example: the template becomes SELECT COUNT(*) FROM (SELECT m.Shop_Code,... ON
                // m.RID=d.MasterID) as t, so the count is of joined item rows, not of master rows.
                this.SQL_GETLIST_CNT = string.Format(this.SQL_GETLIST_CNT, "(" + this.SQL_GETLIST + ") as t");

                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    // As with paging, the filter applies outside the derived table t and so names
                    // result columns; "Bill_Status='1'" gives ...) as t WHERE Bill_Status='1'.
                    sqlFilter = "WHERE " + sqlFilter;
                }
                string sqlStr = this.SQL_GETLIST_CNT + " " + sqlFilter;
                // COUNT(*) returns an int, so the boxed scalar unboxes directly.
                return (int)SQLHelper.ExecuteScalar(ConnectionString, CommandType.Text, sqlStr);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GiftExchangeDetail.GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion
    }
}
