/*
 * Builds a per-item summary of gift shop order lines and returns it as a DataTable, summing
 * quantity and amount for each item code, name and unit over orders whose status is not '902'. The
 * caller's raw SQL filter is placed inside the inner query before grouping, so it narrows which
 * order lines are counted. The rows come back sorted by total quantity, largest first.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Config;


namespace PRINENOR.Modules.ObneVel.Core.DataAccess.GiftShop
{
     /// <summary>
     /// 用于统计
     /// </summary>
    public class Stat:DAOBase
    {
        private const string CODE_PATH = "DAL.Stat.";
        private string SQL_GET_GIFTORDER_GIFTSTAT_LIST = @"SELECT Item_Code,Item_Name,Unit,SUM(Quantity) as TotalQuantity,SUM(Amount) as TotalAmount FROM 
(SELECT o.Create_Date,o.Order_No,o.Order_Status,i.* FROM va_GiftShop_Orders o INNER JOIN va_GiftShop_Order_Items i ON o.RID=i.Order_ID Where 1=1 AND o.Order_Status<>'902' {0})
AS T GROUP BY Item_Code,Item_Name,Unit ORDER BY TotalQuantity DESC";
        //列表分页存储过程
        private string PRO_GETLIST = "va_Pager201301";
        private SqlParameter[] parms;
        /// <summary>
        /// 指定实体类型和指定日期订单中总共收入的礼品统计表
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable GetGiftOrderStatDataList(string sqlFilter)
        {
            sqlFilter = (sqlFilter == null) ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE")) throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            if (sqlFilterUpper.StartsWith("AND")) throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！");

            if (!string.IsNullOrEmpty(sqlFilter))
            {
                // The template's WHERE already ends with a condition, so a filter must be joined
                // with AND. For example, "o.Order_No='A1'" becomes " AND o.Order_No='A1'" inside
                // the subquery, where the o and i aliases are still in scope.
                sqlFilter = " AND " + sqlFilter;
            }
            string sqlStr = string.Format(SQL_GET_GIFTORDER_GIFTSTAT_LIST,sqlFilter);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text,
                    sqlStr, parms);
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetGiftOrderStatDataList(...):" + ex.Message);
            }
        }

    }
}
