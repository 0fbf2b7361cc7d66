/*
 * Maintains a shop's favourite charge items in the prefixed Charge_FavItems table: adding an item
 * with a sort position, deleting or reordering a row by its RID, and listing favourites joined
 * with their ChargeItems details. Unlike the transaction-bound data classes, each call here runs
 * on DBConfig.ConnectionString and takes effect on its own. GetDataList builds its SQL by
 * appending caller text, so filters and ordering are written against the aliases f for favourites
 * and d for item details. Errors are rethrown as new exceptions whose message starts with the code
 * path.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Config;
namespace PRINENOR.Modules.Membershop.Core.DataAccess.Consume
{
    public class FavItem : DAOBase
    {
        //代码路径
        private const string CODE_PATH = "DAL.FavItem.";
        private static string Tb_Prefix = DBConfig.Tb_Prefix;
        #region SQLStr
        /// <summary>
        /// Sort_Index is stored exactly as given; this class does not check it for gaps or
        /// duplicates.
        /// </summary>
        private string SQL_INSERT = @"INSERT INTO " + Tb_Prefix + "Charge_FavItems(Shop_Code,Item_Code,Sort_Index)" +
                                  @"VALUES(@Shop_Code,@Item_Code,@Sort_Index)";
        /// <summary>
        /// RID identifies a single favourite row; both reordering and deletion go through it.
        /// </summary>
        private string SQL_UPDATE_SORTINDEX = @"Update " + Tb_Prefix + "Charge_FavItems SET Sort_Index=@Sort_Index WHERE RID=@RID";
        private string SQL_DELETE = @"DELETE FROM " + Tb_Prefix + "Charge_FavItems WHERE RID=@RID";
        /// <summary>
        /// The inner join leaves out favourites whose Item_Code has no matching ChargeItems row.
        /// The statement ends without a WHERE clause so that GetDataList can append one.
        /// </summary>
        private string SQL_GETLIST = @"SELECT d.Item_Type,d.Category_Code,d.Item_Code,d.Item_Name,d.Unit,d.Price,d.Member_Discount,f.Sort_Index,f.RID FROM " + Tb_Prefix + "Charge_FavItems f INNER JOIN " + Tb_Prefix + "ChargeItems d on f.Item_Code=d.Item_Code";
        #endregion

        //数据库参数
        private SqlParameter[] parms;

        #region Insert 方法组
        /// <summary>
        /// Insert
        /// </summary>
        /// <returns></returns>
        public bool Insert(string shopCode, string itemCode, int sortIndex)
        {
            try
            {
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,shopCode),
                    SQLHelper.MakeInParam("@Item_Code",SqlDbType.VarChar,itemCode),
                    SQLHelper.MakeInParam("@Sort_Index",SqlDbType.Int,sortIndex)
                };
                // Runs outside any transaction; true when the row was inserted.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_INSERT, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.Insert(...):" + ex.Message);
            }
        }
        #endregion

        #region Delete 方法组
        public bool Delete(int RID)
        {
            try
            {
                SqlParameter[] parms_key = new SqlParameter[]{
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,RID)
                };
                // False when no row has this RID, for example one that was already deleted.
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_DELETE, parms_key);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.Delete(...):" + ex.Message);
            }
        }
        #endregion

        #region UpdateSortIndex 方法组
        public bool UpdateSortIndex(int RID, int sortIndex)
        {
            try
            {
                // Only this one row's Sort_Index changes, so reordering several favourites takes
                // one call per row.
                parms = new SqlParameter[]{
                    SQLHelper.MakeInParam("@Sort_Index",SqlDbType.Int,sortIndex),
                    SQLHelper.MakeInParam("@RID",SqlDbType.Int,RID)
                };
                int result = SQLHelper.ExecuteNonQuery(DBConfig.ConnectionString, CommandType.Text, SQL_UPDATE_SORTINDEX, parms);
                return (result > 0);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ChargeItem.UpdateSortIndex(...):" + ex.Message);
            }
        }
        #endregion

        #region GetDataList 方法组

        public DataTable GetDataList(string sqlFilter, string orderBy)
        {
            // Null is treated the same as no filter.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            // The trimmed, upper-cased copy is used only for the prefix checks, so " where x" and
            // "And x" are both rejected; the original text is what gets appended.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Because the filter is appended after "WHERE 1=1 AND", it must be a bare condition:
            // "f.Sort_Index>0" becomes "... ON f.Item_Code=d.Item_Code WHERE 1=1 AND
            // f.Sort_Index>0".
            string sql = SQL_GETLIST;
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sql += " WHERE 1=1 AND " + sqlFilter;
            }
            // orderBy is appended as-is after ORDER BY, for example "f.Sort_Index" lists
            // favourites in their stored order; without it the query sets no row order.
            if (!string.IsNullOrEmpty(orderBy))
            {
                sql += " ORDER BY " + orderBy;
            }
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sql);
                // Only the first result table is returned.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "FavItem.GetDataList(...):" + ex.Message);
            }
        }

        #endregion

        #region DataReaderToEntity 方法组
        /// <summary>
        /// Maps each ChargeMasterInfo property to an input parameter named after its column,
        /// sending the money amounts as Decimal, Operate_Date as DateTime, and Charge_ID and the
        /// point-card counters as Int.
        /// </summary>
        private SqlParameter[] GetParameters(ChargeMasterInfo entity)
        {
            return new SqlParameter[]{
                SQLHelper.MakeInParam("@Charge_ID",SqlDbType.Int,entity.Charge_ID),
                SQLHelper.MakeInParam("@Shop_Code",SqlDbType.VarChar,entity.Shop_Code),
                SQLHelper.MakeInParam("@Shop_Name",SqlDbType.VarChar,entity.Shop_Name),
                SQLHelper.MakeInParam("@Charge_Biz_Type",SqlDbType.VarChar,entity.Charge_Biz_Type),
                SQLHelper.MakeInParam("@BizNo",SqlDbType.VarChar,entity.BizNo),
                SQLHelper.MakeInParam("@CardNo",SqlDbType.VarChar,entity.CardNo),
                SQLHelper.MakeInParam("@MemberID",SqlDbType.VarChar,entity.MemberID),
                SQLHelper.MakeInParam("@Name",SqlDbType.VarChar,entity.Name),
                SQLHelper.MakeInParam("@Sex",SqlDbType.VarChar,entity.Sex),
                SQLHelper.MakeInParam("@MobileNo",SqlDbType.VarChar,entity.MobileNo),
                SQLHelper.MakeInParam("@Operate_Date",SqlDbType.DateTime,entity.Operate_Date),
                SQLHelper.MakeInParam("@Operator_Code",SqlDbType.VarChar,entity.Operator_Code),
                SQLHelper.MakeInParam("@Operator_Name",SqlDbType.VarChar,entity.Operator_Name),
                SQLHelper.MakeInParam("@Costs",SqlDbType.Decimal,entity.Costs),
                SQLHelper.MakeInParam("@Charges",SqlDbType.Decimal,entity.Charges),
                SQLHelper.MakeInParam("@Discounts",SqlDbType.Decimal,entity.Discounts),
                SQLHelper.MakeInParam("@SK_Amount",SqlDbType.Decimal,entity.SK_Amount),
                SQLHelper.MakeInParam("@ZL_Amount",SqlDbType.Decimal,entity.ZL_Amount),
                SQLHelper.MakeInParam("@PayType_Desc",SqlDbType.VarChar,entity.PayType_Desc),
                SQLHelper.MakeInParam("@Customer_Type",SqlDbType.VarChar,entity.Customer_Type),
                SQLHelper.MakeInParam("@Gift_Desc",SqlDbType.VarChar,entity.Gift_Desc),
                SQLHelper.MakeInParam("@Member_PointCardID",SqlDbType.Int,entity.Member_PointCardID),
                SQLHelper.MakeInParam("@PointCard_ConsumeQuantity",SqlDbType.Int,entity.PointCard_ConsumeQuantity),
                SQLHelper.MakeInParam("@PointCard_ID",SqlDbType.VarChar,entity.PointCard_ID),
                SQLHelper.MakeInParam("@PointCard_Name",SqlDbType.VarChar,entity.PointCard_Name),
                SQLHelper.MakeInParam("@Remark",SqlDbType.VarChar,entity.Remark),
                SQLHelper.MakeInParam("@Bill_Status",SqlDbType.VarChar,entity.Bill_Status),
                SQLHelper.MakeInParam("@Bill_Type",SqlDbType.VarChar,entity.Bill_Type),
                SQLHelper.MakeInParam("@BCX_BizNo",SqlDbType.VarChar,entity.BCX_BizNo),
                SQLHelper.MakeInParam("@CX_BizNo",SqlDbType.VarChar,entity.CX_BizNo),
                SQLHelper.MakeInParam("@Settle_Account_Flag",SqlDbType.VarChar,entity.Settle_Account_Flag)
            };
        }

        private SqlParameter[] GetKeyParameter(int charge_ID)
        {
            return new SqlParameter[]{
                    SQLHelper.MakeInParam("@Charge_ID",SqlDbType.Int,charge_ID)
                };
        }
        #endregion
    }
}
