/*
 * Starts a WeChat native payment for the logged-in member. It checks that the weixin_NATIVE
 * interface is enabled, validates ordertype, total_fee and the member, and for product orders
 * takes the amount from the shop order instead of the query string. It then generates a trade
 * number, saves an unpaid online-payment order with member, amount and interface details, and
 * redirects to order_pay_native.aspx with that number. Each failure goes through ShowErrorInfo,
 * which ends the response, so later steps run only when every earlier check passed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.SDK;
using Weixin.Pay.SDK;
using Weixin.Pay.SDK.APIs;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.Modules.Payonline.Core.Models;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.Utils;
using PayonlineEnums = PRINENOR.Modules.Payonline.Core.Enums.Payonline;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE
{
    public partial class order_pay : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //判断接口是否可用
            var paymentInterfaceBo = new PaymentInterface();
            var pIInfo = paymentInterfaceBo.GetEntity("weixin_NATIVE");
            // Any status other than "1" stops the request here.
            if (pIInfo.Interface_Status != "1")
            {
                ShowErrorInfo("该支付接口未启用！");
            }


            // Taken from the base page; an empty value ends the request at the first check below.
            string memberID = base.MemberID;
            string orderType = Request.QueryString["ordertype"];
            string bizNo = Request.QueryString["bizno"];

            string totalFee = Request.QueryString["total_fee"];

            #region 校验参数

            if (string.IsNullOrEmpty(memberID))
            {
                ShowErrorInfo("参数[memberID]的值无效！");
            }
            if (string.IsNullOrEmpty(orderType))
            {
                ShowErrorInfo("参数[ordertype]的值无效！");
            }
            if (string.IsNullOrEmpty(totalFee))
            {
                ShowErrorInfo("参数[totalFee]的值无效！");
            }
            // ordertype must be the decimal form of one of the two enum values, as the "d" format
            // produces.
            if ((orderType != PayonlineEnums.OrderBizType.WalletCharge.ToString("d"))
                && (orderType != PayonlineEnums.OrderBizType.ProductOrder.ToString("d")))
            {
                ShowErrorInfo("参数[ordertype]的值无效！");
            }
            //商品订单的金额取自商城订单本身，不取客户端传入的值
            if (orderType == PayonlineEnums.OrderBizType.ProductOrder.ToString("d"))
            {
                // The client's total_fee is replaced here; for example, Order_Charges of 12.5
                // becomes "12.50" under "F2".
                totalFee = new PRINENOR.Modules.Shop.Core.Business.Sale.Order().GetEntity(bizNo, false).Order_Charges.ToString("F2");
            }
            try
            {
                decimal total_Fee;
                // A non-number such as "abc" and a value such as "0" or "-1" both land in the bare
                // catch and give the same message.
                total_Fee = decimal.Parse(totalFee);
                if (total_Fee <= 0)
                {
                    throw new Exception("totalFee的值不能为小于或等于0的数字！");
                }
            }
            catch
            {
                ShowErrorInfo("参数[totalFee]的值无效！");
            }
            #endregion

            // 读取会员信息
            MemberBasicInfo mInfo = null;
            try
            {
                // ShowErrorInfo calls Response.End, which throws ThreadAbortException; the empty
                // catch below keeps that from being reported as a read error, and the runtime
                // rethrows it after the catch, so the request still ends.
                mInfo = Member.GetEntity(memberID);
                if (mInfo == null || string.IsNullOrEmpty(mInfo.MemberID))
                {
                    ShowErrorInfo("ID为 " + memberID + " 的会员不存在！");
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                ShowErrorInfo("读取会员信息时发生异常：" + ex.Message);
            }

            #region 生成微信统一订单（支付单）
           

            string orderNo = "";
            string productDesc = "";
            // Kept as text and parsed again when the order record is built.
            string orderCharges = totalFee;

            Config config = new Config();
            // Built from the plugin's Config values; the context is used to generate the trade
            // number.
            WxPayContext wxContext = new WxPayContext(config.APPID, config.APPSECRET, config.MCHID, config.KEY);
            //生成在线支付的订单号
            orderNo = WxPayAPI.GenerateOutTradeNo(wxContext);
            // 产品描述
            if (orderType == PayonlineEnums.OrderBizType.WalletCharge.ToString("d"))
            {
                productDesc = "会员账户充值";
            }
            else if (orderType == PayonlineEnums.OrderBizType.ProductOrder.ToString("d"))
            {
                productDesc = "商品订单";
            }

            try
            {
                PayonlineTempOrderInfo tempOrderInfo = new PayonlineTempOrderInfo();
                // 支付接口
                tempOrderInfo.Payment_Interface_ID = "weixin_NATIVE";
                // Reloads the same interface record checked at the start to get its factory code
                // and name.
                var paymentInterfaceInfo
                    = new PaymentInterface().GetEntity(tempOrderInfo.Payment_Interface_ID);
                string factoryCode = paymentInterfaceInfo.Factory_Code;
                string factoryName = new PaymentFactory().GetEntity(factoryCode).Factory_Name;

                tempOrderInfo.Order_No = orderNo;
                tempOrderInfo.Factory_Code = factoryCode;
                tempOrderInfo.Factory_Name = factoryName;
                tempOrderInfo.Payment_Interface_Name = paymentInterfaceInfo.Interface_Name;
                // Both seller fields hold the merchant ID from Config.
                tempOrderInfo.Seller_ID = config.MCHID;
                tempOrderInfo.Seller_Account_No = config.MCHID;
                tempOrderInfo.PaymentPlat_Trade_No = string.Empty;
                tempOrderInfo.Biz_Type = orderType;
                tempOrderInfo.Biz_No = bizNo;
                tempOrderInfo.CardNo = mInfo.CardNo;
                tempOrderInfo.MemberID = mInfo.MemberID;
                tempOrderInfo.Member_Name = mInfo.MemberName;
                tempOrderInfo.MobileNo = mInfo.MobileNo;
                tempOrderInfo.Order_Charges = decimal.Parse(orderCharges);
                tempOrderInfo.Product_Desc = productDesc;
                // Recorded as unpaid, with no payment date and zero attempts yet.
                tempOrderInfo.IsPayed = PayonlineEnums.OrderIsPayed.No.ToString("d");
                tempOrderInfo.Last_Pay_Date = DateHelper.NULL_DATE;
                tempOrderInfo.Order_Create_Date = DateTime.Now;
                tempOrderInfo.Pay_Try_Times = 0;
                tempOrderInfo.Failed_Reason = string.Empty;
                tempOrderInfo.BizTransaction_Type = PayonlineEnums.BizTransactionType.Pay_Online.ToString("d");
                tempOrderInfo.Shop_Code = string.Empty;
                tempOrderInfo.Shop_Name = string.Empty;
                tempOrderInfo.Operator_Code = string.Empty;
                tempOrderInfo.Operator_Name = string.Empty;
                string errorMsg = null;
                // On failure the message from CreateOrder is shown and the request ends before the
                // redirect.
                if (!PRINENOR.Modules.Payonline.Core.Business.Payonline.CreateOrder(tempOrderInfo, out errorMsg))
                {
                    ShowErrorInfo("创建在线支付订单失败：" + errorMsg);
                }




            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                ShowErrorInfo("创建在线支付订单时发生异常：" + ex.Message);
            }




            #endregion
            // Reached only when the order was saved; the generated number is passed on as
            // out_trade_no, and the one-argument Response.Redirect also ends the response.
            Response.Redirect("order_pay_native.aspx?out_trade_no=" + orderNo);
        }

        /// <summary>
        /// Writes the message, a rule and a link back, then ends the response; Page_Load relies on
        /// this to stop at each failed check.
        /// </summary>
        public void ShowErrorInfo(string errorInfo)
        {
            Response.Write(errorInfo);
            Response.Write("<hr />");
            Response.Write("<a href='/mycenter/'>返回首页</a>");
            Response.End();
        }
    }
}
