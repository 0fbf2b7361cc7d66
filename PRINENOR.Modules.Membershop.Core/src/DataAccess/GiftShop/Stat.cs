/*
 * Sums gift-shop order line items by item code, name and unit, sorted by total quantity,
 * descending, and skips orders whose status is '902'. A caller's condition is added with AND to
 * the inner query's WHERE clause, and the first table of the returned DataSet is the result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Config;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.GiftShop
{
    /// <summary>
    /// 数据访问类:Stat
    /// </summary>
    public class Stat : DAOBase
    {
        #region 日志代码路径
        /// <summary>
        /// Joined at 56 into the prefix "DAL.Stat.Stat.GetGiftOrderStatDataList(...):".
        /// </summary>
        private const string CODE_PATH = "DAL.Stat.";
        #endregion

        #region 定义基础SQL语句。
        /// <summary>
        /// 获取订单统计：行消费积分汇总数据（GiftOrder.Create_Date以及Order.Order_Status为主）
        /// </summary>
        private string SQL_GET_GIFTORDER_GIFTSTAT_LIST = @"SELECT Item_Code,Item_Name,Unit,SUM(Quantity) as TotalQuantity,SUM(Amount) as TotalAmount FROM 
(SELECT o.Create_Date,o.Order_No,o.Order_Status,i.* FROM va_GiftShop_Orders o INNER JOIN va_GiftShop_Order_Items i ON o.RID=i.Order_ID Where 1=1 AND o.Order_Status<>'902' {0})
AS T GROUP BY Item_Code,Item_Name,Unit ORDER BY TotalQuantity DESC";
        //---------------------------存储过程相关------------------------
        private string PRO_GETLIST = "va_Pager201301";
        #endregion

        #region 定义变量
        private SqlParameter[] parms;
        #endregion

        #region 实现基类的方法。
        /// <summary>
        /// 获取订单统计：行消费积分汇总数据（GiftOrder.Create_Date以及Order.Order_Status为主）
        /// </summary>
        /// <param name="sqlFilter">附加的查询条件</param>
        /// <returns>返回数据表DataTable对象</returns>
        public DataTable GetGiftOrderStatDataList(string sqlFilter)
        {
            // Null becomes empty, so ToUpper and Trim cannot throw, and an empty filter adds no
            // condition.
            sqlFilter = sqlFilter == null ? String.Empty : sqlFilter;
            string sqlFilterStr = sqlFilter.ToUpper().Trim();
            // The checks use an upper-cased, trimmed copy, so " where x" and "And x" are both
            // rejected, because the AND is prepended below.
            if (sqlFilterStr.StartsWith("WHERE")) { throw new Exception("参数[sqlFilter]的值不能以\"where\"开头！"); }
            if (sqlFilterStr.StartsWith("AND")) { throw new Exception("参数[sqlFilter]的值不能以\"and\"开头！"); }
            // For example, "o.Order_Status='1'" becomes " AND o.Order_Status='1'", which follows
            // the '902' test.
            if (!string.IsNullOrEmpty(sqlFilter)) { sqlFilter = " AND " + sqlFilter; }
            
            string sqlList = string.Format(SQL_GET_GIFTORDER_GIFTSTAT_LIST, sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(DBConfig.ConnectionString, CommandType.Text, sqlList);
                // Table 0 holds Item_Code, Item_Name, Unit, TotalQuantity and TotalAmount.
                return ds.Tables[0];
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetGiftOrderStatDataList(...):" + ex.Message);
            }
        }

        #endregion

    }
}
