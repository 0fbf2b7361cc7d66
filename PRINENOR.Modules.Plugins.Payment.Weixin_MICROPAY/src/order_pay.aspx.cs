/*
 * Serves a WeChat micropay checkout page for a shop. A normal load checks that weixin_MICROPAY is
 * enabled, validates the amount, member and business type from the query string, and puts them
 * into form controls. A request with act=save runs the payment and answers in plain text:
 * BuildPayContent checks the posted auth code and amount, MicroPay.Run charges it, and on success
 * CreateSucOrder writes a local record. Every step is logged per shop. The reply is "ok|" plus the
 * order number whenever WeChat accepted the payment, even if the local record failed.
 */
using System;
using System.Text;

using System.Data.SqlClient;

using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY.ClassLibrary;
using PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY.ClassLibrary.SDK;
using PRINENOR.Utils;
using SDK = Weixin.Pay.SDK;
using PayonlineBusiness = PRINENOR.Modules.Payonline.Core.Business.Payonline;
using OrderBizType = PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType;
using BizProcessResult = PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizProcessResult;
using BizTransactionType = PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizTransactionType;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY
{
    public partial class order_pay : BasePage
    {
        private TextLogHelper log = new TextLogHelper(AppDomain.CurrentDomain.BaseDirectory + "/log/log.txt");
        /// <summary>
        /// Amount parsed from the total_fee query string and shown in txtTotalFee; the save path
        /// reads the posted text box, not this field.
        /// </summary>
        private decimal totalFee = 0.0M;

        #region 页面变量

        /// <summary>
        /// 日志关键点之页面名称
        /// </summary>
        private string logKeyPoint_PageName = "PRINENOR.Modules.Plugins.Payment.Weixin_MICROPAY order_pay.aspx";

        /// <summary>
        /// Filled from the query string on load and copied into hidden fields, so the save post
        /// brings them back as hfMemberID and hfBizType.
        /// </summary>
        private string memberID;
        private string bizType;

        #endregion

        #region 页面事件

        protected void Page_Load(object sender, EventArgs e)
        {
            string strAct = Request.QueryString["act"];//接收页面“操作标识”参数，该参数值用于区分页面请求处理动作（在本页是“表单提交”与“输入页面载入”两种请求）
            if (!string.IsNullOrEmpty(strAct))//当“操作标识”参数非空使，处理表单提交的请求
            {
                bool blProcessSuccess = false;//是否已成功处理
                string successValue = null;//成功执行处理任务后的返回值
                string errorInfo = null;//执行处理任务失败后的错误信息

                // Only "save" is handled. Any other act value leaves the result false and
                // errorInfo null, which produces the unknown-parameter message below.
                switch (strAct)
                {
                    case "save":
                        blProcessSuccess = Weixin_MICROPAY_Submit(out successValue, out errorInfo);
                        break;
                }

                if (blProcessSuccess)//处理成功
                {
                    // On success the body is "ok|" followed by the out_trade_no sent to WeChat.
                    // Failures write the bare error text, which may carry the "01|" prefix from
                    // BuildPayContent.
                    Response.Write("ok|" + successValue);
                    Response.End();
                    return;
                }
                else//处理失败
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + strAct;
                    }
                    
                    Response.Write(errorInfo);
                    Response.End();
                    return;
                }
            }

            #region 是否启用及是否配置检查

            PaymentInterface payInterface = new PaymentInterface();
            PaymentInterfaceInfo entityPaymentInterface = payInterface.GetEntity("weixin_MICROPAY");
            // Any status other than "1" ends the request with a message; Response.End stops the
            // page, so nothing below runs.
            if (entityPaymentInterface.Interface_Status != "1")
            {
                Response.Write("该支付接口未启用！");
                Response.End();
            }

            #endregion

            #region 微信参数

            // decimal.Parse throws when total_fee is missing or is not a number in the server
            // culture, so the URL must carry a valid amount.
            totalFee = decimal.Parse(Request.QueryString["total_fee"]);
            memberID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["memberID"]);
            bizType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["biztype"]);

            //检查bizType参数值有效性
            if (string.IsNullOrEmpty(bizType)
                || (bizType != OrderBizType.ProductOrder.ToString("d")
                    && bizType != OrderBizType.WalletCharge.ToString("d")))
            {
                // Only the numeric strings of ProductOrder and WalletCharge pass; anything else
                // ends the request here.
                Response.Write("参数[biztype]的值无效！");
                Response.End();
            }

            //非回发时赋值
            if (!Page.IsPostBack)
            {
                // Filling the controls only on the first load keeps values changed by the user
                // across postbacks.
                txtTotalFee.Text = totalFee.ToString("F2");
                hfMemberID.Value = memberID;
                hfBizType.Value = bizType;
            }

            #endregion
        }

        #endregion

        #region 表单提交处理方法

        /// <summary>
        /// 表单提交
        /// </summary>
        /// <param name="localSystem_Payonline_OrderNo">返回本平台在线支付对应的订单号</param>
        /// <param name="errorInfo">返回的错误信息</param>
        /// <returns>是否成功处理</returns>
        private bool Weixin_MICROPAY_Submit(out string localSystem_Payonline_OrderNo, out string errorInfo)
        {
            // Both outputs are set first because every return path, including the early validation
            // failures, must assign them.
            localSystem_Payonline_OrderNo = string.Empty;
            errorInfo = string.Empty;

            #region 变量

            string query_Method = "Weixin_MICROPAY_Submit";
            string query_LogKeyPoint = logKeyPoint_PageName + " " + query_Method;
            StringBuilder sb_Log = null;
            LogHelper.Info(ShopCode, query_LogKeyPoint, "支付开始……");

            //localsystem（处理本地系统业务数据动作）处理结果
            bool localSystem_ProcessResult = false;
            string localSystem_ProcessFailedReason = "";

            bool platform_ProcessSuccess = false;//微信支付平台是否处理成功

            #endregion

            #region 组装请求业务参数集

            // Member and business type come back from the hidden fields, so the business type is
            // checked again here rather than relying on the check made at page load.
            string query_Form_MemberID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["hfMemberID"]);
            string query_Form_BizType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.Form["hfBizType"]);

            //检查bizType参数值有效性
            if (string.IsNullOrEmpty(query_Form_BizType)
                || (query_Form_BizType != OrderBizType.ProductOrder.ToString("d")
                    && query_Form_BizType != OrderBizType.WalletCharge.ToString("d")))
            {
                errorInfo = "参数[biztype]的值无效！";
                return false;
            }

            WeixinTradePayContentBuilder builder = null;
            // BuildPayContent validates the auth code and amount and fills the builder; on failure
            // its errorInfo, such as "01|付款码不能为空!", is returned unchanged.
            if (!BuildPayContent(out builder, out errorInfo))
            {
                return false;
            }

            //平台外部订单号
            string query_OutTradeNo = builder.out_trade_no;
            // Empty until MicroPay.Run fills them by ref with WeChat's trade number and the buyer
            // account.
            string query_PaymentPlat_TradeNo = "";
            string query_Buyer_Account_No = "";

            #region 请求参数

            //记录全部请求参数
            sb_Log = new StringBuilder();
            sb_Log.AppendLine("请求参数（WeixinTradePayContentBuilder）:");
            sb_Log.AppendLine("==========================");

            // The logged out_trade_no is the one BuildPayContent already generated, so it matches
            // what is sent to WeChat.
            sb_Log.AppendLine("商户订单号(out_trade_no):" + builder.out_trade_no);
            sb_Log.AppendLine("订单描述(subject):" + builder.subject);
            sb_Log.AppendLine("微信商户号(merchantID):" + builder.seller_id);
            sb_Log.AppendLine("订单金额(total_amount):" + builder.total_amount);
            sb_Log.AppendLine("操作员代码(operator_id):" + EmployeeID);

            LogHelper.Info(ShopCode, query_LogKeyPoint, sb_Log.ToString());

            #endregion

            #endregion

            #region 组装条码支付业务请求参数并提交支付平台

            Config config = new Config();
            try
            {
                SDK.WxPayContext wxPayContext = new SDK.WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);

                // WeChat takes the amount in fen as an integer string, so "12.34" becomes 1234.
                // Convert.ToInt32 rounds half to even, so 12.345 gives 1234.
                string totalFee = Convert.ToInt32(decimal.Parse(builder.total_amount) * 100).ToString();

                string errorMsg = null;
                // A false result becomes an exception, so the catch below records WeChat's message
                // in errorInfo the same way as any other exception from this block.
                if (SDK.Biz.MicroPay.Run(wxPayContext, builder.out_trade_no, builder.subject, totalFee, builder.auth_code, ref query_PaymentPlat_TradeNo, ref query_Buyer_Account_No, ref errorMsg))
                {
                    platform_ProcessSuccess = true;
                }
                else
                {
                    throw new Exception(errorMsg);
                }
            }
            catch (Exception ex)
            {
                platform_ProcessSuccess = false;
                errorInfo = ex.Message;
            }

            #endregion

            #region 平台处理成功，开始处理内部业务

            #region 支付成功

            // This builder is written only in the failure branch; the success branch makes its
            // own.
            sb_Log = new StringBuilder();

            if (platform_ProcessSuccess)
            {
                // The order number is set before the local record is attempted, so the caller gets
                // it even when that record fails.
                localSystem_Payonline_OrderNo = query_OutTradeNo;

                LogHelper.Info(ShopCode, query_LogKeyPoint, "微信平台支付成功，准备处理本地系统业务数据……");

                #region 组装本地订单实体数据

                try
                {
                    #region 业务业务值变量

                    //支付平台交易号 = PaymentPlatform_TradeNo
                    string query__Buyer_Account_No = query_Buyer_Account_No;//买家在支付平台的账号(与ID相关),
                    // Both buyer fields take the single account value that MicroPay.Run returned.
                    string query__Buyer_ID = query_Buyer_Account_No;//买家在支付平台的ID

                    string query__Order_No = query_OutTradeNo;//平台本地订单号

                    string query__MemberID = query_Form_MemberID;
                    string query__Biz_Type = query_Form_BizType;

                    #endregion

                    #region 组装实体值


                    // Without a member ID the blank entity is kept, so the member fields on the
                    // order hold whatever a new MemberBasicInfo holds.
                    MemberBasicInfo entityMemberInfo = new MemberBasicInfo();
                    if (!string.IsNullOrEmpty(query__MemberID))
                    {
                        entityMemberInfo = Member.GetEntity(query__MemberID);
                    }

                    //第三方在线支付的订单内容
                    PayonlineSucOrderInfo entityPayonlineSucOrderInfo = new PayonlineSucOrderInfo();

                    #region 在线支付方式

                    entityPayonlineSucOrderInfo.Payment_Interface_ID = "weixin_MICROPAY";
                    // The interface and factory entities supply the names stored on the order; the
                    // factory is looked up by the interface's Factory_Code.
                    PaymentInterfaceInfo entityPaymentInterface = new PaymentInterface().GetEntity(entityPayonlineSucOrderInfo.Payment_Interface_ID);
                    string query_Factory_Code = entityPaymentInterface.Factory_Code;
                    string query_Factory_Name = new PaymentFactory().GetEntity(query_Factory_Code).Factory_Name;

                    #endregion

                    #region 订单信息

                    entityPayonlineSucOrderInfo.Order_No = query__Order_No;
                    entityPayonlineSucOrderInfo.Factory_Code = query_Factory_Code;//支付工厂代码
                    entityPayonlineSucOrderInfo.Factory_Name = query_Factory_Name;//支付工厂名称
                    entityPayonlineSucOrderInfo.Payment_Interface_Name = entityPaymentInterface.Interface_Name;//支付接口名称

                    #region 交易账户等信息

                    entityPayonlineSucOrderInfo.Seller_ID = builder.seller_id;//卖家 = 商户
                    entityPayonlineSucOrderInfo.Seller_Account_No = builder.seller_id;//卖家支付账户(可以是Email或手机号)
                    entityPayonlineSucOrderInfo.PaymentPlat_Trade_No = query_PaymentPlat_TradeNo;//支付平台交易号
                    entityPayonlineSucOrderInfo.Biz_Type = query__Biz_Type;//订单类型（消费记录|线下零售）
                    // No business document number is known at this point, so Biz_No is stored
                    // empty.
                    entityPayonlineSucOrderInfo.Biz_No = string.Empty;//订单类型的单据号（消费记录的单据号|线下零售的单据号）

                    #endregion

                    #region 会员信息

                    entityPayonlineSucOrderInfo.CardNo = entityMemberInfo.CardNo;//会员卡号
                    entityPayonlineSucOrderInfo.MemberID = entityMemberInfo.MemberID;//会员ID
                    entityPayonlineSucOrderInfo.Member_Name = entityMemberInfo.MemberName;//会员姓名
                    entityPayonlineSucOrderInfo.MobileNo = entityMemberInfo.MobileNo;//手机号
                    entityPayonlineSucOrderInfo.Buyer_ID = query__Buyer_ID;//买家支付平台的账户(Email或手机号)
                    entityPayonlineSucOrderInfo.Buyer_Account_No = query__Buyer_Account_No;//买家支付平台账户(与ID相关),

                    #endregion

                    #region 金额订单描述等信息

                    entityPayonlineSucOrderInfo.Product_Desc = "";
                    // The recorded amount is the posted decimal text, not the fen value sent to
                    // WeChat.
                    entityPayonlineSucOrderInfo.Payed_Amount = decimal.Parse(builder.total_amount);//支付金额
                    // Both dates are the server time at which the local record is built, not
                    // WeChat's payment time.
                    entityPayonlineSucOrderInfo.Payed_Date = DateTime.Now;//支付时间(网关处理日期)
                    entityPayonlineSucOrderInfo.Order_Create_Date = DateTime.Now;//订单创建时间

                    // The enum is cast to int and formatted with "d", so the field holds its
                    // numeric value as text.
                    entityPayonlineSucOrderInfo.Biz_ProcessResult = ((int)BizProcessResult.SUCCESSFUL).ToString("d");//本地业务处理结果

                    entityPayonlineSucOrderInfo.Remark = string.Empty;//备注
                    // Every record from this page is typed Pay_F2F and stamped with the current
                    // shop and operator.
                    entityPayonlineSucOrderInfo.BizTransaction_Type = ((int)BizTransactionType.Pay_F2F).ToString("d");//业务处理类型（订单支付|充值|返款）
                    entityPayonlineSucOrderInfo.Shop_Code = ShopCode;//门店代码
                    entityPayonlineSucOrderInfo.Shop_Name = ShopName;//门店名称
                    entityPayonlineSucOrderInfo.Operator_Code = EmployeeID;//操作员代码
                    entityPayonlineSucOrderInfo.Operator_Name = EmployeeName;//操作员姓名

                    #endregion

                    #endregion

                    #endregion

                    #region 创建订单

                    // CreateSucOrder overwrites errorInfo. On failure the reason is logged and
                    // kept, but the method still returns true, since only the platform result
                    // decides the return value.
                    if (PayonlineBusiness.CreateSucOrder(entityPayonlineSucOrderInfo, out errorInfo))
                    {
                        localSystem_ProcessResult = true;

                        LogHelper.Info(ShopCode, query_LogKeyPoint, "本地系统业务数据处理成功！");
                    }
                    else
                    {
                        localSystem_ProcessResult = false;
                        localSystem_ProcessFailedReason = errorInfo;

                        LogHelper.Info(ShopCode, query_LogKeyPoint, "本地系统业务数据处理失败：" + errorInfo);
                    }

                    #endregion

                    #region 记录日志

                    sb_Log = new StringBuilder();

                    sb_Log.AppendLine("本地订单记录:");
                    sb_Log.AppendLine("==========================");

                    sb_Log.AppendLine("Order_No:" + entityPayonlineSucOrderInfo.Order_No);//平台定单号
                    sb_Log.AppendLine("Factory_Code:" + entityPayonlineSucOrderInfo.Factory_Code);//支付工厂代码
                    sb_Log.AppendLine("Factory_Name:" + entityPayonlineSucOrderInfo.Factory_Name);//支付工厂名称
                    sb_Log.AppendLine("Payment_Interface_Name:" + entityPayonlineSucOrderInfo.Payment_Interface_Name);//支付接口名称

                    sb_Log.AppendLine("Seller_ID:" + entityPayonlineSucOrderInfo.Seller_ID);//卖家 
                    sb_Log.AppendLine("Seller_Account_No:" + entityPayonlineSucOrderInfo.Seller_Account_No);//卖家支付账户
                    sb_Log.AppendLine("PaymentPlat_Trade_No:" + entityPayonlineSucOrderInfo.PaymentPlat_Trade_No);//支付平台交易号
                    sb_Log.AppendLine("Biz_Type:" + entityPayonlineSucOrderInfo.Biz_Type);//订单类型
                    sb_Log.AppendLine("Biz_No:" + entityPayonlineSucOrderInfo.Biz_No);//订单类型单据号

                    sb_Log.AppendLine("CardNo:" + entityPayonlineSucOrderInfo.CardNo);//会员卡号
                    sb_Log.AppendLine("MemberID:" + entityPayonlineSucOrderInfo.MemberID);//会员ID
                    sb_Log.AppendLine("Member_Name:" + entityPayonlineSucOrderInfo.Member_Name);//会员姓名
                    sb_Log.AppendLine("MobileNo:" + entityPayonlineSucOrderInfo.MobileNo);//手机号
                    sb_Log.AppendLine("Buyer_ID:" + entityPayonlineSucOrderInfo.Buyer_ID);//买家支付平台的账户
                    sb_Log.AppendLine("Buyer_Account_No:" + entityPayonlineSucOrderInfo.Buyer_Account_No);//买家支付平台账户

                    sb_Log.AppendLine("Product_Desc:" + entityPayonlineSucOrderInfo.Product_Desc);
                    sb_Log.AppendLine("Payed_Amount:" + entityPayonlineSucOrderInfo.Payed_Amount);//支付金额
                    sb_Log.AppendLine("Payed_Date:" + entityPayonlineSucOrderInfo.Payed_Date.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));//支付时间(网关处理日期)
                    sb_Log.AppendLine("Biz_ProcessResult:" + entityPayonlineSucOrderInfo.Biz_ProcessResult);//本地业务处理结果
                    sb_Log.AppendLine("BizTransaction_Type:" + entityPayonlineSucOrderInfo.BizTransaction_Type);//订单类型

                    sb_Log.AppendLine("Shop_Code:" + entityPayonlineSucOrderInfo.Shop_Code);//门店代码
                    sb_Log.AppendLine("Shop_Name:" + entityPayonlineSucOrderInfo.Shop_Name);//门店名称
                    sb_Log.AppendLine("Operator_Code:" + entityPayonlineSucOrderInfo.Operator_Code);//操作员代码
                    sb_Log.AppendLine("Operator_Name:" + entityPayonlineSucOrderInfo.Operator_Name);//操作员姓名

                    sb_Log.AppendLine("==========================");
                    sb_Log.AppendLine("localSystem_ProcessResult:" + localSystem_ProcessResult);//处理结果
                    sb_Log.AppendLine("localSystem_ProcessFailedReason:" + localSystem_ProcessFailedReason);//处理失败原因

                    LogHelper.Info(ShopCode, query_LogKeyPoint, sb_Log.ToString());

                    #endregion
                }
                catch (Exception ex)
                {
                    // An exception while building or saving the record is logged with the order
                    // number, WeChat trade number and full stack trace, so a paid order with no
                    // local record can be traced.
                    localSystem_ProcessResult = false;
                    localSystem_ProcessFailedReason = ex.Message;

                    LogHelper.Info(ShopCode, query_LogKeyPoint, "本地系统业务数据处理失败（订单号：" + query_OutTradeNo + "，支付平台交易号：" + query_PaymentPlat_TradeNo + "）：" + ex.ToString());
                }

                #endregion

                LogHelper.Info(ShopCode, query_LogKeyPoint, "支付结束。");

                // Always true here; the local result affects only logging, never the response.
                return platform_ProcessSuccess;
            }

            #endregion

            #region 支付失败

            else
            {
                // errorInfo holds the message captured by the catch around MicroPay.Run.
                sb_Log.AppendLine("微信平台支付失败：" + errorInfo);

                LogHelper.Info(ShopCode, query_LogKeyPoint, sb_Log.ToString());

                return false;
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// Validates the posted auth code and amount and fills a WeixinTradePayContentBuilder. On
        /// failure it returns false with a "01|"-prefixed message for validation errors, or a plain
        /// message for unexpected ones.
        /// </summary>
        private bool BuildPayContent(out WeixinTradePayContentBuilder builder, out string errorInfo)
        {
            errorInfo = "";

            Config config = new Config();

            string tmp_Out_Trade_No = Guid.NewGuid().ToString();//供支付判断处理状态用，支付后会重置
            builder = new WeixinTradePayContentBuilder();

            #region 验证及赋值

            string authCode = "";
            string tmpWsp_Order_Ammount = "";
            try
            {
                authCode = Request.Form["txtAuthCode"];
                tmpWsp_Order_Ammount = Request.Form["txtTotalFee"];

                if (string.IsNullOrEmpty(authCode))
                {
                    errorInfo = "01|付款码不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(tmpWsp_Order_Ammount))
                {
                    errorInfo = "01|支付金额不能为空!";
                    return false;
                }

                try
                {
                    decimal totalAmount = decimal.Parse(tmpWsp_Order_Ammount);
                    // Zero, negative and unparsable amounts all fall into the catch below, so "0",
                    // "-5" and "abc" each give "01|支付金额无效!".
                    if (totalAmount <= 0)
                    {
                        throw new Exception("无效的支付金额！");
                    }
                }
                catch
                {
                    errorInfo = "01|支付金额无效!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Reached only by exceptions from reading the form itself, since the amount check
                // has its own catch.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            SDK.WxPayContext wxPayContext = new SDK.WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);

            //填写字段
            builder.out_trade_no = tmp_Out_Trade_No;
            builder.auth_code = authCode;
            builder.total_amount = tmpWsp_Order_Ammount;
            // The subject combines the company and shop names: CompanyName "A" and ShopName "B"
            // give "A(B) 消费".
            builder.subject = CompanyName + "(" + ShopName + ") 消费";
            // The merchant number serves as both seller ID and seller account on the local order
            // record.
            builder.seller_id = config.MCHID;
            // Overwrites the GUID assigned earlier; this generated value is the out_trade_no used
            // for WeChat and for the local order.
            builder.out_trade_no = SDK.APIs.WxPayAPI.GenerateOutTradeNo(wxPayContext);

            #endregion

            return true;
        }
        #endregion
    }
}
