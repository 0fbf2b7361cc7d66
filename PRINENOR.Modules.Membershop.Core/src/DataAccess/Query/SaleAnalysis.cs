/*
 * Runs aggregate sales and membership reports: charge totals per day or month, wallet top-ups and
 * new members over time, bill counts by amount band, checkouts by hour, meal durations, and sales
 * split by category, item, payment type and customer type. Every public method repeats one path.
 * It normalises the caller's filter, rejects text opening with WHERE or AND, prefixes it with AND,
 * and puts it in place of {SQLFilter} in its SQL template field. It then runs the text through
 * SQLHelper with the ConnectionString member and returns the first table. The templates are only
 * read, and no method depends on another having run.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.Core.DataAccess.Query
{
    public class SaleAnalysis : DAOBase
    {
        #region define

        /// <summary>
        /// Prefix for rethrown error messages, giving for example
        /// "DAL.SaleAnalysis.SaleAnalysis.Get_ItemSale_ByDay_DataList(...):" before the database
        /// error text.
        /// </summary>
        private const string CODE_PATH = "DAL.SaleAnalysis.";
        private System.Data.SqlClient.SqlParameter[] parms;

        #endregion

        #region method

        #region  营销销售统计
        /// <summary>
        /// 按 天 统计营销销售数据
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_ItemSale_ByDay_DataList(string sqlFilter)
        {
            // A null filter becomes empty, which leaves the template's WHERE 1=1 unrestricted, so
            // every row of the source is summed.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;

            // Only this trimmed, upper-cased copy is checked, so "  Where ..." is rejected too.
            // The text spliced into the SQL keeps the caller's original form.
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();

            // The template already supplies WHERE 1=1, so a filter opening with its own WHERE or
            // AND would produce invalid or doubled keywords.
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
                // Turns a bare condition into a continuation of the template's WHERE clause:
                // "Col='A'" becomes " AND Col='A'". Empty text is left alone so that no dangling
                // AND appears.
                sqlFilter = " AND " + sqlFilter;
            }
            string sql = SQL_GET_ITEMSALE_BY_DAY;
            // This is a plain text replacement, so the filter reaches the server exactly as given
            // after the checks above. The day template applies it to the joined va_Charge_Master
            // and va_Charge_Items rows, so it may use columns of either, through the aliases
            // master and items.
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                // ConnectionString here is the member this class inherits, not DBConfig.
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                // Each template is a single SELECT, so its rows are the first and only table of
                // the DataSet.
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                // Any failure, including a filter the server cannot parse, is rethrown as a plain
                // Exception. Its message is CODE_PATH, the class and method names and the original
                // message; the original exception is not attached.
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_ItemSale_ByDay_DataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按 月 统计营销销售数据
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_ItemSale_ByMonth_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Same checks and flow as the day report. The month template groups the same item-line
            // charges by year and month instead of by month and day.
            string sql = SQL_GET_ITEMSALE_BY_MONTH;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_ItemSale_ByMonth_DataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按天统计经营趋势
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Jingyingqushi_ByDay_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Sums Charges from va_Charge_Master alone, one value per bill rather than per item
            // line, grouped by month and day. The filter sees only master columns.
            string sql = SQL_GET_JINGYINGQUSHI_BY_DAY;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Jingyingqushi_ByDay_DataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按月统计经营趋势
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Jingyingqushi_ByMonth_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Month counterpart of the bill totals above, grouped by year and month.
            string sql = SQL_GET_JINGYINGQUSHI_BY_MONTH;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Jingyingqushi_ByMonth_DataList(...):" + e.Message);
            }
        }

        #endregion

        #region 会员充值统计
        /// <summary>
        /// 按天统计会员充值趋势
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Chongzhiqushi_ByDay_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Sums Pay_Amount of va_Member_WalletCharges rows by the month and day of Charge_Date.
            // The result keeps the column names ChargeDate and TotalCharges used by the sales
            // reports.
            string sql = SQL_GET_CHONGZHIQUSHI_BY_DAY;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Chongzhiqushi_ByDay_DataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按月统计会员充值趋势
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Chongzhiqushi_ByMonth_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Month counterpart of the top-up totals, grouped by the year and month of
            // Charge_Date.
            string sql = SQL_GET_CHONGZHIQUSHI_BY_MONTH;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Chongzhiqushi_ByMonth_DataList(...):" + e.Message);
            }
        }

        #endregion

        #region 会员办理趋势
        /// <summary>
        /// 按天统计会员办理趋势
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Huiyuanbanliqushi_ByDay_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Counts va_Member_BasicInfo rows per month and day of Create_Date, returned as
            // Create_Date text and TotalMemberCount.
            string sql = SQL_GET_HUIYUANBANLIQUSHI_BY_DAY;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Huiyuanbanliqushi_ByDay_DataList(...):" + e.Message);
            }
        }

        /// <summary>
        /// 按月统计会员办理趋势
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Huiyuanbanliqushi_ByMonth_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Month counterpart of the member count, grouped by year and month.
            string sql = SQL_GET_HUIYUANBANLIQUSHI_BY_MONTH;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Huiyuanbanliqushi_ByMonth_DataList(...):" + e.Message);
            }
        }

        #endregion

        #region 消费客单次数
        /// <summary>
        /// 统计消费客单次数
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Xiaofeidangci_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // This template starts with its own fixed conditions on Bill_Status and Bill_Type
            // instead of 1=1. The " AND " prefix added above joins the caller's condition to them
            // in the same way.
            string sql = SQL_GET_XIAOFEIDANGCI;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeidangci_DataList(...):" + e.Message);
            }
        }
        #endregion

        #region 消费时段统计
        /// <summary>
        /// 统计消费时段统计
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Xiaofeishiduan_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Counts va_Orders_CheckedOut rows per hour of Order_Date. The filter applies to that
            // table only.
            string sql = SQL_GET_XIAOFEISHIDUAN;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeishiduan_DataList(...):" + e.Message);
            }
        }

        #endregion

        #region 用餐时长

        /// <summary>
        /// 统计用餐时长
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Yongcanshichang_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // The template joins va_Orders_CheckedOut (alias O) to va_Charge_Master (alias c) on
            // Order_No before the filter, so the condition may use either alias. Only orders with
            // a matching charge row are counted.
            string sql = SQL_GET_YONGCANSHICHANG;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Yongcanshichang_DataList(...):" + e.Message);
            }
        }

        #endregion

        #region 销售分类统计

        /// <summary>
        /// 销售分类统计
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Fenleixiaoshou_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Sums item-line charges per category. The filter applies to the joined master (m),
            // item (i) and category (c) rows.
            string sql = SQL_GET_FENLEIXIAOSHOU;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Fenleixiaoshou_DataList(...):" + e.Message);
            }
        }

        #endregion

        #region 项目销售统计
        /// <summary>
        /// 项目销售统计
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Xiangmuxiaoshou_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // The filter is placed only inside the sales subquery. It narrows which sales are
            // summed, but not which catalogue items are listed, so items with no matching sales
            // still appear with zero totals.
            string sql = SQL_GET_XIANGMUXIAOSHOU;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiangmuxiaoshou_DataList(...):" + e.Message);
            }
        }
        #endregion

        #region 消费结账付款方式
        /// <summary>
        /// 消费结账付款方式统计
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_Fukuanfangshi_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // The template sums va_Charge_Payments.PayAmount per PayType_Code and PayType_Name
            // over payments joined to their va_Charge_Master row (aliases p and m), largest total
            // first.
            string sql = SQL_GET_FUKUANFANGSHI;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Fukuanfangshi_DataList(...):" + e.Message);
            }
        }

        #endregion

        #region 消费群体统计

        public DataTable Get_Xiaofeiqunti_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Sums bill Charges of va_Charge_Master per Customer_Type. The table is aliased member
            // in the template, so a qualified filter must use that alias.
            string sql = SQL_GET_XIAOFEIQUNTI;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeiqunti_DataList(...):" + e.Message);
            }
        }
        #endregion

        #region 会员储值统计
        /// <summary>
        /// 会员储值统计
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_WalletCharge_Fukuanfangshi_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // The template sums Pay_Amount of va_Member_WalletCharges per PayType_Code and
            // PayType_Name, largest total first. The filter sees only that table.
            string sql = SQL_GET_WALLETCHARGE_FUKUANFANGSHI;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_WalletCharge_Fukuanfangshi_DataList(...):" + e.Message);
            }
        }

        #endregion

        #region 会员计次卡录入统计
        /// <summary>
        /// 计次卡录入统计
        /// </summary>
        /// <param name="sqlFilter"></param>
        /// <returns></returns>
        public DataTable Get_PointCardCharge_Fukuanfangshi_DataList(string sqlFilter)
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
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }
            // Same grouping and order as the wallet top-up breakdown, but over
            // va_Member_PointCardCharges.
            string sql = SQL_GET_POINTCARDCHARGE_FUKUANFANGSHI;
            sql = sql.Replace("{SQLFilter}", sqlFilter);
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, sql);
                return ds.Tables[0];
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_PointCardCharge_Fukuanfangshi_DataList(...):" + e.Message);
            }
        }

        #endregion

        #endregion

        #region sql

        #region  营销销售统计


        /// <summary>
        /// Style 102 formats the date as yyyy.mm.dd, so the five characters from position 6 are
        /// "mm.dd". Grouping on that text adds up every item line of a day, and the zero-padded
        /// text sorts in calendar order within a year. The year is dropped, so the same day in
        /// different years lands in one group unless the filter limits the range.
        /// </summary>
        private string SQL_GET_ITEMSALE_BY_DAY = @"SELECT ChargeDate,SUM(Charges) as TotalCharges FROM 
(
SELECT items.Charges,SUBSTRING(convert(varchar(10),Operate_Date,102),6,5) as ChargeDate FROM va_Charge_Master master INNER JOIN va_Charge_Items items on master.Charge_ID=items.MasterID WHERE 1=1 {SQLFilter}
) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

        /// <summary>
        /// Cutting the style 102 text to varchar(7) keeps "yyyy.mm". Item charges are therefore
        /// summed per calendar month, and the groups sort in order across years.
        /// </summary>
        private string SQL_GET_ITEMSALE_BY_MONTH = @"SELECT ChargeDate,SUM(Charges) as TotalCharges FROM 
(
SELECT items.Charges,convert(varchar(7),Operate_Date,102) as ChargeDate FROM va_Charge_Master master INNER JOIN va_Charge_Items items on master.Charge_ID=items.MasterID WHERE 1=1 {SQLFilter}
) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

        /// <summary>
        /// Same day grouping as the item template, but over va_Charge_Master.Charges with no join,
        /// so each bill counts once.
        /// </summary>
        private string SQL_GET_JINGYINGQUSHI_BY_DAY = @"SELECT ChargeDate,SUM(Charges) as TotalCharges FROM 
(
SELECT Charges,SUBSTRING(convert(varchar(10),Operate_Date,102),6,5) as ChargeDate  FROM  va_Charge_Master WHERE 1=1 {SQLFilter}
) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

        /// <summary>
        /// Month version over bill totals, grouping by the "yyyy.mm" text.
        /// </summary>
        private string SQL_GET_JINGYINGQUSHI_BY_MONTH = @"SELECT ChargeDate,SUM(Charges) as TotalCharges FROM 
(
SELECT Charges,convert(varchar(7),Operate_Date,102) as ChargeDate  FROM  va_Charge_Master WHERE 1=1 {SQLFilter}
) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

        #endregion

        #region 会员充值统计

        /// <summary>
        /// Day grouping over wallet top-ups, using Charge_Date and Pay_Amount.
        /// </summary>
        private string SQL_GET_CHONGZHIQUSHI_BY_DAY = @"SELECT ChargeDate,SUM(Pay_Amount) as TotalCharges FROM 
(
SELECT Pay_Amount,SUBSTRING(convert(varchar(10),Charge_Date,102),6,5) as ChargeDate  FROM  va_Member_WalletCharges WHERE 1=1 {SQLFilter}
) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

        /// <summary>
        /// Month grouping over wallet top-ups.
        /// </summary>
        private string SQL_GET_CHONGZHIQUSHI_BY_MONTH = @"SELECT ChargeDate,SUM(Pay_Amount) as TotalCharges FROM 
(
SELECT Pay_Amount,convert(varchar(7),Charge_Date,102) as ChargeDate  FROM  va_Member_WalletCharges WHERE 1=1 {SQLFilter}
) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";


        #endregion

        #region 会员办理趋势

        /// <summary>
        /// The derived column reuses the name Create_Date, so the outer GROUP BY and ORDER BY work
        /// on the "mm.dd" text, not on the stored date. COUNT(*) counts one per member row.
        /// </summary>
        private string SQL_GET_HUIYUANBANLIQUSHI_BY_DAY = @"SELECT Create_Date,COUNT(*) as TotalMemberCount FROM 
(
SELECT MemberID,SUBSTRING(convert(varchar(10),Create_Date,102),6,5) as Create_Date FROM  va_Member_BasicInfo WHERE 1=1 {SQLFilter}
) AS T GROUP BY Create_Date ORDER BY Create_Date ASC";

        /// <summary>
        /// Same count, grouped by the "yyyy.mm" text.
        /// </summary>
        private string SQL_GET_HUIYUANBANLIQUSHI_BY_MONTH = @"SELECT Create_Date,COUNT(*) as TotalMemberCount FROM 
(
SELECT MemberID,convert(varchar(7),Create_Date,102) as Create_Date FROM  va_Member_BasicInfo WHERE 1=1 {SQLFilter}
) AS T GROUP BY Create_Date ORDER BY Create_Date ASC";
        #endregion

        #region 消费客单次数

        /// <summary>
        /// Bands are upper-inclusive: a bill of exactly 100 falls in the first band and 100.01 in
        /// the second, and 10000 in the 5000~10000 band. Zero or negative amounts fall in the first
        /// band, and a NULL amount falls to the ELSE label. Rows are grouped and sorted by label
        /// text, so the order follows characters, not amounts: '1000~1500元' sorts before
        /// '200~300元'. Consume_Level_Number is computed in the inner query but is not part of the
        /// outer result.
        /// </summary>
        private string SQL_GET_XIAOFEIDANGCI = @"SELECT COUNT(*) as TotalCount,Consume_Level FROM 
(
	SELECT 
	Charges,
	Case 
	When Charges<=100 THEN '0~100元'
	When Charges>100 AND Charges<=200 THEN '100~200元'
	When Charges>200 AND Charges<=300 THEN '200~300元'
	When Charges>300 AND Charges<=400 THEN '300~400元'
	When Charges>300 AND Charges<=400 THEN '300~400元'
	When Charges>400 AND Charges<=500 THEN '400~500元'
	When Charges>500 AND Charges<=600 THEN '500~600元'
	When Charges>600 AND Charges<=700 THEN '600~700元'
	When Charges>700 AND Charges<=800 THEN '700~800元'
	When Charges>800 AND Charges<=900 THEN '800~900元'
	When Charges>900 AND Charges<=1000 THEN '900~1000元'
	When Charges>1000 AND Charges<=1500 THEN '1000~1500元'
	When Charges>1500 AND Charges<=2000 THEN '1500~2000元'
	When Charges>2000 AND Charges<=3000 THEN '2000~3000元'
	When Charges>3000 AND Charges<=5000 THEN '3000~5000元'
	When Charges>5000 AND Charges<=10000 THEN '5000~10000元'
	ELSE '>10000元'
	END as 'Consume_Level',
	Case 
	When Charges<=100 THEN '001'
	When Charges>100 AND Charges<=200 THEN '002'
	When Charges>200 AND Charges<=300 THEN '003'
	When Charges>300 AND Charges<=400 THEN '004'
	When Charges>300 AND Charges<=400 THEN '005'
	When Charges>400 AND Charges<=500 THEN '006'
	When Charges>500 AND Charges<=600 THEN '007'
	When Charges>600 AND Charges<=700 THEN '008'
	When Charges>700 AND Charges<=800 THEN '009'
	When Charges>800 AND Charges<=900 THEN '010'
	When Charges>900 AND Charges<=1000 THEN '011'
	When Charges>1000 AND Charges<=1500 THEN '012'
	When Charges>1500 AND Charges<=2000 THEN '013'
	When Charges>2000 AND Charges<=3000 THEN '014'
	When Charges>3000 AND Charges<=5000 THEN '015'
	When Charges>5000 AND Charges<=10000 THEN '016'
	ELSE '999'
	END as 'Consume_Level_Number'
	FROM va_Charge_Master WHERE Bill_Status='1' AND Bill_Type='1' {SQLFilter}
)
AS T GROUP by Consume_Level Order by Consume_Level ASC";

        #endregion

        #region 消费时段

        /// <summary>
        /// Style 114 gives hh:mi:ss:mmm, so the first two characters are the 24-hour hour, which is
        /// converted to int. A checkout at 14:35 gives 14 and lands in '14~15点'. Hours run from 0
        /// to 23, so only a NULL Order_Date reaches the ELSE label. The zero-padded labels make
        /// text order match hour order.
        /// </summary>
        private string SQL_GET_XIAOFEISHIDUAN = @"SELECT Consume_Timespan,Count(*) as TotalCount FROM
(
	SELECT
	Order_Date,
	Order_Time,
	Case
	WHEN Order_Time>=0 AND Order_Time<1 Then '00~01点'
	WHEN Order_Time>=1 AND Order_Time<2 Then '01~02点'
	WHEN Order_Time>=2 AND Order_Time<3 Then '02~03点'
	WHEN Order_Time>=3 AND Order_Time<4 Then '03~04点'
	WHEN Order_Time>=4 AND Order_Time<5 Then '04~05点'
	WHEN Order_Time>=5 AND Order_Time<6 Then '05~06点'
	WHEN Order_Time>=6 AND Order_Time<7 Then '06~07点'
	WHEN Order_Time>=7 AND Order_Time<8 Then '07~08点'
	WHEN Order_Time>=8 AND Order_Time<9 Then '08~09点'
	WHEN Order_Time>=9 AND Order_Time<10 Then '09~10点'
	WHEN Order_Time>=10 AND Order_Time<11 Then '10~11点'
	WHEN Order_Time>=11 AND Order_Time<12 Then '11~12点'
	WHEN Order_Time>=12 AND Order_Time<13 Then '12~13点'
	WHEN Order_Time>=13 AND Order_Time<14 Then '13~14点'
	WHEN Order_Time>=14 AND Order_Time<15 Then '14~15点'
	WHEN Order_Time>=15 AND Order_Time<16 Then '15~16点'
	WHEN Order_Time>=16 AND Order_Time<17 Then '16~17点'
	WHEN Order_Time>=17 AND Order_Time<18 Then '17~18点'
	WHEN Order_Time>=18 AND Order_Time<19 Then '18~19点'
	WHEN Order_Time>=19 AND Order_Time<20 Then '19~20点'
	WHEN Order_Time>=20 AND Order_Time<21 Then '20~21点'
	WHEN Order_Time>=21 AND Order_Time<22 Then '21~22点'
	WHEN Order_Time>=22 AND Order_Time<23 Then '22~23点'
	WHEN Order_Time>=23 Then '23~0点'
	ELSE '其它'
	END
	AS 'Consume_Timespan'
	
	FROM
	(
		SELECT Order_Date,Convert(int,SUBSTRING(convert(varchar(16),Order_Date,114), 1,2)) as Order_Time FROM va_Orders_CheckedOut WHERE 1=1 {SQLFilter}
	) AS T 
) AS T GROUP BY Consume_Timespan ORDER BY Consume_Timespan ASC";
        #endregion

        #region 用餐时长

        /// <summary>
        /// datediff(Mi, ...) counts minute boundaries crossed from the order time to the charge's
        /// Operate_Date. Bands are lower-inclusive: 75 minutes gives '1~1.5小时', and 180 or more, or
        /// a NULL time, falls to the ELSE label. A charge recorded before the order time gives a
        /// negative span and lands in the first band. The middle query's label reuses the name
        /// UsedTimespan, which is what the outer GROUP BY groups on. There is no ORDER BY, so row
        /// order is left to the server.
        /// </summary>
        private string SQL_GET_YONGCANSHICHANG = @"SELECT UsedTimespan,Count(*) as TotalCount
From(
	SELECT 
	Order_Date,
	Operate_Date,
	Case 
	When UsedTimespan<30 THEN '0~0.5小时'
	When UsedTimespan>=30 AND UsedTimespan<60 THEN '0.5~1小时'
	When UsedTimespan>=60 AND UsedTimespan<90 THEN '1~1.5小时'
	When UsedTimespan>=90 AND UsedTimespan<120 THEN '1.5~2小时'
	When UsedTimespan>=120 AND UsedTimespan<180 THEN '2~3小时'
	ELSE '>3小时'
	END as 'UsedTimespan'
	FROM
	(
	SELECT o.Order_Date,c.Operate_Date,datediff(Mi,o.Order_Date,c.Operate_Date) as UsedTimespan FROM va_Orders_CheckedOut  O INNER JOIN va_Charge_Master c ON o.Order_No=c.Order_No WHERE 1=1 {SQLFilter}
	) as t 
) as t GROUP BY UsedTimespan";

        #endregion

        #region 销售分类统计

        /// <summary>
        /// The inner joins drop item lines whose category code has no row in
        /// va_ChargeItemCategories. Totals are sorted largest first.
        /// </summary>
        private string SQL_GET_FENLEIXIAOSHOU = @"SELECT Item_Category,Category_Name,SUM(i.Charges) as TotalCharges FROM va_Charge_Master m INNER JOIN va_Charge_Items i on m.Charge_ID=i.MasterID INNER JOIN va_ChargeItemCategories c on i.Item_Category=c.Category_Code WHERE 1=1 {SQLFilter} GROUP BY Item_Category,Category_Name ORDER BY TotalCharges DESC";


        #endregion

        #region 项目销售统计

        /// <summary>
        /// Starts from the va_ChargeItems catalogue and left-joins the per-item sales totals. An
        /// item with no matching sales therefore still appears, with ISNULL giving 0 for charges
        /// and quantity. The Shop_Code and Item_Type conditions are fixed literals that apply
        /// whatever the filter is. TOP 500 is applied after ordering by category code and then
        /// charges, so with more than 500 matching catalogue items the rows of the last categories
        /// are cut off.
        /// </summary>
        private string SQL_GET_XIANGMUXIAOSHOU = @"SELECT TOP 500
Category_Code,
Category_Name,
Item_Code,
Item_Name,
Unit,         
ISNULL(TotalCharges, 0) AS TotalCharges,
ISNULL(TotalQuantity, 0) AS TotalQuantity
FROM  (
	SELECT 
	d.Item_Code,
	d.Item_Name,
    	d.Unit,
	c.Category_Code,
	c.Category_Name,
	t.TotalCharges,
	t.TotalQuantity
	FROM va_ChargeItems d 
	INNER JOIN va_ChargeItemCategories c ON d.Category_Code=c.Category_Code
	LEFT JOIN (
		SELECT Item_Code,Item_Name,SUM(i.Charges) AS TotalCharges,SUM(i.Quantity) as TotalQuantity FROM va_Charge_Master m INNER JOIN va_Charge_Items i ON m.Charge_ID=i.MasterID WHERE 1=1 {SQLFilter} GROUP BY Item_Code,Item_Name
	) AS t ON d.Item_Code=t.Item_Code WHERE (d.Shop_Code='001' OR d.Shop_Code='000') AND d.Item_Type<>'3'     
) as t
ORDER BY Category_Code ASC,TotalCharges DESC";


        #endregion 

        #region 消费结账付款方式

        /// <summary>
        /// 消费结账付款方式统计
        /// </summary>
        private string SQL_GET_FUKUANFANGSHI = @"SELECT p.PayType_Code,p.PayType_Name,SUM(p.PayAmount) as TotalCharges FROM va_Charge_Master m INNER JOIN va_Charge_Payments p ON m.Charge_ID=p.MasterID WHERE 1=1 {SQLFilter} GROUP BY p.PayType_Code,p.PayType_Name ORDER BY TotalCharges DESC";


        /// <summary>
        /// The CASE maps Customer_Type '1' and '2' to their labels and any other value, NULL
        /// included, to the third label. GROUP BY uses the raw column, so each distinct other value
        /// still gives its own row under that same label.
        /// </summary>
        private string SQL_GET_XIAOFEIQUNTI = @"SELECT 
CASE Customer_Type
WHEN '1' THEN '会员'
WHEN '2' THEN '散客'
ELSE '其他' END  as Customer_Type,
SUM(Charges) AS TotalCharges 
FROM va_Charge_Master member 
WHERE 1=1 {SQLFilter}
GROUP BY Customer_Type 
ORDER BY Customer_Type";



        #endregion

        #region 会员储值统计

        /// <summary>
        /// 会员储值统计
        /// </summary>

        private string SQL_GET_WALLETCHARGE_FUKUANFANGSHI = @"SELECT PayType_Code,PayType_Name,SUM(Pay_Amount) as TotalCharges FROM va_Member_WalletCharges  WHERE 1=1 {SQLFilter} GROUP BY PayType_Code,PayType_Name ORDER BY TotalCharges DESC";

        #endregion

        #region

        /// <summary>
        /// 会员计次卡录入统计
        /// </summary>

        private string SQL_GET_POINTCARDCHARGE_FUKUANFANGSHI = @"SELECT PayType_Code,PayType_Name,SUM(Pay_Amount) as TotalCharges FROM va_Member_PointCardCharges  WHERE 1=1 {SQLFilter} GROUP BY PayType_Code,PayType_Name ORDER BY TotalCharges DESC";

        #endregion

        #endregion
    }
}
