/*
 * Serves report and statistics queries by forwarding each public method's arguments unchanged to
 * one of three data-access query objects, and returning that object's DataTable, row count or out
 * totals as they come back. The constructor builds all three objects, and they are the only state
 * an instance holds, so one instance can serve any mix of calls in any order. The methods down to
 * GetMemberCreateTypeDataList go to the statistics object, the six satisfaction methods go to the
 * comment-analysis object, and the rest go to the sale-analysis object. An exception from any
 * forwarded call is replaced by a new Exception whose message joins CODE_PATH, a method label and
 * the inner message. Filtering, sorting and paging happen entirely in the data-access layer,
 * driven by the strings and numbers passed in.
 */
using System;
using System.Data;

namespace PRINENOR.Modules.Membershop.Core.Business.Query
{
	/// <summary>
	/// Holds no report data of its own, so results match calling the data-access objects directly.
	/// The one difference is that failures arrive as a plain Exception with a prefixed message.
	/// </summary>
	public class Stat
	{
		/// <summary>
		/// Prefix for all rethrown messages. For example, if GetEmployeeCommisionDataList fails
		/// with inner message "timeout", the caller sees
		/// "Core.Stat.Stat.GetEmployeeCommisionDataList(...):timeout".
		/// </summary>
		private const string CODE_PATH = "Core.Stat.";
		/// <summary>
		/// Receives the calls from the employee commission methods through
		/// GetMemberCreateTypeDataList, including both out-parameter total methods.
		/// </summary>
		private PRINENOR.Modules.Membershop.Core.DataAccess.Query.Stat statObj;
        /// <summary>
        /// Receives only the six satisfaction calls. The first three of them also take an orderBy
        /// string.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Query.CommentAnalysis commentAnalysisObj;
        /// <summary>
        /// Receives the remaining report calls, each of which takes only a filter string.
        /// </summary>
        private PRINENOR.Modules.Membershop.Core.DataAccess.Query.SaleAnalysis saleAnalysisObj;
		/// <summary>
		/// The constructor has no try/catch, so a failure while creating any data-access object
		/// reaches the caller without the CODE_PATH prefix.
		/// </summary>
		public Stat()
		{
			statObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Query.Stat();
            commentAnalysisObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Query.CommentAnalysis();
            saleAnalysisObj = new PRINENOR.Modules.Membershop.Core.DataAccess.Query.SaleAnalysis();
		}

        /// <summary>
        /// The shop code, dates and sort text are passed through untouched. This method checks
        /// neither that beginDate precedes endDate nor that shopCode is non-empty, so any such rule
        /// lives in the data-access query.
        /// </summary>
        public DataTable GetEmployeeCommisionDataList(string shopCode, DateTime beginDate, DateTime endDate, string orderBy) {
            try {
                return statObj.GetEmployeeCommisionDataList(shopCode, beginDate, endDate, orderBy);
            }
            catch (Exception ex) {
                // Exception(string) keeps only the inner message text. The inner exception's type
                // and stack trace are not attached, so a caller can tell failures apart only by
                // the message.
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionDataList(...):" + ex.Message);
            }
        }

		/// <summary>
		/// currPage and pageSize are handed over as given, so their base and bounds are set by the
		/// data-access method. To size a pager, pair this with
		/// GetEmployeeCommisionDetailDataListCnt and pass the same sqlFilter.
		/// </summary>
		public DataTable GetEmployeeCommisionDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetEmployeeCommisionDetailDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "ChargeItem.GetEmployeeCommisionDetailDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Returns the count of all rows matching sqlFilter, not the size of one page. For example,
		/// 45 matching rows with pageSize 20 give a caller 3 pages, the last holding 5 rows.
		/// </summary>
		public int GetEmployeeCommisionDetailDataListCnt(string sqlFilter)
		{
			try
			{
				return statObj.GetEmployeeCommisionDetailDataListCnt(sqlFilter);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "ChargeItem.GetEmployeeCommisionDetailDataListCnt(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 获取会员推荐佣金流水报表的数据
        /// </summary>
        /// <param name="monthStr">推荐月份,空值则取所有月份的总合计</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>会员推荐佣金流水报表的数据</returns>
        public DataTable GetMemberCommissionMonthReportDataList(string monthStr, string orderBy) {
            // Both strings reach the data-access layer unchanged. The empty-month behaviour
            // described above is decided there, not in this wrapper.
            try {
                return statObj.GetMemberCommissionMonthReportDataList(monthStr, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionMonthReportDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员推荐佣金流水报表的总合计
        /// </summary>
        /// <param name="monthStr">推荐月份,空值则取所有月份的总合计</param>
        /// <param name="totalCommissions">会员推荐佣金流水总合计</param>
        public void GetMemberCommissionMonthReportTotalAmount(string monthStr, out decimal totalCommissions) {
            // The data-access call assigns the out total. If that call throws, this wrapper throws
            // too, so no total reaches the code after the call.
            try {
                statObj.GetMemberCommissionMonthReportTotalAmount(monthStr, out totalCommissions);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionMonthReportTotalAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取系统会员推荐佣金的计算月份列表
        /// </summary>
        /// <returns>系统会员推荐佣金的计算月份列表</returns>
        public System.Data.DataTable GetMemberCommissionMonthStrDataList() {
            // Takes no filter, so each call asks the data-access layer for the full month list.
            try {
                return statObj.GetMemberCommissionMonthStrDataList();
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionMonthStrDataList(...):" + ex.Message);
            }
        }

        public DataTable GetMemberCommissionLogDataList(int currPage, int pageSize, string sqlFilter, string orderBy) {
            try {
                // This page, the count and the total below all take a sqlFilter of the same form.
                // One filter string can therefore drive the rows shown, the pager size and the
                // grand total.
                return statObj.GetMemberCommissionLogDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionLogDataList(...):" + ex.Message);
            }
        }

        public int GetMemberCommissionLogDataListCnt(string sqlFilter) {
            try {
                // The count ignores paging, so it stays the same for a given filter whichever page
                // is being shown.
                return statObj.GetMemberCommissionLogDataListCnt(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionLogDataListCnt(...):" + ex.Message);
            }
        }

        public void GetMemberCommissionTotalAmount(string sqlFilter, out decimal totalCommissions) {
            try {
                // No paging arguments reach this call, so the total cannot be limited to the
                // current page. It covers whatever sqlFilter selects.
                statObj.GetMemberCommissionTotalAmount(sqlFilter, out totalCommissions);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetMemberCommissionTotalAmount(...):" + ex.Message);
            }
        }

        public void GetEmployeeCommisionTotalAmount(string sqlFilter, out decimal totalConsumeAmount, out decimal totalCommisionAmount) {
            try {
                // Both out totals come from a single data-access call, so they reflect the same
                // filter and the same query run. If it throws, neither value is returned to the
                // caller.
                statObj.GetEmployeeCommisionTotalAmount(sqlFilter, out totalConsumeAmount, out totalCommisionAmount);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeCommisionTotalAmount(...):" + ex.Message);
            }
        }

		/// <summary>
		/// Unlike the point-card rank below, this rank also takes an orderBy string along with the
		/// shop and date range.
		/// </summary>
		public DataTable GetChargeItemSaleRankDataList(string shopCode, DateTime beginDate, DateTime endDate, string orderBy)
		{
			try
			{
				return statObj.GetChargeItemSaleRankDataList(shopCode, beginDate, endDate, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemSaleRankDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Has no orderBy parameter, so the row order is whatever the data-access method returns.
		/// </summary>
		public DataTable GetPointCardSaleRankDataList(string shopCode, DateTime beginDate, DateTime endDate)
		{
			try
			{
				return statObj.GetPointCardSaleRankDataList(shopCode, beginDate, endDate);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetPointCardSaleRankDataList(...):" + ex.Message);
			}
		}
		
		/// <summary>
		/// The filter and sort text go to the data-access method untouched. This method does no
		/// validation of either string.
		/// </summary>
		public DataTable GetPointCardRemainingStatDataList(string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetPointCardRemainingStatDataList(sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingStatDataList(...):" + ex.Message);
			}
		}

        /// <summary>
        /// Takes the same two arguments as GetPointCardRemainingStatDataList but calls a separate
        /// data-access method, so the two can return different row sets or columns.
        /// </summary>
        public DataTable GetPointCardRemainingStatDataList2(string sqlFilter, string orderBy) {
            try {
                return statObj.GetPointCardRemainingStatDataList2(sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingStatDataList2(...):" + ex.Message);
            }
        }

		/// <summary>
		/// Page arguments pass straight through. Pair this with
		/// GetPointCardRemainingDetailDataListCnt using the same sqlFilter so the page count
		/// matches these rows.
		/// </summary>
		public DataTable GetPointCardRemainingDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetPointCardRemainingDetailDataList(currPage, pageSize, sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Returns the total number of detail rows matching sqlFilter. Dividing by the page size
		/// and rounding up gives the page count, for example 41 rows at 20 per page gives 3.
		/// </summary>
		public int GetPointCardRemainingDetailDataListCnt(string sqlFilter)
		{
			try
			{
				return statObj.GetPointCardRemainingDetailDataListCnt(sqlFilter);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetPointCardRemainingDetailDataListCnt(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Takes only a filter, so the grouping and row order are fixed by the data-access method.
		/// </summary>
		public DataTable GetChargeItemStockInSumDataList(string sqlFilter)
		{
			try
			{
				return statObj.GetChargeItemStockInSumDataList(sqlFilter);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemStockInSumDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// A by-class counterpart of the stock-in sum above. It also takes only a filter and calls
		/// its own data-access method.
		/// </summary>
		public DataTable GetChargeItemStockInSumByClassDataList(string sqlFilter)
		{
			try
			{
				return statObj.GetChargeItemStockInSumByClassDataList(sqlFilter);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemStockInSumByClassDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// The supplier queries here and below take the same two strings, but each calls its own
		/// data-access method.
		/// </summary>
		public DataTable GetChargeItemSupplierSourceDataList(string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetChargeItemSupplierSourceDataList(sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemSupplierSourceDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Forwards the filter and sort unchanged. Which rows come back depends only on the
		/// data-access query.
		/// </summary>
		public DataTable GetChargeItemSupplierProvideItemsDataList(string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetChargeItemSupplierProvideItemsDataList(sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemSupplierProvideItemsDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// A summary query that takes the same arguments as the item list above but calls a
		/// distinct data-access method.
		/// </summary>
		public DataTable GetChargeItemSupplierProvideSummaryDataList(string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetChargeItemSupplierProvideSummaryDataList(sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemSupplierProvideSummaryDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// The stock-out counterpart of GetChargeItemStockInSumDataList. It takes a filter only.
		/// </summary>
		public DataTable GetChargeItemStockOutSumDataList(string sqlFilter)
		{
			try
			{
				return statObj.GetChargeItemStockOutSumDataList(sqlFilter);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemStockOutSumDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Takes a filter only. The by-class grouping is done by the data-access method.
		/// </summary>
		public DataTable GetChargeItemStockOutSumByClassDataList(string sqlFilter)
		{
			try
			{
				return statObj.GetChargeItemStockOutSumByClassDataList(sqlFilter);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemStockOutSumByClassDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Unlike the two stock-out sums above, this one accepts an orderBy string.
		/// </summary>
		public DataTable GetChargeItemStockOutSumByEmployeeDataList(string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetChargeItemStockOutSumByEmployeeDataList(sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemStockOutSumByEmployeeDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Both strings pass through. Whatever counts as insufficient stock is decided by the
		/// data-access query.
		/// </summary>
		public DataTable GetChargeItemStockInsufficientDataList(string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetChargeItemStockInsufficientDataList(sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetChargeItemStockInsufficientDataList(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Has no shop code parameter, unlike the per-shop rank methods above. Only the date range
		/// and sort reach the data-access call.
		/// </summary>
		public DataTable GetAllShopsSaleAnalysisCompany(DateTime beginDate, DateTime endDate, string orderBy)
		{
			try
			{
				return statObj.GetAllShopsSaleAnalysisCompany(beginDate, endDate, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetAllShopsSaleAnalysisCompany(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Paging arguments pass through unchanged. Pair this with GetMerchantTransStatDataCnt
		/// using the same sqlFilter.
		/// </summary>
		public DataTable GetMerchantTransStatData(int currPage, int pageSize, string sqlFilter, string orderBy)
		{
			try
			{
				return statObj.GetMerchantTransStatData(currPage, pageSize, sqlFilter, orderBy);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetMerchantTransStatData(...):" + ex.Message);
			}
		}

		/// <summary>
		/// Counts all rows matching sqlFilter, independent of currPage and pageSize.
		/// </summary>
		public int GetMerchantTransStatDataCnt(string sqlFilter)
		{
			try
			{
				return statObj.GetMerchantTransStatDataCnt(sqlFilter);
			}
			catch(Exception ex)
			{
				throw new Exception(CODE_PATH + "Stat.GetMerchantTransStatDataCnt(...):" + ex.Message);
			}
		}

        /// <summary>
        /// 员工会员推荐统计
        /// </summary>
        /// <param name="sqlFilter">查询条件语句</param>
        /// <param name="orderBy">排序语句</param>
        /// <returns>员工会员推荐统计数据表</returns>
        public DataTable GetEmployeeIntroducedMemberDataList(string sqlFilter, string orderBy) {
            // Both strings go to the statistics object as given. This wrapper adds nothing beyond
            // the message prefix on failure.
            try {
                return statObj.GetEmployeeIntroducedMemberDataList(sqlFilter, orderBy);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetEmployeeIntroducedMemberDataList(...):" + ex.Message);
            }
        }

        public DataTable GetMemberConsumeDataList(string sqlFilter) {
            try {
                // Takes a filter only, so the row order comes from the data-access method.
                return statObj.GetMemberConsumeDataList(sqlFilter);
            }
            catch (Exception ex) {
                throw new Exception(CODE_PATH + "Stat.GetMemberConsumeDataList(...):" + ex.Message);
            }
        }

        public DataTable GetMemberCreateTypeDataList(string sqlFilter)
        {
            try
            {
                // The last call routed to statObj. From the next method on, calls go to the
                // comment-analysis object.
                return statObj.GetMemberCreateTypeDataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.GetMemberCreateTypeDataList(...):" + ex.Message);
            }
        }

        //CommentAnalysis
        /// <summary>
        /// 获取菜品口感满意度
        /// </summary>
        public DataTable Get_ChargeItem_Quanlity_MYD_DataList(string sqlFilter, string orderBy)
        {
            // Forwards to commentAnalysisObj with both the filter and the sort text.
            try
            {
                return commentAnalysisObj.Get_ChargeItem_Quanlity_MYD_DataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Quanlity_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 菜品价格满意度
        /// </summary>
        public DataTable Get_ChargeItem_Price_MYD_DataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The same two-string call shape as the method above, sent to a separate
                // data-access method.
                return commentAnalysisObj.Get_ChargeItem_Price_MYD_DataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Price_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 菜品份量满意度
        /// </summary>
        public DataTable Get_ChargeItem_Fenliang_MYD_DataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The last of the three satisfaction queries that accept an orderBy string.
                return commentAnalysisObj.Get_ChargeItem_Fenliang_MYD_DataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Feiliang_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 服务满意度
        /// </summary>
        public DataTable Get_ChargeItem_Service_MYD_DataList(string sqlFilter)
        {
            try
            {
                // Takes only sqlFilter, so the result order is set by the data-access method.
                return commentAnalysisObj.Get_ChargeItem_Service_MYD_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Service_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 等待时间满意度
        /// </summary>
        public DataTable Get_ChargeItem_WaitTime_MYD_DataList(string sqlFilter)
        {
            try
            {
                // A filter-only call to commentAnalysisObj, with the same wrapping as the other
                // satisfaction methods.
                return commentAnalysisObj.Get_ChargeItem_WaitTime_MYD_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_WaitTime_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 综合满意度
        /// </summary>
        public DataTable Get_ChargeItem_Zonghe_MYD_DataList(string sqlFilter)
        {
            try
            {
                // The last call routed to commentAnalysisObj. The methods after it use
                // saleAnalysisObj.
                return commentAnalysisObj.Get_ChargeItem_Zonghe_MYD_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Zonghe_MYD_DataList(...):" + ex.Message);
            }
        }

        //销售分析
        public DataTable Get_ItemSale_ByDay_DataList(string sqlFilter)
        {
            try
            {
                // Each ByDay method in this group has a ByMonth twin with the same single filter
                // parameter. The only difference between the two is which data-access method is
                // called.
                return saleAnalysisObj.Get_ItemSale_ByDay_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_ItemSale_ByDay_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_ItemSale_ByMonth_DataList(string sqlFilter)
        {
            try
            {
                // The monthly twin of Get_ItemSale_ByDay_DataList, forwarding the filter
                // unchanged.
                return saleAnalysisObj.Get_ItemSale_ByMonth_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_ItemSale_ByMonth_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Jingyingqushi_ByDay_DataList(string sqlFilter)
        {
            try
            {
                // Takes a filter string only. The day-level grouping is done by saleAnalysisObj.
                return saleAnalysisObj.Get_Jingyingqushi_ByDay_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Jingyingqushi_ByDay_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Jingyingqushi_ByMonth_DataList(string sqlFilter)
        {
            try
            {
                // The monthly twin of the method above. The same filter text can be passed to
                // either.
                return saleAnalysisObj.Get_Jingyingqushi_ByMonth_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Jingyingqushi_ByMonth_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Chongzhiqushi_ByDay_DataList(string sqlFilter)
        {
            try
            {
                // Forwards the filter to the day-level data-access query without any checks.
                return saleAnalysisObj.Get_Chongzhiqushi_ByDay_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Chongzhiqushi_ByDay_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Chongzhiqushi_ByMonth_DataList(string sqlFilter)
        {
            try
            {
                // The monthly counterpart. Any month boundaries are applied by the data-access
                // layer.
                return saleAnalysisObj.Get_Chongzhiqushi_ByMonth_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Chongzhiqushi_ByMonth_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Huiyuanbanliqushi_ByDay_DataList(string sqlFilter)
        {
            try
            {
                // A filter-only day-level query on saleAnalysisObj.
                return saleAnalysisObj.Get_Huiyuanbanliqushi_ByDay_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Huiyuanbanliqushi_ByDay_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Huiyuanbanliqushi_ByMonth_DataList(string sqlFilter)
        {
            try
            {
                // The monthly counterpart of the method above, with the same wrapping.
                return saleAnalysisObj.Get_Huiyuanbanliqushi_ByMonth_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Huiyuanbanliqushi_ByMonth_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Xiaofeidangci_DataList(string sqlFilter)
        {
            try
            {
                // A single-filter query with no sort parameter, so the row order comes from the
                // data-access method.
                return saleAnalysisObj.Get_Xiaofeidangci_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeidangci_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Xiaofeishiduan_DataList(string sqlFilter)
        {
            try
            {
                // Forwards sqlFilter unchanged. Any time grouping is done inside saleAnalysisObj.
                return saleAnalysisObj.Get_Xiaofeishiduan_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeishiduan_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Yongcanshichang_DataList(string sqlFilter)
        {
            try
            {
                // Passes the filter through. The returned DataTable is whatever the data-access
                // query produces.
                return saleAnalysisObj.Get_Yongcanshichang_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Yongcanshichang_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Fenleixiaoshou_DataList(string sqlFilter)
        {
            try
            {
                // A filter-only call, wrapped the same way as the rest of the sale-analysis group.
                return saleAnalysisObj.Get_Fenleixiaoshou_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Fenleixiaoshou_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Xiangmuxiaoshou_DataList(string sqlFilter)
        {
            try
            {
                // Forwards to its own data-access method. It takes the same single filter
                // parameter as its neighbours.
                return saleAnalysisObj.Get_Xiangmuxiaoshou_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiangmuxiaoshou_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Fukuanfangshi_DataList(string sqlFilter)
        {
            try
            {
                // A filter-only query. Its results come straight from saleAnalysisObj.
                return saleAnalysisObj.Get_Fukuanfangshi_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Fukuanfangshi_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_Xiaofeiqunti_DataList(string sqlFilter)
        {
            try
            {
                // Calls saleAnalysisObj like the other methods in this group, and rethrows with
                // the shared CODE_PATH prefix.
                return saleAnalysisObj.Get_Xiaofeiqunti_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Stat.Get_Xiaofeiqunti_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_WalletCharge_Fukuanfangshi_DataList(string sqlFilter)
        {
            try
            {
                // Takes the same single filter as Get_Fukuanfangshi_DataList but calls a distinct
                // data-access method, so the two can return different rows.
                return saleAnalysisObj.Get_WalletCharge_Fukuanfangshi_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_WalletCharge_Fukuanfangshi_DataList(...):" + ex.Message);
            }
        }

        public DataTable Get_PointCardCharge_Fukuanfangshi_DataList(string sqlFilter)
        {
            try
            {
                // The last forwarded query. Like the two methods above it takes only sqlFilter and
                // returns the data-access DataTable unchanged.
                return saleAnalysisObj.Get_PointCardCharge_Fukuanfangshi_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_PointCardCharge_Fukuanfangshi_DataList(...):" + ex.Message);
            }
        }
	}
}
