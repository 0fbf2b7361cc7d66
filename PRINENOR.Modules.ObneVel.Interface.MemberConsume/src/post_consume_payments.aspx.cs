/*
 * Receives the payment part of a member consumption and checks the interface key. It turns the
 * posted paid amount and an optional voucher into one or two MCPaymentInfo rows and saves them in
 * one batch through MCPayment.AddBatchlly. At least one row is always saved: when neither amount
 * is positive, a single cash row carries the posted amount. The reply is plain text "ok", or
 * "error:" with a message.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business;
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume
{
    public partial class post_consume_payments : BasePage
    {
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.AddHeader("Access-Control-Allow-Origin", "*");

            string interfaceKey = Request.QueryString["interfacekey"];
            string errorMsg = null;
            bool bResult = false;
            try
            {
                bResult = InterfaceUtils.InterfacePasswordCheck(interfaceKey, out errorMsg);
            }
            catch (System.Exception ex)
            {
                Response.Write("校验密码失败：" + ex.Message);
                // Response.End raises ThreadAbortException, so nothing below runs after a failed
                // key check.
                Response.End();
            }
            if (!bResult)
            {
                this.Response.Write(errorMsg);
                this.Response.End();
            }

            List<MCPaymentInfo> infoList = new List<MCPaymentInfo>();

            string strBizNo = this.Request.QueryString["bizno"];

            decimal hfPayAmount = 0;
            decimal hfVoucherAmount = 0;
            string hfVoucherNo = String.Empty;

            // hfPayAmount must always be present and numeric. The voucher face value is parsed
            // only when a voucher number was sent, so it may be absent otherwise.
            hfPayAmount = decimal.Parse(this.Request.Form["hfPayAmount"]);
            hfVoucherNo = this.Request.Form["hfVoucherNo"];
            if (!string.IsNullOrEmpty(hfVoucherNo))
            {
                hfVoucherAmount = decimal.Parse(this.Request.Form["hfVoucherFaceValue"]);
            }

            MCPaymentInfo payInfo = null;

            if (hfPayAmount > 0)
            {
                payInfo = new MCPaymentInfo();
                payInfo.BizNo = strBizNo;
                payInfo.PayAmount = hfPayAmount;
                // The pay type code comes straight from the posted drop-down value, and its
                // display name is looked up from that code.
                payInfo.PayType_Code = this.Request.Form["ddlPayTypes"];
                payInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(payInfo.PayType_Code);
                payInfo.Certificate_No = "";
                infoList.Add(payInfo);
            }

            if (hfVoucherAmount > 0)
            {
                payInfo = new MCPaymentInfo();
                payInfo.BizNo = strBizNo;
                payInfo.PayAmount = hfVoucherAmount;
                // Formatting the enum with "d" stores its underlying integer as text rather than
                // its name. The voucher number goes into Certificate_No.
                payInfo.PayType_Code = PayType.Voucher.ToString("d");
                payInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(payInfo.PayType_Code);
                payInfo.Certificate_No = hfVoucherNo;
                infoList.Add(payInfo);
            }

            // This fallback guarantees a non-empty batch. With hfPayAmount 0 and no voucher, one
            // cash row of 0 is saved, and a negative hfPayAmount is also saved as a cash row with
            // that amount. For hfPayAmount 80 plus a voucher with face value 20, the list holds
            // two rows, 80 and 20, and this branch is skipped.
            if (infoList.Count == 0)
            {
                payInfo = new MCPaymentInfo();
                payInfo.BizNo = strBizNo;
                payInfo.PayAmount = hfPayAmount;
                payInfo.PayType_Code = PayType.Cash.ToString("d");
                payInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(payInfo.PayType_Code);
                payInfo.Certificate_No = "";
                infoList.Add(payInfo);
            }

            try
            {
                MCPayment payBll = new MCPayment();
                bResult = payBll.AddBatchlly(infoList, out errorMsg);
                if (!bResult)
                {
                    throw new Exception("添加失败！");
                }
            }
            catch (Exception ex)
            {
                Response.Write("error:" + ex.Message);
                Response.End();

            }
            Response.Write("ok");
            Response.End();
        }
    }
}
