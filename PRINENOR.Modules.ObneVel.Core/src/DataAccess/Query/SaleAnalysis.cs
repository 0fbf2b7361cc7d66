/*
 * Produces report tables for trends, spend bands, order hours, meal durations, category and item
 * sales, and payment types. Every public method takes the same path: it normalises and checks the
 * caller's bare filter, prefixes it with " AND ", puts it in place of the {SQLFilter} token of one
 * fixed SQL template, runs the text and returns the first result table. A filter therefore has to
 * use the columns or aliases visible at the WHERE of its template. Database errors are rethrown
 * with the class code path in the message.
 */
using System;
using PRINENOR.Utils;
using System.Data;
using System.Data.SqlClient;
namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Query
{
	/// <summary>
	/// The templates name their tables in full with the va_ prefix written in, and each is used
	/// only by the method of the matching name.
	/// </summary>
	public class SaleAnalysis : DAOBase
	{
                
        /// <summary>
        /// 表示当前代码位置的路径会显示在错误信息中
        /// </summary>
        private const string CODE_PATH = "DAL.SaleAnalysis.";
        
        private SqlParameter[] parms;

        #region 营业趋势
        /// <summary>
        /// Revenue per day: Charges from va_Charge_Master are summed under a month.day text key
        /// taken from Operate_Date.
        /// </summary>
        public DataTable Get_Jingyingqushi_ByDay_DataList(string sqlFilter)
		{
            // Null becomes empty, meaning no filter. The checks read the trimmed upper-case text,
            // so leading blanks or lower case do not get past them. They throw before the try, so
            // these messages are not wrapped with the code path.
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            // Each template's WHERE already ends in 1=1 or in fixed conditions, so the filter must
            // arrive as " AND ..."; an empty filter adds nothing and the query stays valid.
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_JINGYINGQUSHI_BY_DAY;
            // Replace fills the named token literally, so braces inside the filter text cannot
            // upset the substitution the way they would with string.Format.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                // Message example:
                // "DAL.SaleAnalysis.SaleAnalysis.Get_Jingyingqushi_ByDay_DataList(...):" followed
                // by the database message; only the text of the original exception is kept.
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Jingyingqushi_ByDay_DataList(...):" + Exp.Message);
            }
		}

        /// <summary>
        /// Revenue per month; the steps are the same as the daily version and only the template's
        /// date key differs.
        /// </summary>
        public DataTable Get_Jingyingqushi_ByMonth_DataList(string sqlFilter)
		{
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_JINGYINGQUSHI_BY_MONTH;
            // The filter lands in the inner SELECT, before grouping, so it can name any
            // va_Charge_Master column, such as Operate_Date, and not the text key.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Jingyingqushi_ByMonth_DataList(...):" + Exp.Message);
            }
		}
	    #endregion

        #region 充值趋势
        /// <summary>
        /// Recharge per day: Pay_Amount from va_Member_WalletCharges is summed under a month.day
        /// key from Charge_Date. The sum is still returned as TotalCharges.
        /// </summary>
        public DataTable Get_Chongzhiqushi_ByDay_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_CHONGZHIQUSHI_BY_DAY;
            // Filter columns come from va_Member_WalletCharges, for example Charge_Date or
            // PayType_Code.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Chongzhiqushi_ByDay_DataList(...):" + Exp.Message);
            }
        }

        /// <summary>
        /// Recharge per month, keyed by the yyyy.mm text of Charge_Date.
        /// </summary>
        public DataTable Get_Chongzhiqushi_ByMonth_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_CHONGZHIQUSHI_BY_MONTH;
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Chongzhiqushi_ByMonth_DataList(...):" + Exp.Message);
            }
        }
	    #endregion

        #region 会员办理趋势
        /// <summary>
        /// New members per day from va_Member_BasicInfo. The day key reuses the name Create_Date,
        /// so the returned Create_Date column holds month.day text, not a date.
        /// </summary>
        public DataTable Get_Huiyuanbanliqushi_ByDay_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_HUIYUANBANLIQUSHI_BY_DAY;
            // Inside the template the filter applies to the base table, so Create_Date in the
            // filter still means the original date column, not the text key.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Huiyuanbanliqushi_ByDay_DataList(...):" + Exp.Message);
            }
        }

        /// <summary>
        /// New members per month; rows are grouped by the yyyy.mm key and counted with COUNT(*).
        /// </summary>
        public DataTable Get_Huiyuanbanliqushi_ByMonth_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_HUIYUANBANLIQUSHI_BY_MONTH;
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Huiyuanbanliqushi_ByMonth_DataList(...):" + Exp.Message);
            }
        }
	    #endregion

        #region 消费档次
        /// <summary>
        /// Counts bills per spend band. The template already keeps only Bill_Status='1' and
        /// Bill_Type='1', and the filter is ANDed after those. Bands are closed at the top: Charges
        /// of exactly 100 fall into '0~100元', 100.5 into '100~200元' and anything above 10000 into
        /// '&gt;10000元'. Rows are ordered by the band text, so '1000~1500元' comes before
        /// '200~300元'.
        /// </summary>
        public DataTable Get_Xiaofeidangci_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_XIAOFEIDANGCI;
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeidangci_DataList(...):" + Exp.Message);
            }
        }
	    #endregion

        #region 消费时段
        /// <summary>
        /// Counts checked-out orders per hour of Order_Date. Style 114 renders the time as
        /// hh:mi:ss:mmm on a 24-hour clock, and its first two characters become the hour: 13:45
        /// gives 13 and the band '13~14点'. A NULL Order_Date gives a NULL hour, which matches no
        /// WHEN and lands in '其它'. The labels are zero-padded, so text order is hour order.
        /// </summary>
        public DataTable Get_Xiaofeishiduan_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_XIAOFEISHIDUAN;
            // The filter sits in the innermost SELECT over va_Orders_CheckedOut, so it uses that
            // table's columns, such as Order_Date.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeishiduan_DataList(...):" + Exp.Message);
            }
        }
	    #endregion

        #region 用餐时长
        /// <summary>
        /// Counts meals per duration band. Each checked-out order is joined to its va_Charge_Master
        /// row on Order_No, and the minutes from Order_Date to the charge's Operate_Date are
        /// measured. For example, 75 minutes lands in '1~1.5小时' and exactly 180 in '&gt;3小时'. The
        /// template has no ORDER BY, so band order is left to the server.
        /// </summary>
        public DataTable Get_Yongcanshichang_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_YONGCANSHICHANG;
            // The filter sits inside the join, so columns present in both tables, such as
            // Order_No, need the aliases o or c, for example c.Operate_Date.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Yongcanshichang_DataList(...):" + Exp.Message);
            }
        }
	    #endregion

        #region 分类销售统计
        /// <summary>
        /// Sales per category: va_Charge_Items lines are summed per Item_Category and joined to the
        /// category dictionary for Category_Name, largest total first. All joins are inner, so
        /// categories with no sold lines do not appear.
        /// </summary>
        public DataTable Get_Fenleixiaoshou_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_FENLEIXIAOSHOU;
            // The filter may use the aliases m for va_Charge_Master, i for va_Charge_Items and c
            // for the category dictionary.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Fenleixiaoshou_DataList(...):" + Exp.Message);
            }
        }
	    #endregion

        #region 项目销售统计
        /// <summary>
        /// Sales per item. Every dictionary item with Shop_Code '001' or '000' is listed with its
        /// category, even without sales, because sales are LEFT JOINed and ISNULL turns missing
        /// totals into 0. The list is sorted by Category_Code, then TotalCharges descending, and
        /// then cut to the first 500 rows.
        /// </summary>
        public DataTable Get_Xiangmuxiaoshou_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_XIANGMUXIAOSHOU;
            // The filter only narrows the sales subquery, where the aliases m and i exist; it
            // never removes items from the list, it only makes their totals 0.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Xiangmuxiaoshou_DataList(...):" + Exp.Message);
            }
        }
	    #endregion

        #region 付款方式
        
        /// <summary>
        /// Bill payments per pay type: va_Charge_Payments rows are joined to their va_Charge_Master
        /// row and their PayAmount summed per PayType_Code and PayType_Name, largest first.
        /// </summary>
        public DataTable Get_Fukuanfangshi_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_FUKUANFANGSHI;
            // The filter may use m for the bill master and p for the payment rows.
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);
            
            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_Fukuanfangshi_DataList(...):" + Exp.Message);
            }
        }

        /// <summary>
        /// The same pay-type breakdown for wallet recharges, read from va_Member_WalletCharges with
        /// no join, so the filter names that table's columns without an alias.
        /// </summary>
        public DataTable Get_WalletCharge_Fukuanfangshi_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_WALLETCHARGE_FUKUANFANGSHI;
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_WalletCharge_Fukuanfangshi_DataList(...):" + Exp.Message);
            }
        }

        /// <summary>
        /// The same breakdown for point-card recharges from va_Member_PointCardCharges.
        /// </summary>
        public DataTable Get_PointCardCharge_Fukuanfangshi_DataList(string sqlFilter)
        {
            sqlFilter = sqlFilter == null ? string.Empty : sqlFilter;
            string sqlFilterUpper = sqlFilter.ToUpper().Trim();
            if (sqlFilterUpper.StartsWith("WHERE"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"where\"开头！");
            }
            if (sqlFilterUpper.StartsWith("AND"))
            {
                throw new System.Exception("参数[sqlFilter]的值不能以\"and\"开头！");
            }
            if (!string.IsNullOrEmpty(sqlFilter))
            {
                sqlFilter = " AND " + sqlFilter;
            }

            string strSql = SQL_GET_POINTCARDCHARGE_FUKUANFANGSHI;
            strSql = strSql.Replace("{SQLFilter}", sqlFilter);

            try
            {
                DataSet ds = SQLHelper.ExecuteDataset(ConnectionString, CommandType.Text, strSql, this.parms);
                return ds.Tables[0];
            }
            catch (System.Exception Exp)
            {
                throw new System.Exception(CODE_PATH + "SaleAnalysis.Get_PointCardCharge_Fukuanfangshi_DataList(...):" + Exp.Message);
            }
        }
        #endregion


        #region 语句

        /// <summary>
        /// 营业趋势统计
        /// </summary>
        private string SQL_GET_JINGYINGQUSHI_BY_DAY = "SELECT ChargeDate,SUM(Charges) as TotalCharges FROM \r\n(\r\nSELECT Charges,SUBSTRING(convert(varchar(10),Operate_Date,102),6,5) as ChargeDate  FROM  va_Charge_Master WHERE 1=1 {SQLFilter}\r\n) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

        /// <summary>
        /// Style 102 renders a date as yyyy.mm.dd. The daily templates keep characters 6 to 10, the
        /// mm.dd part, while varchar(7) here keeps yyyy.mm. Both keys are text, so ascending order
        /// follows the calendar, and the daily key carries no year.
        /// </summary>
        private string SQL_GET_JINGYINGQUSHI_BY_MONTH = "SELECT ChargeDate,SUM(Charges) as TotalCharges FROM \r\n(\r\nSELECT Charges,convert(varchar(7),Operate_Date,102) as ChargeDate  FROM  va_Charge_Master WHERE 1=1 {SQLFilter}\r\n) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

        
        /// <summary>
        /// 充值趋势统计
        /// </summary>
        private string SQL_GET_CHONGZHIQUSHI_BY_DAY = "SELECT ChargeDate,SUM(Pay_Amount) as TotalCharges FROM \r\n(\r\nSELECT Pay_Amount,SUBSTRING(convert(varchar(10),Charge_Date,102),6,5) as ChargeDate  FROM  va_Member_WalletCharges WHERE 1=1 {SQLFilter}\r\n) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

        /// <summary>
        /// Same day and month keys as the revenue templates, taken from Charge_Date, with
        /// Pay_Amount summed.
        /// </summary>
        private string SQL_GET_CHONGZHIQUSHI_BY_MONTH = "SELECT ChargeDate,SUM(Pay_Amount) as TotalCharges FROM \r\n(\r\nSELECT Pay_Amount,convert(varchar(7),Charge_Date,102) as ChargeDate  FROM  va_Member_WalletCharges WHERE 1=1 {SQLFilter}\r\n) AS T GROUP BY ChargeDate ORDER BY ChargeDate ASC";

       
        /// <summary>
        /// 会员办理趋势统计
        /// </summary>
        private string SQL_GET_HUIYUANBANLIQUSHI_BY_DAY = "SELECT Create_Date,COUNT(*) as TotalMemberCount FROM \r\n(\r\nSELECT MemberID,SUBSTRING(convert(varchar(10),Create_Date,102),6,5) as Create_Date FROM  va_Member_BasicInfo WHERE 1=1 {SQLFilter}\r\n) AS T GROUP BY Create_Date ORDER BY Create_Date ASC";

        /// <summary>
        /// The inner alias Create_Date replaces the column only outside the subquery; its WHERE,
        /// where the filter lands, still sees the original date.
        /// </summary>
        private string SQL_GET_HUIYUANBANLIQUSHI_BY_MONTH = "SELECT Create_Date,COUNT(*) as TotalMemberCount FROM \r\n(\r\nSELECT MemberID,convert(varchar(7),Create_Date,102) as Create_Date FROM  va_Member_BasicInfo WHERE 1=1 {SQLFilter}\r\n) AS T GROUP BY Create_Date ORDER BY Create_Date ASC";     


        /// <summary>
        /// 消费档次统计
        /// </summary>
        private string SQL_GET_XIAOFEIDANGCI = "SELECT COUNT(*) as TotalCount,Consume_Level FROM \r\n(\r\n\tSELECT \r\n\tCharges,\r\n\tCase \r\n\tWhen Charges<=100 THEN '0~100元'\r\n\tWhen Charges>100 AND Charges<=200 THEN '100~200元'\r\n\tWhen Charges>200 AND Charges<=300 THEN '200~300元'\r\n\tWhen Charges>300 AND Charges<=400 THEN '300~400元'\r\n\tWhen Charges>300 AND Charges<=400 THEN '300~400元'\r\n\tWhen Charges>400 AND Charges<=500 THEN '400~500元'\r\n\tWhen Charges>500 AND Charges<=600 THEN '500~600元'\r\n\tWhen Charges>600 AND Charges<=700 THEN '600~700元'\r\n\tWhen Charges>700 AND Charges<=800 THEN '700~800元'\r\n\tWhen Charges>800 AND Charges<=900 THEN '800~900元'\r\n\tWhen Charges>900 AND Charges<=1000 THEN '900~1000元'\r\n\tWhen Charges>1000 AND Charges<=1500 THEN '1000~1500元'\r\n\tWhen Charges>1500 AND Charges<=2000 THEN '1500~2000元'\r\n\tWhen Charges>2000 AND Charges<=3000 THEN '2000~3000元'\r\n\tWhen Charges>3000 AND Charges<=5000 THEN '3000~5000元'\r\n\tWhen Charges>5000 AND Charges<=10000 THEN '5000~10000元'\r\n\tELSE '>10000元'\r\n\tEND as 'Consume_Level'\r\n\tFROM va_Charge_Master WHERE Bill_Status='1' AND Bill_Type='1' {SQLFilter}\r\n)\r\nAS T GROUP by Consume_Level Order by Consume_Level ASC";     


        /// <summary>
        /// 消费时段统计
        /// </summary>
        private string SQL_GET_XIAOFEISHIDUAN = "SELECT Consume_Timespan,Count(*) as TotalCount FROM\r\n(\r\n\tSELECT\r\n\tOrder_Date,\r\n\tOrder_Time,\r\n\tCase\r\n\tWHEN Order_Time>=0 AND Order_Time<1 Then '00~01点'\r\n\tWHEN Order_Time>=1 AND Order_Time<2 Then '01~02点'\r\n\tWHEN Order_Time>=2 AND Order_Time<3 Then '02~03点'\r\n\tWHEN Order_Time>=3 AND Order_Time<4 Then '03~04点'\r\n\tWHEN Order_Time>=4 AND Order_Time<5 Then '04~05点'\r\n\tWHEN Order_Time>=5 AND Order_Time<6 Then '05~06点'\r\n\tWHEN Order_Time>=6 AND Order_Time<7 Then '06~07点'\r\n\tWHEN Order_Time>=7 AND Order_Time<8 Then '07~08点'\r\n\tWHEN Order_Time>=8 AND Order_Time<9 Then '08~09点'\r\n\tWHEN Order_Time>=9 AND Order_Time<10 Then '09~10点'\r\n\tWHEN Order_Time>=10 AND Order_Time<11 Then '10~11点'\r\n\tWHEN Order_Time>=11 AND Order_Time<12 Then '11~12点'\r\n\tWHEN Order_Time>=12 AND Order_Time<13 Then '12~13点'\r\n\tWHEN Order_Time>=13 AND Order_Time<14 Then '13~14点'\r\n\tWHEN Order_Time>=14 AND Order_Time<15 Then '14~15点'\r\n\tWHEN Order_Time>=15 AND Order_Time<16 Then '15~16点'\r\n\tWHEN Order_Time>=16 AND Order_Time<17 Then '16~17点'\r\n\tWHEN Order_Time>=17 AND Order_Time<18 Then '17~18点'\r\n\tWHEN Order_Time>=18 AND Order_Time<19 Then '18~19点'\r\n\tWHEN Order_Time>=19 AND Order_Time<20 Then '19~20点'\r\n\tWHEN Order_Time>=20 AND Order_Time<21 Then '20~21点'\r\n\tWHEN Order_Time>=21 AND Order_Time<22 Then '21~22点'\r\n\tWHEN Order_Time>=22 AND Order_Time<23 Then '22~23点'\r\n\tWHEN Order_Time>=23 Then '23~0点'\r\n\tELSE '其它'\r\n\tEND\r\n\tAS 'Consume_Timespan'\r\n\t\r\n\tFROM\r\n\t(\r\n\t\tSELECT Order_Date,Convert(int,SUBSTRING(convert(varchar(16),Order_Date,114), 1,2)) as Order_Time FROM va_Orders_CheckedOut WHERE 1=1 {SQLFilter}\r\n\t) AS T \r\n) AS T GROUP BY Consume_Timespan ORDER BY Consume_Timespan ASC";       


        /// <summary>
        /// 用餐时长统计
        /// </summary>
        private string SQL_GET_YONGCANSHICHANG = "SELECT UsedTimespan,Count(*) as TotalCount\r\nFrom(\r\n\tSELECT \r\n\tOrder_Date,\r\n\tOperate_Date,\r\n\tCase \r\n\tWhen UsedTimespan<30 THEN '0~0.5小时'\r\n\tWhen UsedTimespan>=30 AND UsedTimespan<60 THEN '0.5~1小时'\r\n\tWhen UsedTimespan>=60 AND UsedTimespan<90 THEN '1~1.5小时'\r\n\tWhen UsedTimespan>=90 AND UsedTimespan<120 THEN '1.5~2小时'\r\n\tWhen UsedTimespan>=120 AND UsedTimespan<180 THEN '2~3小时'\r\n\tELSE '>3小时'\r\n\tEND as 'UsedTimespan'\r\n\tFROM\r\n\t(\r\n\tSELECT o.Order_Date,c.Operate_Date,datediff(Mi,o.Order_Date,c.Operate_Date) as UsedTimespan FROM va_Orders_CheckedOut  O INNER JOIN va_Charge_Master c ON o.Order_No=c.Order_No WHERE 1=1 {SQLFilter}\r\n\t) as t \r\n) as t GROUP BY UsedTimespan";

        /// <summary>
        /// 分类销售统计
        /// </summary>
        private string SQL_GET_FENLEIXIAOSHOU = "SELECT Item_Category,Category_Name,SUM(i.Charges) as TotalCharges FROM va_Charge_Master m INNER JOIN va_Charge_Items i on m.Charge_ID=i.MasterID INNER JOIN va_ChargeItem_Category_Dict c on i.Item_Category=c.Category_Code WHERE 1=1 {SQLFilter} GROUP BY Item_Category,Category_Name ORDER BY TotalCharges DESC";


        /// <summary>
        /// 项目销售统计
        /// </summary>
        private string SQL_GET_XIANGMUXIAOSHOU = "SELECT TOP 500\r\nCategory_Code,\r\nCategory_Name,\r\nItem_Code,\r\nItem_Name,\r\nUnit,         \r\nISNULL(TotalCharges, 0) AS TotalCharges,\r\nISNULL(TotalQuantity, 0) AS TotalQuantity\r\nFROM  (\r\n\tSELECT \r\n\td.Item_Code,\r\n\td.Item_Name,\r\n    \td.Unit,\r\n\tc.Category_Code,\r\n\tc.Category_Name,\r\n\tt.TotalCharges,\r\n\tt.TotalQuantity\r\n\tFROM va_ChargeItem_Dict d \r\n\tINNER JOIN va_ChargeItem_Category_Dict c ON d.Category_Code=c.Category_Code\r\n\tLEFT JOIN (\r\n\t\tSELECT Item_Code,Item_Name,SUM(i.Charges) AS TotalCharges,SUM(i.Quantity) as TotalQuantity FROM va_Charge_Master m INNER JOIN va_Charge_Items i ON m.Charge_ID=i.MasterID WHERE 1=1 {SQLFilter} GROUP BY Item_Code,Item_Name\r\n\t) AS t ON d.Item_Code=t.Item_Code WHERE (d.Shop_Code='001' OR d.Shop_Code='000')     \r\n) as t\r\nORDER BY Category_Code ASC,TotalCharges DESC";

        /// <summary>
        /// 付款方式统计
        /// </summary>
        private string SQL_GET_FUKUANFANGSHI = "SELECT p.PayType_Code,p.PayType_Name,SUM(p.PayAmount) as TotalCharges FROM va_Charge_Master m INNER JOIN va_Charge_Payments p ON m.Charge_ID=p.MasterID WHERE 1=1 {SQLFilter} GROUP BY p.PayType_Code,p.PayType_Name ORDER BY TotalCharges DESC";

        /// <summary>
        /// Grouping by both code and name gives one row per distinct pair, so a code saved with two
        /// different names gives two rows.
        /// </summary>
        private string SQL_GET_WALLETCHARGE_FUKUANFANGSHI = "SELECT PayType_Code,PayType_Name,SUM(Pay_Amount) as TotalCharges FROM va_Member_WalletCharges  WHERE 1=1 {SQLFilter} GROUP BY PayType_Code,PayType_Name ORDER BY TotalCharges DESC";

        /// <summary>
        /// Same grouping and order as the wallet version, applied to va_Member_PointCardCharges.
        /// </summary>
        private string SQL_GET_POINTCARDCHARGE_FUKUANFANGSHI = "SELECT PayType_Code,PayType_Name,SUM(Pay_Amount) as TotalCharges FROM va_Member_PointCardCharges  WHERE 1=1 {SQLFilter} GROUP BY PayType_Code,PayType_Name ORDER BY TotalCharges DESC";

        #endregion
    }

}
