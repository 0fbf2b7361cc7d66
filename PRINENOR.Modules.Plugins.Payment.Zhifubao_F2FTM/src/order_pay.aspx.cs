/*
 * Runs an Alipay face-to-face barcode payment at a shop. A plain request checks that
 * zhifubao_F2FTM is enabled, validates total_fee, memberID and biztype, and fills the amount box
 * and two hidden fields. A request carrying act=save is handled by Alipay_RSA_Submit. It builds
 * the trade from the posted form, calls tradePay, and on SUCCESS saves a completed payonline order
 * with shop and operator data. That call answers in plain text: "ok|" plus the order number, or an
 * error message. Each step is written to the shop's log folder through LogHelper.
 */
namespace PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM
{
    using Alipay.F2FPay;
    using Alipay.F2FPay.Business;
    using Alipay.F2FPay.Domain;
    using Alipay.F2FPay.Model;
    using PRINENOR.BizComponents.Member.API;
    using PRINENOR.BizComponents.Member.Entities.Models;
    using PRINENOR.Modules.Membershop.WebBase;
    using PRINENOR.Modules.Payonline.Core.Business;
    using PRINENOR.Modules.Payonline.Core.Enums;

    using PRINENOR.Modules.Payonline.Core.Models;
    using PRINENOR.Utils;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary;
    using PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK;


    public partial class order_pay : BasePage
    {
        /// <summary>
        /// memberID and bizType are set only on the display path, from the filtered query string.
        /// The save path reads the posted hidden fields instead.
        /// </summary>
        private string memberID;
        private string bizType;
        //支付宝支付时区分会员充值和消费的数据类型
        decimal totalFee = 0.00M;
        /// <summary>
        /// Prefix for every log key point; Alipay_RSA_Submit appends its method name to it.
        /// </summary>
        private string logKeyPoint_PageName = "PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM order_pay.aspx";

        private TextLogHelper log = new TextLogHelper(AppDomain.CurrentDomain.BaseDirectory + "/log/log.txt");

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            // Any act value turns the request into a text-only call. It always ends the response
            // and returns before the display logic below.
            if (!string.IsNullOrEmpty(act))
            {
                bool isSuc = false;
                string localSystem_Payonline_OrderNo = null;
                string errInfo = null;
                switch (act)
                {
                    case "save":
                        // Only "save" does any work. Any other value leaves isSuc false, and the
                        // reply becomes an unknown-parameter message.
                        isSuc = Alipay_RSA_Submit(out localSystem_Payonline_OrderNo, out errInfo);
                        break;
                    default:
                        break;
                }
                if (isSuc)
                {
                    // A success reply is "ok|" followed by the GUID order number from
                    // BuildPayContent.
                    Response.Write("ok|" + localSystem_Payonline_OrderNo);
                    Response.End();
                }
                else
                {
                    if (act != "save")
                    {
                        errInfo = "未知的参数值：act=" + act;
                    }
                    // Error replies carry errInfo unchanged. Form validation errors from
                    // BuildPayContent start with "01|".
                    Response.Write(errInfo);
                    Response.End();
                }
                return;
            }

            PaymentInterface payInterfaceBLL = new PaymentInterface();
            PaymentInterfaceInfo payInterfaceInfo = payInterfaceBLL.GetEntity("zhifubao_F2FTM");
            // Any status other than "1" ends the response with the not-enabled message.
            if (payInterfaceInfo.Interface_Status != "1")
            {
                Response.Write("该支付接口未启用！");
                Response.End();
            }
            // decimal.Parse throws on a missing or non-numeric total_fee. It runs before the
            // biztype check.
            totalFee = decimal.Parse(Request.QueryString["total_fee"]);
            memberID = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["memberID"]);
            bizType = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["biztype"]);
            //订单标记
            if (string.IsNullOrEmpty(bizType)
                || (bizType != PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder.ToString("d")
                    && bizType != PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.WalletCharge.ToString("d")))
            {
                Response.Write("参数[biztype]的值无效！");
                Response.End();
            }


            // Values are written to the controls only on the first request, so a postback keeps
            // what the form carried. The amount shows two decimals: 12.5 becomes "12.50".
            if (!Page.IsPostBack)
            {
                WIDtotal_fee.Text = totalFee.ToString("F2");
                hfMemberID.Value = this.memberID;
                hfBizType.Value = this.bizType;
            }
        }

        /// <summary>
        /// Handles act=save from validation to local record. isSuc, the return value, depends only
        /// on the Alipay status. The outcome of the local save is logged and kept in local
        /// variables but never returned.
        /// </summary>
        private bool Alipay_RSA_Submit(out string localSystem_Payonline_OrderNo, out string errorInfo)
        {
            localSystem_Payonline_OrderNo = string.Empty;
            errorInfo = string.Empty;
            string methodName = "Alipay_RSA_Submit";
            string logKeyPoint = logKeyPoint_PageName + " " + methodName;
            LogHelper.Info(ShopCode, logKeyPoint, "支付开始……");
            // biztype is checked again from the posted hidden field, because the act path skips
            // the display-path validation.
            if (!IsValidBizType(Request.Form["hfBizType"]))
            {
                errorInfo = "参数[biztype]的值无效！";
                return false;
            }
            //1、校验数据并赋值到Builder
            bool localSystem_ProcessResult = false;
            string localSystem_ProcessFailedReason = "";

            bool isSuc = false;

            // The client is built from Config's gateway URL, app ID, merchant private key and
            // Alipay public key, plus the static version and RSA2 sign type.
            PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK.Config util = new PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK.Config();
            IAlipayTradeService serviceClient = F2FBiz.CreateClientInstance(util.serverUrl, util.appId, util.merchant_private_key, PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK.Config.version,
                PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK.Config.sign_type, util.alipay_public_key, util.input_charset);
            AlipayTradePayContentBuilder builder = null;
            // Form validation runs after the client is created. On failure, BuildPayContent's
            // errorInfo goes back to the caller unchanged.
            if (!BuildPayContent(out builder, out errorInfo))
            {
                return false;
            }
            // The GUID from BuildPayContent is the order number returned to the caller and stored
            // as Order_No.
            string out_trade_no = builder.out_trade_no;
            string trade_no = "";
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("请求参数（AlipayTradePayContentBuilder）:");
            sb.AppendLine("==========================");
            sb.AppendLine("商户订单号(out_trade_no):" + builder.out_trade_no);
            sb.AppendLine("订单描述(subject):" + builder.subject);
            sb.AppendLine("收款支付宝用户ID(seller_id):" + builder.seller_id);
            sb.AppendLine("订单金额(total_amount):" + builder.total_amount);
            sb.AppendLine("操作员代码(operator_id):" + builder.operator_id);
            LogHelper.Info(ShopCode, logKeyPoint, sb.ToString());

            // 调用tradePay方法获取当面付应答
            AlipayF2FPayResult result = null;
            // If tradePay throws, the exception message is returned and nothing is recorded
            // locally.
            try
            {
                result = serviceClient.tradePay(builder);
            }
            catch (Exception ex)
            {
                isSuc = false;
                errorInfo = ex.Message;
                return false;
            }

            sb = new StringBuilder();
            sb.AppendLine("支付宝返回:");
            sb.AppendLine("==========================");
            // The raw reply body is logged before its status is checked, so every Alipay reply
            // ends up in the shop log.
            sb.AppendLine(result.response.Body);
            LogHelper.Info(ShopCode, logKeyPoint, sb.ToString());
            string buyer_logon_id = "";
            string buyer_user_id = "";
            // Only SUCCESS goes on to the local save. FAILED returns Alipay's body as the error,
            // and UNKNOWN returns a retry message. Both return without a local record or the
            // closing log line.
            switch (result.Status)
            {
                case ResultEnum.SUCCESS:
                    localSystem_Payonline_OrderNo = out_trade_no;
                    isSuc = true;
                    // The Alipay trade number and the buyer IDs from the reply are kept for the
                    // local record.
                    trade_no = result.response.TradeNo;
                    buyer_logon_id = result.response.BuyerLogonId;
                    buyer_user_id = result.response.BuyerUserId;
                    //生成支付成功订单后处理业务（商城订单、会员消费记录、会员消费金额等等）
                    break;
                case ResultEnum.FAILED:
                    errorInfo = result.response.Body;
                    isSuc = false;
                    return false;
                case ResultEnum.UNKNOWN:
                    errorInfo = "网络异常，请检查网络配置后，更换外部订单号重试";
                    //支付状态未知 需要查询确认支付状态
                    isSuc = false;
                    return false;
            }

            // Failures in the local save are only logged, because the Alipay status has already
            // decided the return value.
            try
            {
                string localSystem_WIDout_trade_no = out_trade_no;
                // Member and business type come from the posted hidden fields. An empty member ID
                // leaves a blank MemberBasicInfo, whose empty values are then copied into the
                // record.
                string localSystem_MemberID = Request.Form["hfMemberID"];
                string localSystem_BizType = Request.Form["hfBizType"];
                MemberBasicInfo memberEntity = new MemberBasicInfo();
                if (!string.IsNullOrEmpty(localSystem_MemberID))
                {
                    memberEntity = PRINENOR.BizComponents.Member.API.Member.GetEntity(localSystem_MemberID);
                }
                // The payment is already complete here, so a success-order record is built
                // directly. Biz_No stays empty and Biz_ProcessResult starts as FAILED.
                PayonlineSucOrderInfo entity = new PayonlineSucOrderInfo();
                entity.Payment_Interface_ID = "zhifubao_F2FTM";
                PaymentInterfaceInfo interfaceEntity = new PaymentInterface().GetEntity(entity.Payment_Interface_ID);
                string localSystem_Factory_Code = interfaceEntity.Factory_Code;
                string localSystem_Factory_Name = new PaymentFactory().GetEntity(localSystem_Factory_Code).Factory_Name;
                entity.Order_No = localSystem_WIDout_trade_no;
                entity.Factory_Code = localSystem_Factory_Code;
                entity.Factory_Name = localSystem_Factory_Name;
                entity.Payment_Interface_Name = interfaceEntity.Interface_Name;
                // The seller ID comes from the builder, which BuildPayContent filled from
                // Config.seller_id. The account number comes from Config directly.
                entity.Seller_ID = builder.seller_id;
                entity.Seller_Account_No = util.seller_account_no;
                entity.PaymentPlat_Trade_No = trade_no;
                entity.Biz_Type = localSystem_BizType;
                entity.Biz_No = string.Empty;
                entity.CardNo = memberEntity.CardNo;
                entity.MemberID = memberEntity.MemberID;
                entity.Member_Name = memberEntity.MemberName;
                entity.MobileNo = memberEntity.MobileNo;
                entity.Buyer_ID = buyer_user_id;
                entity.Buyer_Account_No = buyer_logon_id;
                entity.Product_Desc = "";
                // The paid amount is the posted amount string, which BuildPayContent already
                // proved to be a positive decimal.
                entity.Payed_Amount = decimal.Parse(builder.total_amount);
                entity.Payed_Date = DateTime.Now;
                entity.Order_Create_Date = DateTime.Now;
                entity.Biz_ProcessResult = PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizProcessResult.FAILED.ToString("d");
                entity.Remark = string.Empty;
                entity.BizTransaction_Type = PRINENOR.Modules.Payonline.Core.Enums.Payonline.BizTransactionType.Pay_F2F.ToString("d"); //交易类型 Sale消费；Refund退货；Void退货撤销
                // Shop and operator fields come from BasePage's ShopCode, ShopName, EmployeeID and
                // EmployeeName.
                entity.Shop_Code = ShopCode;
                entity.Shop_Name = ShopName;
                entity.Operator_Code = EmployeeID;
                entity.Operator_Name = EmployeeName;
                // On false, CreateSucOrder puts its reason in errorInfo. The method still returns
                // isSuc, so after a successful payment the caller replies "ok|..." and does not
                // show that reason.
                if (PRINENOR.Modules.Payonline.Core.Business.Payonline.CreateSucOrder(entity, out errorInfo))
                {
                    localSystem_ProcessResult = true;
                    LogHelper.Info(ShopCode, logKeyPoint, "本地系统业务数据处理成功！");
                }
                else
                {
                    localSystem_ProcessResult = false;
                    localSystem_ProcessFailedReason = errorInfo;
                    LogHelper.Info(ShopCode, logKeyPoint, "本地系统业务数据处理失败：" + errorInfo);
                }
                // The full record is logged whether or not the save succeeded, followed by the
                // local outcome and reason.
                sb = new StringBuilder();
                sb.AppendLine("本地订单记录:");
                sb.AppendLine("==========================");
                sb.AppendLine("Order_No:" + entity.Order_No);
                sb.AppendLine("Factory_Code:" + entity.Factory_Code);
                sb.AppendLine("Factory_Name:" + entity.Factory_Name);
                sb.AppendLine("Payment_Interface_Name:" + entity.Payment_Interface_Name);
                sb.AppendLine("Seller_ID:" + entity.Seller_ID);
                sb.AppendLine("Seller_Account_No:" + entity.Seller_Account_No);
                sb.AppendLine("PaymentPlat_Trade_No:" + entity.PaymentPlat_Trade_No);
                sb.AppendLine("Biz_Type:" + entity.Biz_Type);
                sb.AppendLine("Biz_No:" + entity.Biz_No);
                sb.AppendLine("CardNo:" + entity.CardNo);
                sb.AppendLine("MemberID:" + entity.MemberID);
                sb.AppendLine("Member_Name:" + entity.Member_Name);
                sb.AppendLine("MobileNo:" + entity.MobileNo);
                sb.AppendLine("Buyer_ID:" + entity.Buyer_ID);
                sb.AppendLine("Buyer_Account_No:" + entity.Buyer_Account_No);
                sb.AppendLine("Product_Desc:" + entity.Product_Desc);
                sb.AppendLine("Payed_Amount:" + entity.Payed_Amount);
                sb.AppendLine("Payed_Date:" + entity.Payed_Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                sb.AppendLine("Biz_ProcessResult:" + entity.Biz_ProcessResult);
                sb.AppendLine("BizTransaction_Type:" + entity.BizTransaction_Type);
                sb.AppendLine("Shop_Code:" + entity.Shop_Code);
                sb.AppendLine("Shop_Name:" + entity.Shop_Name);
                sb.AppendLine("Operator_Code:" + entity.Operator_Code);
                sb.AppendLine("Operator_Name:" + entity.Operator_Name);
                sb.AppendLine("==========================");
                sb.AppendLine("localSystem_ProcessResult:" + localSystem_ProcessResult.ToString());
                sb.AppendLine("localSystem_ProcessFailedReason:" + localSystem_ProcessFailedReason);
                LogHelper.Info(ShopCode, logKeyPoint, sb.ToString());
            }
            catch (Exception ex)
            {
                // The full exception is logged together with both trade numbers, so the Alipay
                // payment can be traced even when the local record is not saved.
                localSystem_ProcessResult = false;
                localSystem_ProcessFailedReason = ex.Message;
                LogHelper.Info(ShopCode, logKeyPoint, "本地系统业务数据处理失败：" + ex.ToString() + " 商户订单号(out_trade_no):" + out_trade_no + " 支付宝交易号(trade_no):" + trade_no);
            }



            LogHelper.Info(ShopCode, logKeyPoint, "支付结束。");
            return isSuc;
        }

        /// <summary>
        /// Builds the tradePay request from the posted WIDdynamic_id (payment code) and
        /// WIDtotal_fee. It returns false with a "01|" message when the code is empty, the amount
        /// is empty, or the amount is not a positive decimal.
        /// </summary>
        private bool BuildPayContent(out AlipayTradePayContentBuilder builder, out string errorInfo)
        {
            errorInfo = "";
            PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK.Config config = new PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK.Config();
            // (必填) 商户网站订单系统中唯一订单号，64个字符以内，只能包含字母、数字、下划线，需保证商户系统端不能重复，建议通过数据库sequence生成，
            string outTradeNo = Guid.NewGuid().ToString();

            builder = new AlipayTradePayContentBuilder();

            string web_code = "";
            string web_payAmt = "";
            try
            {
                web_code = Request.Form["WIDdynamic_id"];
                web_payAmt = Request.Form["WIDtotal_fee"];

                #region 检查参数
                if (string.IsNullOrEmpty(web_code))
                {
                    errorInfo = "01|付款码不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(web_payAmt))
                {
                    errorInfo = "01|支付金额不能为空!";
                    return false;
                }
                else
                {
                    try
                    {
                        // This only validates; the amount is sent on as the original string, so
                        // "12.50" stays "12.50".
                        decimal amt = decimal.Parse(web_payAmt);
                        if (amt <= 0)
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

                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }


            // (必填) 商户订单号，通过此商户订单号查询当面付的交易状态
            builder.out_trade_no = outTradeNo;

            // bar_code is the scene in which the customer's scanned payment code is sent as
            // auth_code.
            builder.scene = "bar_code";

            // (必填) 付款条形码，用户支付宝钱包手机app点击“付款”产生的付款条形码
            builder.auth_code = web_code;

            // (必填) 订单总金额，单位为元，不能超过1亿元
            // 如果同时传入了【打折金额】，【不可打折金额】，【订单总金额】三者，则必须满足如下条件：【订单总金额】=【打折金额】+【不可打折金额】
            builder.total_amount = web_payAmt;

            // (可选) 订单可打折金额，可以配合商家平台配置折扣活动，如果订单部分商品参与打折，可以将部分商品总价填写至此字段，默认全部商品可打折
            // 如果该值未传入，但传入了【订单总金额】，【不可打折金额】，则该值默认为【订单总金额】-【不可打折金额】
            builder.discountable_amount = web_payAmt;

            // (可选) 订单不可打折金额，可以配合商家平台配置折扣活动，如果酒水不参与打折，则将酒水总价填写至此字段，默认全部商品可打折
            // 如果该值未传入，但传入了【订单总金额】，【打折金额】，则该值默认为【订单总金额】-【打折金额】
            builder.undiscountable_amount = "0";

            // (可选) 商户操作员编号，添加此参数可以为商户操作员做销售统计
            builder.operator_id = this.EmployeeID;

            // (必填) 订单标题，粗略描述用户的支付目的。如“xx品牌xx门店当面付扫码消费”
            builder.subject = this.CompanyName + "(" + this.ShopName + ") 消费";

            // (可选) 交易超时时间
            builder.timeout_express = "2m";

            // (可选) 交易商品描述
            builder.body = builder.subject;

            // (可选) 商户门店编号，通过门店号和商家后台可以配置精准到门店的折扣信息
            builder.store_id = this.ShopCode;
            // seller_id comes from Config.seller_id. The total is sent as both the amount and the
            // discountable amount with "0" undiscountable, so the total equals the sum of the two.
            builder.seller_id = config.seller_id;
            List<GoodsInfo> goodsDetail = new List<GoodsInfo>();
            GoodsInfo goods = new GoodsInfo();
            // The whole payment is sent as one goods line: quantity 1, price equal to the total,
            // and an id from the current time in yyyyMMddHHmmss form.
            goods.goods_id = DateTime.Now.ToString("yyyyMMddHHmmss");
            goods.goods_name = "店内消费订单";
            goods.price = web_payAmt;
            goods.quantity = "1";
            goodsDetail.Add(goods);
            builder.goods_detail = goodsDetail;

            // Reached only after every check passed; every field the request needs is now set.
            return true;
        }

        /// <summary>
        /// Always throws, so a server-side submit click fails; payments go through the act=save
        /// request.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            throw new Exception("该方法已过时！");
        }

        /// <summary>
        /// Accepts only the ProductOrder or WalletCharge value in numeric-string form; null or
        /// empty is rejected.
        /// </summary>
        private static bool IsValidBizType(string value)
        {
            return !string.IsNullOrEmpty(value)
                && (value == PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.ProductOrder.ToString("d")
                    || value == PRINENOR.Modules.Payonline.Core.Enums.Payonline.OrderBizType.WalletCharge.ToString("d"));
        }

        /// <summary>
        /// Same checks and request fields as BuildPayContent. It reads the code and amount from the
        /// server controls instead of Request.Form, and takes seller_id from Config.partner.
        /// </summary>
        private bool BuildPayContent2(out AlipayTradePayContentBuilder builder, out string errorInfo)
        {
            errorInfo = "";
            PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK.Config util = new PRINENOR.Modules.Plugins.Payment.Zhifubao_F2FTM.ClassLibrary.SDK.Config();
            // (必填) 商户网站订单系统中唯一订单号，64个字符以内，只能包含字母、数字、下划线，需保证商户系统端不能重复，建议通过数据库sequence生成，
            string outTradeNo = Guid.NewGuid().ToString();

            builder = new AlipayTradePayContentBuilder();

            string web_code = "";
            string web_payAmt = "";
            try
            {
                // Surrounding spaces in the code and amount are trimmed here; the Request.Form
                // path passes the values as posted.
                web_code = this.WIDdynamic_id.Text.Trim();
                web_payAmt = this.WIDtotal_fee.Text.Trim();

                #region 检查参数
                if (string.IsNullOrEmpty(web_code))
                {
                    errorInfo = "01|付款码不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(web_payAmt))
                {
                    errorInfo = "01|支付金额不能为空!";
                    return false;
                }
                else
                {
                    try
                    {
                        decimal amt = decimal.Parse(web_payAmt);
                        if (amt <= 0)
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

                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }


            // (必填) 商户订单号，通过此商户订单号查询当面付的交易状态
            builder.out_trade_no = outTradeNo;

            builder.scene = "bar_code";

            // (必填) 付款条形码，用户支付宝钱包手机app点击“付款”产生的付款条形码
            builder.auth_code = web_code;

            // (必填) 订单总金额，单位为元，不能超过1亿元
            // 如果同时传入了【打折金额】，【不可打折金额】，【订单总金额】三者，则必须满足如下条件：【订单总金额】=【打折金额】+【不可打折金额】
            builder.total_amount = web_payAmt;

            // (可选) 订单可打折金额，可以配合商家平台配置折扣活动，如果订单部分商品参与打折，可以将部分商品总价填写至此字段，默认全部商品可打折
            // 如果该值未传入，但传入了【订单总金额】，【不可打折金额】，则该值默认为【订单总金额】-【不可打折金额】
            builder.discountable_amount = web_payAmt;

            // (可选) 订单不可打折金额，可以配合商家平台配置折扣活动，如果酒水不参与打折，则将酒水总价填写至此字段，默认全部商品可打折
            // 如果该值未传入，但传入了【订单总金额】，【打折金额】，则该值默认为【订单总金额】-【打折金额】
            builder.undiscountable_amount = "0";

            // (可选) 商户操作员编号，添加此参数可以为商户操作员做销售统计
            builder.operator_id = this.EmployeeID;

            // (必填) 订单标题，粗略描述用户的支付目的。如“xx品牌xx门店当面付扫码消费”
            builder.subject = this.CompanyName + "(" + this.ShopName + ") 消费";

            // (可选) 交易超时时间
            builder.timeout_express = "2m";

            // (可选) 交易商品描述
            builder.body = builder.subject;

            // (可选) 商户门店编号，通过门店号和商家后台可以配置精准到门店的折扣信息
            builder.store_id = this.ShopCode;
            // seller_id here is the partner value, not Config.seller_id.
            builder.seller_id = util.partner;
            List<GoodsInfo> goodsDetail = new List<GoodsInfo>();
            GoodsInfo goods = new GoodsInfo();
            goods.goods_id = DateTime.Now.ToString("yyyyMMddHHmmss");
            goods.goods_name = "店内消费订单";
            goods.price = web_payAmt;
            goods.quantity = "1";
            goodsDetail.Add(goods);
            builder.goods_detail = goodsDetail;

            return true;
        }
    }
}
