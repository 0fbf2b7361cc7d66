/*
 * Records refunds for online payments and applies a confirmed refund to the local records. Nearly
 * every public method forwards to one data-access object made in the constructor and, on failure,
 * throws a new Exception whose message is CODE_PATH, the method name and the caught message.
 * RefundProcess is the main path. It splits the platform's detail string, then either finishes an
 * existing refund record or turns the matching PayonlineRefundTemp request into a new record and
 * deletes the temp row. For product-order refunds it then updates the shop order tables with SQL
 * built here and writes one operation log entry.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.Enums;

namespace PRINENOR.Modules.Payonline.Core.Business
{
    /// <summary>
    /// 退款业务逻辑类
    /// </summary>
    public class PayonlineRefund
    {
        #region -- 变量定义 --
        /// <summary>
        /// Prefix for rethrown messages, so a failure reads as "Core.PayonlineRefund.Add(...):"
        /// followed by the caught message.
        /// </summary>
        private const string CODE_PATH = "Core.PayonlineRefund.";
        /// <summary>
        /// Data-access object used for almost all reads and writes on this instance; only the
        /// shop-order SQL in RefundProcess goes through DBUtils instead.
        /// </summary>
        private PRINENOR.Modules.Payonline.Core.DataAccess.PayonlineRefund payonlineRefundObj;
        #endregion

        #region -- 构造函数PayonlineRefund --
        /// <summary>
        /// Each business object builds its own data-access object, so no state is shared between
        /// instances.
        /// </summary>
        public PayonlineRefund()
        {
            this.payonlineRefundObj = new PRINENOR.Modules.Payonline.Core.DataAccess.PayonlineRefund();
        }
        #endregion


        #region -- 数据添加/更新/删除 --
        #region -- 添加数据 --
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="entity">记录实体</param>
        /// <param name="args">可变参数</param>
        /// <returns>true:成功，false:失败</returns>
        public bool Add(PayonlineRefundInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg stays null in every case: a failed insert shows only as a false return, and
            // a database error shows as an exception.
            errorMsg = null;
            try
            {
                return payonlineRefundObj.Insert(entity);
            }
            catch (Exception ex)
            {
                // Only the caught message is carried over; the original exception is not attached
                // as InnerException.
                throw new Exception(CODE_PATH + "Add(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 更新数据 --
        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity">记录实体</param>
        /// <param name="args">可变参数</param>
        /// <returns>true:成功，false:失败</returns>
        public bool Update(PayonlineRefundInfo entity, string oldName, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The uniqueness check runs only when the name changed, and the comparison is
                // ordinal and case-sensitive. With oldName "A" and entity name "A" the check is
                // skipped; with entity name "B" while "B" is already stored, the update is refused
                // with errorMsg set.
                if (entity.Factory_Name != oldName && this.ExistsByName(entity.Factory_Name))
                {
                    errorMsg = "系统中已经存在名称为[" + entity.Factory_Name + "]的在线支付-退款记录！";
                    return false;
                }

                // Reached when the name is unchanged or still free; the data layer's bool is
                // returned as is.
                return payonlineRefundObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Update(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region -- 数据访问方法 --
        #region -- 检查key是否为主键值 --
        /// <summary>
        /// 检查key是否为主键值
        /// </summary>
        /// <param name="rID">主键值</param>
        /// <returns>true:是，false:不是</returns>
        public bool ExistsByID(int rID)
        {
            try
            {
                return payonlineRefundObj.ExistsByID(rID);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByID(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 检查名称是否重复 --
        /// <summary>
        /// 检查key是否为某个不能重复内容（唯一性）
        /// </summary>
        /// <param name="factory_Name">名称</param>
        /// <returns>true:是，false:不是</returns>
        public bool ExistsByName(string factory_Name)
        {
            try
            {
                return payonlineRefundObj.ExistsByName(factory_Name);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ExistsByName(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取实体对象-根据Refund_Trade_No --
        /// <summary>
        /// 获取实体对象
        /// </summary>
        /// <param name="refundTradeNo">退款交易号</param>
        public Models.PayonlineRefundInfo GetEntityByRefundTradeNo(string refundTradeNo)
        {
            try
            {
                // Returns whatever the data layer gives back. Callers in this class treat both
                // null and an entity with RID 0 as "not found".
                return payonlineRefundObj.GetEntityByRefundTradeNo(refundTradeNo);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetEntityByRefundTradeNo(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取数据列表-根据筛选和排序 --
        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>数据表</returns>
        public System.Data.DataTable GetDataList(string sqlFilter, string orderBy)
        {
            try
            {
                // sqlFilter and orderBy go through unchanged and must not include the WHERE or
                // ORDER BY keywords.
                return payonlineRefundObj.GetDataList(sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取数据表-根据条件筛选和排序 --
        /// <summary>
        /// 获取数据表
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>数据表</returns>
        public System.Data.DataTable GetDataList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            try
            {
                // Page number and page size are passed as given; any paging rules live in the data
                // layer.
                return payonlineRefundObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取数据列表-根据筛选和排序-总记录数 --（不加载实体到客户端，节省内存）
        /// <summary>
        /// 获取数据列表-根据筛选和排序-总记录数 --（不加载实体到客户端，节省内存）
        /// </summary>
        /// <returns>数目</returns>
        public int GetDataListCnt(string sqlFilter)
        {
            try
            {
                // Counts rows for the same filter text used by GetDataList, without loading the
                // rows, so a pager can pair the two calls.
                return payonlineRefundObj.GetDataListCnt(sqlFilter);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetDataListCnt(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 根据筛选和排序加载到一个集合对象中 --
        /// <summary>
        /// 根据筛选和排序加载到一个集合对象中
        /// </summary>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>List</returns>
        public List<PayonlineRefundInfo> GetList(string sqlFilter, string orderBy)
        {
            System.Data.DataTable dtb = null;
            try
            {
                // Loads the whole filtered table first, then maps every row to an entity.
                dtb = payonlineRefundObj.GetDataList(sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 根据筛选和排序加载到一个集合对象中-分页加载 --
        /// <summary>
        /// 根据筛选和排序加载到一个集合对象中-分页加载
        /// </summary>
        /// <param name="currPage">当前页码</param>
        /// <param name="pageSize">页面大小</param>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>List</returns>
        public List<PayonlineRefundInfo> GetList(int currPage, int pageSize, string sqlFilter, string orderBy)
        {
            System.Data.DataTable dtb = null;
            try
            {
                // Same mapping as the unpaged GetList, applied only to the rows of the requested
                // page.
                dtb = payonlineRefundObj.GetDataList(currPage, pageSize, sqlFilter, orderBy);
                return ConvertDataTableToEntityList(dtb);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 获取数据集合TopX -根据筛选和排序 --
        /// <summary>
        /// 获取数据集合TopX
        /// </summary>
        /// <param name="topNum">条数</param>
        /// <param name="sqlFilter">自定义sql的where条件语句，不包括关键字where</param>
        /// <param name="orderBy">自定义sql的order by条件语句，不包括关键字order by</param>
        /// <returns>数据表</returns>
        public System.Data.DataTable GetTopXDataList(int topNum, string sqlFilter, string orderBy)
        {
            try
            {
                // topNum is passed through without checks, together with the filter and order
                // text.
                return payonlineRefundObj.GetTopXDataList(topNum, sqlFilter, orderBy);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTopXDataList(...):" + ex.Message);
            }
        }
        #endregion
        #endregion


        #region -- 内部调用方法 --

        #region -- 将DataTable转化为实体列表 --
        /// <summary>
        /// 将DataTable转化为实体列表
        /// </summary>
        /// <param name="dtb">数据表</param>
        /// <returns>List实体</returns>
        private List<PayonlineRefundInfo> ConvertDataTableToEntityList(DataTable dtb)
        {
            try
            {
                // An empty table gives an empty list. A null table throws at dtb.Rows, and that
                // exception is rethrown with this method's prefix.
                List<PayonlineRefundInfo> ls = new List<PayonlineRefundInfo>();

                PayonlineRefundInfo entity = null;
                for (int i = 0; i < dtb.Rows.Count; i++)
                {
                    entity = new PayonlineRefundInfo();
                    DataRow row = dtb.Rows[i];

                    // The data layer builds each entity, so the column-to-property mapping is
                    // defined there and not here.
                    entity = payonlineRefundObj.ConvertDataRowToEntity(row);

                    ls.Add(entity);
                }

                return ls;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataTableToEntityList(...):" + ex.Message);
            }
        }
        #endregion

        #region -- 将DataRow转化为实体对象 --
        /// <summary>
        /// 将DataRow转化为实体对象
        /// </summary>
        /// <param name="row">数据表行</param>
        /// <returns>实体</returns>
        public Models.PayonlineRefundInfo ConvertDataRowToEntity(System.Data.DataRow row)
        {
            try
            {
                // Public pass-through to the same row converter used by
                // ConvertDataTableToEntityList.
                return payonlineRefundObj.ConvertDataRowToEntity(row);

            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "ConvertDataRowToEntity(...):" + ex.Message);
            }
        }

        #endregion

        #region -- 统计-根据查询条件 --
        /// <summary>
        /// 统计
        /// </summary>
        public void GetTotalCharges(string sqlFilter, out decimal totalCharges)
        {
            // Starts at zero; the data-layer call then assigns the total through its own out
            // parameter.
            totalCharges = 0.0M;

            try
            {
                payonlineRefundObj.GetTotalCharges(sqlFilter, out totalCharges);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "GetTotalCharges(...):" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region -- 退款业务及结果业务处理 --

        #region -- 检查交易状态是否为已完成 --
        /// <summary>
        /// 检查交易状态是否为已完成
        /// </summary>
        /// <param name="refundTradeNo">退款交易号</param>
        public bool CheckRefundStatus_IsFinished(string refundTradeNo)
        {
            try
            {
                // A missing record, whether null or RID 0, counts as not finished rather than as
                // an error.
                PayonlineRefundInfo entity = this.GetEntityByRefundTradeNo(refundTradeNo);
                if (entity == null || entity.RID == 0)
                {
                    return false;
                }
                
                // Refund_Status is stored as text, so the enum is cast to int and formatted with
                // "d" into plain decimal digits before the string comparison.
                if (entity.Refund_Status == ((int)Enums.PayonlineRefund.RefundStatus.RefundComplete).ToString("d"))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "CheckRefundStatus_IsFinished():" + ex.Message);
            }
        }
        #endregion
        #endregion

        #region -- 退款处理 --
        /// <summary>
        /// 退款处理（包含生成本地退款交易记录，及调用业务处理）
        /// </summary>
        /// <param name="refundTradeNo">本地退款交易号</param>
        /// <param name="detail_data">部分退款信息</param>
        /// <returns>如果是true:已处理，false:未处理</returns>
        public bool RefundProcess(string refundTradeNo, string detail_data, Dictionary<string, object> returnData, out string errorMsg)
        {
            // errorMsg starts as an empty string, unlike Add and Update. On the new-record path,
            // Add and Delete later overwrite it with null.
            errorMsg = "";
            try
            {
                string paymnetPlatTradeNo = "";
                string refundFee = "";
                string refundResult = "";
                // One timestamp serves as the refund date both when an existing record is finished
                // and when a new record is created.
                DateTime refundDate = DateTime.Now;
                string notify_ID = "";
                string notify_Time = "";
                string notify_Type = "";

                // detail_data must hold at least three '^'-separated parts: "T1^10.50^SUCCESS"
                // gives platform trade number "T1", fee "10.50" and result "SUCCESS". Fewer parts
                // throw IndexOutOfRangeException, and a null string throws NullReferenceException;
                // the outer catch rethrows both.
                string[] methodStr = detail_data.Split('^');
                paymnetPlatTradeNo = methodStr[0];
                refundFee = methodStr[1];
                refundResult = methodStr[2];

                // A key that is missing, or present with a null value, leaves the notify field as
                // "". A null returnData throws here.
                if (returnData.ContainsKey("Notify_ID"))
                {
                    object objNotify_ID = null;
                    if (returnData.TryGetValue("Notify_ID", out objNotify_ID))
                    {
                        notify_ID = objNotify_ID == null ? "" : objNotify_ID.ToString();
                    }
                }
                if (returnData.ContainsKey("Notify_Time"))
                {
                    object objNotify_Time = null;
                    if (returnData.TryGetValue("Notify_Time", out objNotify_Time))
                    {
                        notify_Time = objNotify_Time == null ? "" : objNotify_Time.ToString();
                    }
                }
                if (returnData.ContainsKey("Notify_Type"))
                {
                    object objNotify_Type = null;
                    if (returnData.TryGetValue("Notify_Type", out objNotify_Type))
                    {
                        notify_Type = objNotify_Type == null ? "" : objNotify_Type.ToString();
                    }
                }

                // A refund record with this trade number means the request was already turned into
                // a record. Otherwise the temp request is looked up in the else branch.
                PayonlineRefundInfo entPayonlineRefundInfo = this.GetEntityByRefundTradeNo(refundTradeNo);
                if (entPayonlineRefundInfo != null && entPayonlineRefundInfo.RID != 0)
                {
                    // A record already marked complete is refused. A repeated notification for the
                    // same refund therefore does not finish it twice or run the shop updates
                    // again.
                    if (entPayonlineRefundInfo.Refund_Status == ((int)Enums.PayonlineRefund.RefundStatus.RefundComplete).ToString("d"))
                    {
                        errorMsg = "退款处理已完成，不能再次进行退款处理！";
                        return false;
                    }

                    // decimal.Parse uses the current culture and throws on text such as "abc"; the
                    // outer catch rethrows that. On success the empty block falls through to the
                    // business step below.
                    if (payonlineRefundObj.RefundFinish(refundTradeNo, paymnetPlatTradeNo, refundDate, refundResult, decimal.Parse(refundFee), notify_ID, notify_Time, notify_Type))
                    {

                    }
                    else
                    {
                        errorMsg = "本地系统退款处理失败！";
                        return false;
                    }
                }
                else
                {
                    // No refund record exists yet, so the request must be in the temp table under
                    // the same refund trade number.
                    PRINENOR.Modules.Payonline.Core.Business.PayonlineRefundTemp payonlineRefundTempBll = new PayonlineRefundTemp();

                    PayonlineRefundTempInfo payonlineRefundTempInfo = payonlineRefundTempBll.GetEntityByRefundTradeNo(refundTradeNo);
                    if (payonlineRefundTempInfo == null || payonlineRefundTempInfo.RID == 0)
                    {
                        errorMsg = "退款交易号为“" + refundTradeNo + "”的退款申请不存在！";
                        return false;
                    }

                    // The new record copies the order, shop, buyer, bank and operator fields from
                    // the temp request.
                    entPayonlineRefundInfo = new PayonlineRefundInfo();

                    entPayonlineRefundInfo.Refund_Trade_No = refundTradeNo;
                    entPayonlineRefundInfo.Order_No = payonlineRefundTempInfo.Order_No;
                    entPayonlineRefundInfo.Factory_Code = payonlineRefundTempInfo.Factory_Code;
                    entPayonlineRefundInfo.Factory_Name = payonlineRefundTempInfo.Factory_Name;
                    entPayonlineRefundInfo.Payment_Interface_ID = payonlineRefundTempInfo.Payment_Interface_ID;
                    entPayonlineRefundInfo.Payment_Interface_Name = payonlineRefundTempInfo.Payment_Interface_Name;

                    entPayonlineRefundInfo.Seller_ID = payonlineRefundTempInfo.Seller_ID;
                    entPayonlineRefundInfo.Seller_Account_No = payonlineRefundTempInfo.Seller_Account_No;
                    // The platform trade number comes from detail_data, not from the temp request.
                    entPayonlineRefundInfo.PaymentPlat_Trade_No = paymnetPlatTradeNo;
                    entPayonlineRefundInfo.Biz_Type = payonlineRefundTempInfo.Biz_Type;
                    entPayonlineRefundInfo.Biz_No = payonlineRefundTempInfo.Biz_No;
                    entPayonlineRefundInfo.CardNo = payonlineRefundTempInfo.CardNo;
                    entPayonlineRefundInfo.MemberID = payonlineRefundTempInfo.MemberID;
                    entPayonlineRefundInfo.Member_Name = payonlineRefundTempInfo.Member_Name;
                    entPayonlineRefundInfo.MobileNo = payonlineRefundTempInfo.MobileNo;
                    entPayonlineRefundInfo.Buyer_ID = payonlineRefundTempInfo.Buyer_ID;
                    entPayonlineRefundInfo.Buyer_Account_No = payonlineRefundTempInfo.Buyer_Account_No;
                    entPayonlineRefundInfo.Buyer_Account_Name = payonlineRefundTempInfo.Buyer_Account_Name;
                    entPayonlineRefundInfo.Certificate_Type = payonlineRefundTempInfo.Certificate_Type;
                    entPayonlineRefundInfo.Certificate_No = payonlineRefundTempInfo.Certificate_No;
                    entPayonlineRefundInfo.Bank_Code = payonlineRefundTempInfo.Bank_Code;
                    entPayonlineRefundInfo.Bank_Name = payonlineRefundTempInfo.Bank_Name;
                    entPayonlineRefundInfo.Bank_Card_Type = payonlineRefundTempInfo.Bank_Card_Type;
                    entPayonlineRefundInfo.Pay_Type_Desc = "";
                    entPayonlineRefundInfo.Product_Desc = payonlineRefundTempInfo.Product_Desc;
                    entPayonlineRefundInfo.Request_Refund_Date = payonlineRefundTempInfo.Request_Refund_Date; ;
                    // Both the requested and the refunded amounts use the fee the platform
                    // reported, not an amount stored in the temp request.
                    entPayonlineRefundInfo.Request_Refund_Amount = decimal.Parse(refundFee);
                    entPayonlineRefundInfo.Request_Refund_Reason = payonlineRefundTempInfo.Request_Refund_Reason;
                    // The notify values read above are passed only to RefundFinish; a newly
                    // created record stores empty strings here.
                    entPayonlineRefundInfo.Notify_ID = string.Empty;
                    entPayonlineRefundInfo.Notify_Time = string.Empty;
                    entPayonlineRefundInfo.Notify_Type = string.Empty; ;
                    // The new record is created already complete, so a later call with the same
                    // number is refused by the completion check above.
                    entPayonlineRefundInfo.Refund_Status = ((int)Enums.PayonlineRefund.RefundStatus.RefundComplete).ToString("d");
                    // Only the exact, case-sensitive text "SUCCESS" counts as success; any other
                    // value, including "success", is stored as Fail.
                    if (refundResult == "SUCCESS")
                    {
                        entPayonlineRefundInfo.Refund_Result = ((int)Enums.PayonlineRefund.RefundResult.Success).ToString("d");
                    }
                    else
                    {
                        entPayonlineRefundInfo.Refund_Result = ((int)Enums.PayonlineRefund.RefundResult.Fail).ToString("d");
                    }

                    entPayonlineRefundInfo.Refund_Date = refundDate;
                    entPayonlineRefundInfo.Refund_Amount = decimal.Parse(refundFee);
                    entPayonlineRefundInfo.Biz_ProcessResult = ((int)Enums.Payonline.BizProcessResult.SUCCESSFUL).ToString("d");
                    entPayonlineRefundInfo.BizTransaction_Type = ((int)Enums.Payonline.BizTransactionType.Pay_Online).ToString("d");
                    entPayonlineRefundInfo.Shop_Code = payonlineRefundTempInfo.Shop_Code;
                    entPayonlineRefundInfo.Shop_Name = payonlineRefundTempInfo.Shop_Name;
                    entPayonlineRefundInfo.Operator_Code = payonlineRefundTempInfo.Operator_Code;
                    entPayonlineRefundInfo.Operator_Name = payonlineRefundTempInfo.Operator_Name;

                    // The temp row is deleted only after the insert succeeds. If the insert
                    // returns false, the temp request stays and a later call can create the record
                    // again. Delete's result does not change the return value.
                    if (this.Add(entPayonlineRefundInfo, out errorMsg))
                    {
                        payonlineRefundTempBll.Delete(payonlineRefundTempInfo.RID, out errorMsg);
                    }
                    else
                    {
                        return false;
                    }
                }
                
                // 如果是支付平台发出的退款通知-业务是网店平台的才处理
                if (entPayonlineRefundInfo.Biz_Type == ((int)Enums.Payonline.OrderBizType.WalletCharge).ToString("d"))
                {
                    #region 充值钱包

                    #endregion
                }
                else if (entPayonlineRefundInfo.Biz_Type == ((int)Enums.Payonline.OrderBizType.ProductOrder).ToString("d"))
                {
                    #region 处理网店订单退单申请业务

                    #region -- 网店订单退单申请处理结果 --
                    // The status text written to the shop refund row is chosen by the same
                    // "SUCCESS" test as Refund_Result above.
                    string returnRefundStatus = "";
                    if (refundResult == "SUCCESS")
                    {
                        returnRefundStatus = "106";
                    }
                    else
                    {
                        returnRefundStatus = "107";
                    }

                    var strLog = new StringBuilder();
                    strLog.AppendLine("退款业务处理:");
                    strLog.AppendLine("==========================");
                    strLog.AppendLine("refundResult:" + refundResult);
                    DateTime dtNow = DateTime.Now;
                    // Invariant format info keeps the separators and the 24-hour layout
                    // independent of the server culture, because the text goes straight into the
                    // SQL below.
                    string ddtcfmdate = dtNow.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                    // 更新：退单(服务)申请记录
                    string cmdText = "UPDATE " + PRINENOR.Modules.Payonline.Core.Config.DBConfig.Tb_Prefix + "Shop_OrderRefund SET Refund_Status='" + returnRefundStatus + "',Refund_Path='2',Actual_Refund_Amount='" + EscapeSqlValue(refundFee) + "' WHERE Order_No='" + EscapeSqlValue(entPayonlineRefundInfo.Biz_No) + "'";
                    // 更新：退单（服务）记录对应订单信息：设置为已退款、退款金额+=、退款时间、付款状态（仅退款成功时）
                    if (refundResult == "SUCCESS")
                        cmdText = cmdText + ";UPDATE " + PRINENOR.Modules.Payonline.Core.Config.DBConfig.Tb_Prefix + "Shop_Orders SET Order_Status='203',Is_Refunded='1',Refund_Date='" + ddtcfmdate + "',Refund_Amount='" + EscapeSqlValue(refundFee) + "' WHERE Order_No='" + EscapeSqlValue(entPayonlineRefundInfo.Biz_No) + "' ";
                    
                    int affectedRows = 0;
                    try
                    {
                        // When the second UPDATE was appended for a success, both statements run
                        // in this one call, separated by ';'. Every spliced value except the
                        // literal codes and the formatted date passed through EscapeSqlValue.
                        affectedRows = PRINENOR.Modules.Payonline.Core.DataAccess.DBUtils.ExecuteNonQuery(cmdText);

                        strLog.AppendLine("cmdText:" + cmdText);
                        strLog.AppendLine("affectedRows:" + affectedRows);
                        LogHelper.Info("PRINENOR.Modules.Payonline.Core.Business.PayonlineRefund.RefundProcess(...)", strLog.ToString());
                    }
                    catch(Exception ex)
                    {
                        strLog.AppendLine("cmdText:" + cmdText);
                        strLog.AppendLine("退款业务处理发生异常:" + ex.Message);
                        LogHelper.Info("PRINENOR.Modules.Payonline.Core.Business.PayonlineRefund.RefundProcess(...)", strLog.ToString());
                    }
                    
                    // 写入退单服务处理操作记录（已完成退款：仅退款成功时）
                    try
                    {
                        // Re-reads the shop refund row by order number to get the RID the
                        // operation log must point to.
                        cmdText = "SELECT * FROM " + PRINENOR.Modules.Payonline.Core.Config.DBConfig.Tb_Prefix + "Shop_OrderRefund WHERE Order_No='" + EscapeSqlValue(entPayonlineRefundInfo.Biz_No) + "'";
                        DataTable dtb = PRINENOR.Modules.Payonline.Core.DataAccess.DBUtils.ExecuteDataSet(cmdText).Tables[0];
                        // The log entry is written only for a successful refund, and only for the
                        // first matching row.
                        if (dtb != null && dtb.Rows.Count > 0 && refundResult == "SUCCESS")
                        {
                            LogHelper.Info("PRINENOR.Modules.Payonline.Core.Business.PayonlineRefund.RefundProcess(...)", "开始创建退单申请处理日志……（cmdText:" + cmdText + "）");

                            DataRow row = dtb.Rows[0];
                            // Convert.ToInt32 throws on a DBNull RID; the catch below logs that
                            // instead of failing the refund.
                            int refundID = Convert.ToInt32(row["RID"]);

                            string operatorCode = entPayonlineRefundInfo.Operator_Code;
                            string operatorName = entPayonlineRefundInfo.Operator_Name;
                            PRINENOR.Modules.Shop.Core.Models.Sale.OrderRefundInfo entOrderRefundInfo = new PRINENOR.Modules.Shop.Core.Models.Sale.OrderRefundInfo();

                            // The list is cleared and then filled with a single entry, so the loop
                            // below inserts exactly one log row.
                            entOrderRefundInfo.OprLogs.Clear();
                            List<PRINENOR.Modules.Shop.Core.Models.Sale.OrderRefundOprLogInfo> oprLogs = entOrderRefundInfo.OprLogs;
                            PRINENOR.Modules.Shop.Core.Models.Sale.OrderRefundOprLogInfo entOrderRefundOprLogInfo = new PRINENOR.Modules.Shop.Core.Models.Sale.OrderRefundOprLogInfo();
                            entOrderRefundOprLogInfo.Refund_ID = refundID;
                            entOrderRefundOprLogInfo.Operator_Code = operatorCode;
                            entOrderRefundOprLogInfo.Operator_Name = operatorName;
                            entOrderRefundOprLogInfo.Operator_Type = ((int)PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorType.Operator).ToString("d");
                            entOrderRefundOprLogInfo.Opr_Date = DateTime.Now;
                            entOrderRefundOprLogInfo.Opr_Desc = "已完成退款，退款金额：" + refundFee + "（提示：如使用借记卡/信用卡支付，请关注银行账户资金变化，不同银行退款周期不同，一般可能需要数个工作日）。";
                            entOrderRefundOprLogInfo.Opr_IP = "";
                            oprLogs.Add(entOrderRefundOprLogInfo);

                            PRINENOR.Modules.Shop.Core.DataAccess.Sale.OrderRefundOprLog orderRefundOprLog = new PRINENOR.Modules.Shop.Core.DataAccess.Sale.OrderRefundOprLog();
                            foreach (PRINENOR.Modules.Shop.Core.Models.Sale.OrderRefundOprLogInfo item in entOrderRefundInfo.OprLogs)
                            {
                                // A false insert throws, and the surrounding catch turns it into a
                                // log line rather than an error for the caller.
                                if (!orderRefundOprLog.Insert(item))
                                {
                                    throw new Exception("添加退单申请操作记录失败！");
                                }
                                else
                                {
                                    LogHelper.Info("PRINENOR.Modules.Payonline.Core.Business.PayonlineRefund.RefundProcess(...)", "创建退单申请处理日志成功！");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info("PRINENOR.Modules.Payonline.Core.Business.PayonlineRefund.RefundProcess(...)", "添加退款申请处理日志失败：" + ex.Message);
                    }
                    #endregion

                    #endregion
                }
                // Reached for every Biz_Type once the local record is finished or created.
                // Failures in the shop-order updates do not change this result.
                return true;
            }
            catch (Exception ex)
            {
                // Parse errors, lookup failures and data-layer exceptions from the steps above are
                // all rethrown here with the RefundProcess prefix.
                throw new Exception(CODE_PATH + "RefundProcess():" + ex.Message);
            }
        }
        #endregion

        #region -- SQL字符串值转义 --
        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote, so it's becomes it''s and the value stays inside its
            // quoted SQL literal. null stays null, which string concatenation then treats as empty
            // text.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
