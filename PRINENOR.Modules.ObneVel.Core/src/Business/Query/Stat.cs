/*
 * Serves report queries by forwarding each call to one of three data-access objects created in the
 * constructor. The reports cover employee commission, sales rankings, card balances, stock totals,
 * company-wide statistics, product satisfaction and shop sales trends. Filter and sort strings go
 * to the data layer exactly as the caller built them, with no checking here, so their form is
 * wholly the caller's responsibility. Every method catches any exception and throws a new plain
 * Exception whose message is a path label followed by the original message. The original exception
 * is not attached, so its type and stack trace do not reach the caller.
 */
using System;
using System.Data;
using PRINENOR.Modules.ObneVel.Core.DataAccess;
using PRINENOR.Modules.ObneVel.Core.DataAccess.Query;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.Business.Query
{
    public class Stat
    {
        /// <summary>
        /// Start of every error label. Methods append either the runtime class name or a fixed
        /// label such as "ChargeItem.", "CommentAnalysis." or "SaleAnalysis.", then the method
        /// name.
        /// </summary>
        private const string CODE_PATH = "Core.Stat.";
        /// <summary>
        /// The three data-access objects are created once per Stat instance and shared by every
        /// call on it. The class keeps no other state, so calls may come in any order.
        /// </summary>
        private DataAccess.Query.Stat statObj;
        private DataAccess.Query.CommentAnalysis commentAnalysisObj;
        private DataAccess.Query.SaleAnalysis saleAnalysisObj;

        public Stat()
        {
            statObj = new DataAccess.Query.Stat();
            commentAnalysisObj = new DataAccess.Query.CommentAnalysis();
            saleAnalysisObj = new DataAccess.Query.SaleAnalysis();
        }

        /// <summary>
        /// 根据指定条件获取客服员工提成列表
        /// </summary>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        public DataTable GetEmployeeCommisionDataList(string shopCode, DateTime beginDate, DateTime endDate, string orderBy)
        {
            try
            {
                // Returns the data layer's table as it comes. The shop code, the date range and
                // the sort string pass through unchecked, so an end date before the begin date
                // reaches the query unchanged.
                return statObj.GetEmployeeCommisionDataList(shopCode, beginDate, endDate, orderBy);
            }
            catch (Exception ex)
            {
                // GetType().Name is the runtime class name, so the message reads
                // "Core.Stat.GetEmployeeCommisionDataList(...):" followed by the original text.
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetEmployeeCommisionDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取客服员工提成明细列表（分页）
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        /// <returns>结果集对象</returns>
        public DataTable GetEmployeeCommisionDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // currPage and pageSize are not validated here. Any range check or row offset is
                // left to the data layer.
                return statObj.GetEmployeeCommisionDetailDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                // This label uses the fixed text "ChargeItem." instead of the class name. Errors
                // therefore read "Core.ChargeItem.GetEmployeeCommisionDetailDataList(...):", and a
                // log search for "Stat" will not find them.
                throw new Exception(CODE_PATH + "ChargeItem.GetEmployeeCommisionDetailDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的总记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <returns>满足指定条件的记录数</returns>
        public int GetEmployeeCommisionDetailDataListCnt(string sqlFilter)
        {
            try
            {
                // Give this count the same filter string as the paged detail query. Otherwise the
                // total and the pages are counted over different rows.
                return statObj.GetEmployeeCommisionDetailDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                // This uses the same fixed "ChargeItem." label as the detail query above, not the
                // class name.
                throw new Exception(CODE_PATH + "ChargeItem.GetEmployeeCommisionDetailDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取客服员工提成合计
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="totalConsumeAmount">充值实付总和</param>
        /// <param name="totalCommisionAmount">服务提成总额</param>
        public void GetEmployeeCommisionTotalAmount(string sqlFilter, out decimal totalConsumeAmount, out decimal totalCommisionAmount)
        {
            try
            {
                // The data layer fills both out values. If it throws, the wrapped exception
                // propagates, so callers only ever read the totals after a successful return.
                statObj.GetEmployeeCommisionTotalAmount(sqlFilter, out totalConsumeAmount, out  totalCommisionAmount);
            }
            catch (Exception ex)
            {
                // Unlike the two methods above, this label takes the runtime class name, so it
                // reads "Core.Stat.GetEmployeeCommisionTotalAmount(...):".
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetEmployeeCommisionTotalAmount(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取销售排行统计
        /// </summary>
        public DataTable GetChargeItemSaleRankDataList(string shopCode, string itemCategory, DateTime beginDate, DateTime endDate, string orderBy)
        {
            try
            {
                // The item category and the sort string go through unchanged, together with the
                // shop code and the dates.
                return statObj.GetChargeItemSaleRankDataList(shopCode, itemCategory, beginDate, endDate, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetChargeItemSaleRankDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取次卡统计
        /// </summary>
        public DataTable GetPointCardSaleRankDataList(string shopCode, DateTime beginDate, DateTime endDate)
        {
            try
            {
                // This method has no sort argument, so rows come back in whatever order the data
                // layer returns them.
                return statObj.GetPointCardSaleRankDataList(shopCode, beginDate, endDate);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetPointCardSaleRankDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员剩余内容统计
        /// </summary>
        public DataTable GetPointCardRemainingStatDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // The two card-balance reports take the same arguments but call separate
                // data-layer queries. Choosing a method chooses the query, since neither method
                // reuses the other.
                return statObj.GetPointCardRemainingStatDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetPointCardRemainingStatDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取会员剩余内容统计2
        /// </summary>
        public DataTable GetPointCardRemainingStatDataList2(string sqlFilter, string orderBy)
        {
            try
            {
                return statObj.GetPointCardRemainingStatDataList2(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetPointCardRemainingStatDataList2(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的记录
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <param name="orderBy">排序条件(用于拼接排序SQL)</param>
        /// <returns>结果集</returns>
        public DataTable GetPointCardRemainingDetailDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Paged detail of card balances. Pair it with
                // GetPointCardRemainingDetailDataListCnt, using the same filter, to get the total
                // row count for paging.
                return statObj.GetPointCardRemainingDetailDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                // The label names GetDataList rather than this method, so errors appear as
                // "Core.Stat.GetDataList(...):" plus the original message.
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取数据库表中的总记录数
        /// </summary>
        /// <param name="sqlFilter">过滤条件(SQL中会自动拼接为“WHERE 条件”，若自定义条件需以“WHERE”开头，否则不能获取到正确结果)</param>
        /// <returns>满足指定条件的记录数</returns>
        public int GetPointCardRemainingDetailDataListCnt(string sqlFilter)
        {
            try
            {
                // Only the filter is used for counting, so the caller's sort and page arguments to
                // the detail query do not affect this total.
                return statObj.GetPointCardRemainingDetailDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetPointCardRemainingDetailDataListCnt(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取某物品入库总量统计信息
        /// </summary>
        public DataTable GetChargeItemStockInSumDataList(string sqlFilter)
        {
            try
            {
                // The stock-in total takes only a filter, with no sort or paging. The stock-out
                // total below uses its own separate query with the same shape.
                return statObj.GetChargeItemStockInSumDataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetChargeItemStockInSumDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取某物品出库总量统计信息
        /// </summary>
        public DataTable GetChargeItemStockOutSumDataList(string sqlFilter)
        {
            try
            {
                return statObj.GetChargeItemStockOutSumDataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetChargeItemStockOutSumDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取库存不足物品信息（总部）
        /// </summary>
        public DataTable GetChargeItemStockInsufficientDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // Both filter and sort are passed through, so the caller decides which shops and
                // items count as short of stock.
                return statObj.GetChargeItemStockInsufficientDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetChargeItemStockInsufficientDataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取公司统计（所有门店总的流水账统计）
        /// </summary>
        public DataTable GetAllShopsSaleAnalysisCompany(DateTime beginDate, DateTime endDate, string orderBy)
        {
            try
            {
                // There is no shop-code argument here; only the dates and the sort string reach
                // the query, so no single shop can be chosen through this call.
                return statObj.GetAllShopsSaleAnalysisCompany(beginDate, endDate, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + this.GetType().Name + ".GetAllShopsSaleAnalysisCompany(...):" + ex.Message);
            }
        }

        #region 满意度商品评论单品分析报表

        /// <summary>
        /// 根据指定条件获取满意度商品评论单品分析-商品质量
        /// </summary>
        public DataTable Get_ChargeItem_Quanlity_MYD_DataList(string sqlFilter, string orderBy)
        {
            try
            {
                // From here on, calls go to the comment-analysis object. The quality, price and
                // portion reports accept a sort string; the service, waiting-time and overall
                // reports accept only a filter.
                return commentAnalysisObj.Get_ChargeItem_Quanlity_MYD_DataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                // This is labelled with the fixed text "CommentAnalysis.", so messages read
                // "Core.CommentAnalysis.Get_ChargeItem_Quanlity_MYD_DataList(...):" rather than
                // naming Stat.
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Quanlity_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取满意度商品评论单品分析-商品价格
        /// </summary>
        public DataTable Get_ChargeItem_Price_MYD_DataList(string sqlFilter, string orderBy)
        {
            try
            {
                return commentAnalysisObj.Get_ChargeItem_Price_MYD_DataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Price_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取满意度商品评论单品分析-容量分量
        /// </summary>
        public DataTable Get_ChargeItem_Fenliang_MYD_DataList(string sqlFilter, string orderBy)
        {
            try
            {
                return commentAnalysisObj.Get_ChargeItem_Fenliang_MYD_DataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                // The label spells the method Get_ChargeItem_Feiliang_MYD_DataList, so a log
                // search for the Fenliang name will not match errors raised here.
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Feiliang_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取满意度商品评论单品分析-服务态度
        /// </summary>
        public DataTable Get_ChargeItem_Service_MYD_DataList(string sqlFilter)
        {
            try
            {
                // With no orderBy parameter, row order for the service, waiting-time and overall
                // reports is set by the data layer alone.
                return commentAnalysisObj.Get_ChargeItem_Service_MYD_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Service_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取满意度商品评论单品分析-等候时间
        /// </summary>
        public DataTable Get_ChargeItem_WaitTime_MYD_DataList(string sqlFilter)
        {
            try
            {
                return commentAnalysisObj.Get_ChargeItem_WaitTime_MYD_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_WaitTime_MYD_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取满意度商品评论单品分析-综合评价
        /// </summary>
        public DataTable Get_ChargeItem_Zonghe_MYD_DataList(string sqlFilter)
        {
            try
            {
                return commentAnalysisObj.Get_ChargeItem_Zonghe_MYD_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CommentAnalysis.Get_ChargeItem_Zonghe_MYD_DataList(...):" + ex.Message);
            }
        }

        #endregion

        #region 门店销售分析报表

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-经营趋势统计（按天）
        /// </summary>
        public DataTable Get_Jingyingqushi_ByDay_DataList(string sqlFilter)
        {
            try
            {
                // From here on, every call goes to the sale-analysis object and takes only a
                // filter. The by-day and by-month reports are separate queries; neither one
                // regroups the other's result.
                return saleAnalysisObj.Get_Jingyingqushi_ByDay_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                // This is labelled with the fixed text "SaleAnalysis.", so messages read
                // "Core.SaleAnalysis.Get_Jingyingqushi_ByDay_DataList(...):" followed by the
                // original text.
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Jingyingqushi_ByDay_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-经营趋势统计（按月）
        /// </summary>
        public DataTable Get_Jingyingqushi_ByMonth_DataList(string sqlFilter)
        {
            try
            {
                return saleAnalysisObj.Get_Jingyingqushi_ByMonth_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Jingyingqushi_ByMonth_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-会员充值趋势统计（按天）
        /// </summary>
        public DataTable Get_Chongzhiqushi_ByDay_DataList(string sqlFilter)
        {
            try
            {
                // The stored-value top-up trend has its own day and month queries, separate from
                // the business trend above, so both kinds need the same filter to cover the same
                // period.
                return saleAnalysisObj.Get_Chongzhiqushi_ByDay_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Chongzhiqushi_ByDay_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-会员充值趋势统计（按月）
        /// </summary>
        public DataTable Get_Chongzhiqushi_ByMonth_DataList(string sqlFilter)
        {
            try
            {
                return saleAnalysisObj.Get_Chongzhiqushi_ByMonth_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Chongzhiqushi_ByMonth_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-会员办理趋势统计（按天）
        /// </summary>
        public DataTable Get_Huiyuanbanliqushi_ByDay_DataList(string sqlFilter)
        {
            try
            {
                // The membership sign-up trend follows the same day and month split, each half
                // being its own data-layer call.
                return saleAnalysisObj.Get_Huiyuanbanliqushi_ByDay_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Huiyuanbanliqushi_ByDay_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-会员办理趋势统计（按月）
        /// </summary>
        public DataTable Get_Huiyuanbanliqushi_ByMonth_DataList(string sqlFilter)
        {
            try
            {
                return saleAnalysisObj.Get_Huiyuanbanliqushi_ByMonth_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Huiyuanbanliqushi_ByMonth_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-消费单次统计
        /// </summary>
        public DataTable Get_Xiaofeidangci_DataList(string sqlFilter)
        {
            try
            {
                // The per-visit, time-slot and meal-duration reports each take just a filter and
                // return the data layer's table unchanged.
                return saleAnalysisObj.Get_Xiaofeidangci_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeidangci_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-消费时段统计
        /// </summary>
        public DataTable Get_Xiaofeishiduan_DataList(string sqlFilter)
        {
            try
            {
                return saleAnalysisObj.Get_Xiaofeishiduan_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiaofeishiduan_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-用餐时长统计
        /// </summary>
        public DataTable Get_Yongcanshichang_DataList(string sqlFilter)
        {
            try
            {
                return saleAnalysisObj.Get_Yongcanshichang_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Yongcanshichang_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-按照分类销售统计
        /// </summary>
        public DataTable Get_Fenleixiaoshou_DataList(string sqlFilter)
        {
            try
            {
                // The category and item sales reports are separate queries. Passing the same
                // filter to both lets their results be compared over the same rows.
                return saleAnalysisObj.Get_Fenleixiaoshou_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Fenleixiaoshou_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-按照项目销售统计
        /// </summary>
        public DataTable Get_Xiangmuxiaoshou_DataList(string sqlFilter)
        {
            try
            {
                return saleAnalysisObj.Get_Xiangmuxiaoshou_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Xiangmuxiaoshou_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-消费支付方式信息
        /// </summary>
        public DataTable Get_Fukuanfangshi_DataList(string sqlFilter)
        {
            try
            {
                // Payment-method figures are split into three calls: spending here, stored-value
                // top-ups next, and point-card top-ups last. Each reads its own query.
                return saleAnalysisObj.Get_Fukuanfangshi_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_Fukuanfangshi_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-充值支付方式信息(储值)
        /// </summary>
        public DataTable Get_WalletCharge_Fukuanfangshi_DataList(string sqlFilter)
        {
            try
            {
                // This covers payment methods for stored-value top-ups only. Point-card top-ups
                // come from the next method.
                return saleAnalysisObj.Get_WalletCharge_Fukuanfangshi_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_WalletCharge_Fukuanfangshi_DataList(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 根据指定条件获取门店销售分析报表-充值支付方式信息（次卡）
        /// </summary>
        public DataTable Get_PointCardCharge_Fukuanfangshi_DataList(string sqlFilter)
        {
            try
            {
                // This covers payment methods for point-card top-ups, the last of the three
                // payment reports.
                return saleAnalysisObj.Get_PointCardCharge_Fukuanfangshi_DataList(sqlFilter);
            }
            catch (Exception ex)
            {
                // The same "SaleAnalysis." label is used, so errors from the last report read
                // "Core.SaleAnalysis.Get_PointCardCharge_Fukuanfangshi_DataList(...):" plus the
                // original message.
                throw new Exception(CODE_PATH + "SaleAnalysis.Get_PointCardCharge_Fukuanfangshi_DataList(...):" + ex.Message);
            }
        }

        #endregion
    }
}
