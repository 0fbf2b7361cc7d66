/*
 * Handles cancellation (撤销) of a point-card charge from the mobile admin. A plain request with
 * bizNo loads the charge and fills hidden fields with its key, member and the signed-in operator.
 * A request with act=transCX runs TransCX instead, which re-reads the charge by the posted transID
 * and validates the posted reason, operator and actType. It then refuses charges whose payment
 * type is interface-backed and asks PointCardCharge.CXBill to cancel, answering "ok|" plus the
 * cancel bill number or an error.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Plugins.Payment.Weixin_.ClassLibrary.Business;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_cx : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_Admin
    {
        /// <summary>
        /// Business object used by both the display path and TransCX; chargeInfo holds whichever
        /// charge the current request last loaded.
        /// </summary>
        PointCardCharge charge = new PointCardCharge();
        protected PointCardChargeInfo chargeInfo;
        private string bizNo;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Any act value skips normal page rendering; only transCX does work, and every other
            // act ends the response without writing anything.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                switch (act)
                {
                    case "transCX":
                        {
                            string cxBizNo = null;
                            bool success = false;
                            string errorInfo = null;
                            success = TransCX(out cxBizNo, out errorInfo);

                            if (success)
                            {
                                // The success reply is plain text, "ok|" followed by the
                                // cancellation bill number, so a caller splits on the bar.
                                Response.Write("ok|" + cxBizNo);
                            }
                            else
                            {
                                base.ResponseError(errorInfo);
                            }

                            Response.End();
                            return;
                        }
                    default:
                        {
                            Response.End();
                            return;
                        }
                }
            }

            this.bizNo = Request.QueryString["bizNo"];
            // Response.End stops the request here, so the code below only runs with a non-empty
            // bizNo.
            if (string.IsNullOrEmpty(this.bizNo))
            {
                Response.Write("参数[bizNo]的值无效!");
                Response.End();
            }

            // The charge is loaded only on the first request; on a postback chargeInfo stays null
            // because page fields live for one request.
            if (!this.Page.IsPostBack)
            {
                this.chargeInfo = this.charge.GetEntity(this.bizNo);

                // An RID of 0 is treated the same as no record, matching the check on the transID
                // lookup in TransCX.
                if (this.chargeInfo == null || this.chargeInfo.RID == 0)
                {
                    Response.Write("交易不存在!");
                    Response.End();
                }

                hfKey.Value = this.chargeInfo.RID.ToString();
                hfMemberID.Value = this.chargeInfo.MemberID;
                hfOperatorCode.Value = this.EmployeeID;
                hfOperatorName.Value = this.EmployeeName;
                // hfActType is always preset to "1", one of the two actType values TransCX
                // accepts.
                hfActType.Value = "1";
            }
        }

        /// <summary>
        /// 执行撤销操作
        /// </summary>
        /// <param name="cxBizNo">如果撤销成功，此参数返回新的撤销业务单单号</param>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool TransCX(out string cxBizNo, out string errorInfo)
        {
            cxBizNo = string.Empty;
            errorInfo = string.Empty;

            // Cancellation finds the charge by the integer transID from the form, not by the bizNo
            // query value used for display.
            int transID = int.Parse(Request.Form["transID"]);
            string cxReason = Request.Form["cxReason"];
            string operatorCode = Request.Form["operatorCode"];
            string operatorName = Request.Form["operatorName"];
            string actType = Request.Form["actType"];
            // The clerk comes from the signed-in session while the operator is whatever the form
            // posts, so the two can differ.
            string clerkCode = this.EmployeeID;
            string clerkName = this.EmployeeName;
           

            // A failed lookup and a missing record both end here with a message that lacks the
            // "01|" prefix carried by the validation messages below.
            try
            {
                this.chargeInfo = charge.GetEntity(transID);
                if (this.chargeInfo == null || this.chargeInfo.RID == 0)
                {
                    throw new Exception("交易不存在！");
                }
            }
            catch (Exception exp)
            {
                errorInfo = "获取充次交易信息失败：" + exp.Message;
                return false;
            }

            try
            {
                #region 数据校验

                if (string.IsNullOrEmpty(cxReason))
                {
                    errorInfo = "01|未说明撤销原因！";
                    return false;
                }

                if (string.IsNullOrEmpty(operatorCode))
                {
                    errorInfo = "01|操作员代码为空！";
                    return false;
                }

                // actType must be exactly "1" or "2"; null or any other text is refused.
                if (actType != "1" && actType != "2")
                {
                    errorInfo = "01|未知的actType值：" + actType;
                    return false;
                }

                #endregion
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            #region 拒绝"自助墙刷卡盒子充次"和"微信充次"撤销

            string payTypeCode = chargeInfo.PayType_Code;
            // A payment type whose record has both a PayType_Code and a Payment_Interface_ID is
            // refused; a type with no record or no interface ID passes on to CXBill.
            PaymentInfo paymentObj = BizComponents.SystemBasic.DataInterface.Payment.GetEntity(payTypeCode);
            if (paymentObj != null && !string.IsNullOrEmpty(paymentObj.PayType_Code) && !string.IsNullOrEmpty(paymentObj.Payment_Interface_ID))
            {
                errorInfo = "01|本笔充次交易的支付方式（" + chargeInfo.PayType_Name + "）不支持在手机端进行撤销！";
                return false;
            }

            #endregion

            try
            {
                // CXBill performs the cancellation and fills errorInfo itself; its boolean and
                // message are returned as they are, and any exception is reported with a prefix.
                bool success = charge.CXBill(
                    transID,
                    operatorCode,
                    operatorName,
                    clerkCode,
                    clerkName,
                    this.ShopCode,
                    cxReason,
                    actType,
                    this.SystemConfig,
                    out errorInfo);

                if (!success)
                {
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }
        }

    }
}
