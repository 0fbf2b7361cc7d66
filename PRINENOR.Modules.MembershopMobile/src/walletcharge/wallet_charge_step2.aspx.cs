/*
 * Runs the second step of a member wallet charge and its two AJAX-style actions, chosen by the act
 * query parameter. Without act, the first load checks the member from the MemberID query value,
 * stores the ID in hfMemberID, fills ddlPayTypes and presets ckbNotify from configuration; Add
 * later reads that hidden field and the drop-down back from the posted form.
 * act=tryApplySaleActivity asks ChargeSaleActivityAPI for a promotion that fits the member and
 * amount, and writes a small JSON object, an empty body or error. act=add builds and validates a
 * WalletChargeInfo, hands it to WalletCharge.Add and replies ok| followed by the business number,
 * or with an error.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Modules.MembershopMobile.WebBase;

using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;


using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Charge;

using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;

using PRINENOR.Modules.Membershop.Core.Business.Charge;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;

namespace PRINENOR.Modules.MembershopMobile.walletcharge
{
    public partial class wallet_charge_step2 : BasePage_Admin
    {       
        //会员基本信息
        public MemberBasicInfo memberInfo = null;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {//动作相关                 
                bool isSuccess = false;
                string bizNo = null;
                string errorInfo = null;

                // act is not lowercased, so matching is case-sensitive and values such as Add or
                // tryapplysaleactivity fall through as unknown.
                switch (act)
                { 
                    case "add"://充值
                        isSuccess = Add(out bizNo, out errorInfo); break;
                    case "tryApplySaleActivity":
                        {//试申请总单销售促销活动
                            try
                            {
                                string memberID = Request.Form["memberID"];
                                // decimal.Parse throws on a missing or non-numeric chargeAmount,
                                // and the catch below turns that into the reply error.
                                decimal chargeAmount = decimal.Parse(Request.Form["chargeAmount"]);
                                string strResult = TryApplySaleActivity(memberID, chargeAmount);
                                Response.Write(strResult);
                            }
                            catch (System.Threading.ThreadAbortException) { }
                            catch (Exception) { Response.Write("error"); }
                            // Response.End stops the request here, so this branch never reaches
                            // the isSuccess check after the switch.
                            Response.End();

                        }
                        break;
                }

                if (isSuccess)
                {
                    // The client gets the new number after a pipe, e.g. ok|X for business number
                    // X.
                    Response.Write("ok|" + bizNo);
                    Response.End();
                    return;
                }
                else
                {
                    // An unknown act leaves errorInfo null, so the reply names the act value
                    // instead.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + act;

                    this.ResponseError(errorInfo);
                    return;
                }
            }
            else
            {
                string id = context.GetStringFromQueryString("MemberID");
                if (string.IsNullOrEmpty(id))
                {
                    Response.Write("参数[memberID]的值无效!");
                    // Ends the request so nothing below runs without a member ID.
                    Response.End();
                }

                // Only the first request loads the member and fills the lists; a postback skips
                // this loading.
                if (!this.IsPostBack)
                {//非回送                   
                    memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(id);
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("该会员不存在或已经删除!");
                        Response.End();
                    }

                    // Add reads this hidden field back as hfMemberID from the posted form, so it
                    // must be set on the display request.
                    hfMemberID.Value = id;

                    LoadPayTypes();
                    // When configuration asks for the member to be notified on charge, the
                    // checkbox starts ticked; otherwise it keeps its markup default.
                    if (SystemConfig.BizConfigInfo.NotifyMemberWhenCharged)
                    {
                        this.ckbNotify.Checked = true;
                    }

                }
            }
        }
        #region 取得支付方式列表 - LoadPayTypes()
        public void LoadPayTypes()
        {
            // PayType_Name is shown and PayType_Code becomes the posted ddlPayTypes value that Add
            // uses; rows come in RID order.
            DataTable dt = PayOccasion.GetPaymentsDataList("PayOccasion_Code='0102'", "RID ASC");
            this.ddlPayTypes.DataSource = dt; //充值
            this.ddlPayTypes.DataTextField = "PayType_Name";
            this.ddlPayTypes.DataValueField = "PayType_Code";
            this.ddlPayTypes.DataBind();

        }
        #endregion

        #region 试申请总单销售促销活动 - TryApplySaleActivity(string memberID, decimal chargeAmount)
        /// <summary>
        /// Describes the member as a visiting customer of type Member with business type Charge,
        /// leaves age blank, and asks the promotion API for the current shop. On a match it returns
        /// JSON with the strategy code, the name and the donate amount in two decimals, e.g. a
        /// donation of 20 gives "donateAmount":"20.00"; with no match it returns an empty string.
        /// </summary>
        private string TryApplySaleActivity(string memberID, decimal chargeAmount)
        {
            ChargeSaleActivityAPI saleActiviryAPI = new ChargeSaleActivityAPI();
            CustomerVisitInfo customerInfo = new CustomerVisitInfo();
            ChargeSaleActivityResult actResult = null;

            MemberBasicInfo memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
            customerInfo.CustomerName = memberInfo.MemberName;
            customerInfo.CustomerSex = memberInfo.Sex;
            customerInfo.CustomerType = PRINENOR.Modules.Membershop.Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d");
            customerInfo.MemberLevelCode = memberInfo.Level_Code;
            customerInfo.CustomerAge = ""; //暂不计算年龄
            customerInfo.ChargeAmount = chargeAmount;
            customerInfo.BizType = PRINENOR.Modules.Membershop.Core.Enums.SaleActivity.BizType.Charge.ToString("d");

            if (saleActiviryAPI.ApplyChargeSaleActivity(this.Context, this.ShopCode, customerInfo, out actResult))
            {
                string activityCode = actResult.StrategyCode;
                string activityName = actResult.StrategyName;
                string donateAmount=actResult.DonateAmount.ToString("F2");
                string strResult = "{\"activityCode\":\"" + activityCode + "\",\"activityName\":\"" + activityName + "\",\"donateAmount\":\"" + donateAmount + "\"}";
                return strResult;
            }
            else
                return "";

        }
        #endregion

        #region 充值 - bool Add(out string bizNo, out string errorInfo)
        /// <summary>
        /// 充值
        /// </summary>
        /// <param name="bizNo">充值业务单号</param>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>True:成功 False:失败</returns>
        private bool Add(out string bizNo, out string errorInfo)
        {
            bizNo = string.Empty;
            errorInfo = string.Empty;


            //先取得会员信息
            string memberID = null;

            try
            {
                // The ID comes from the hidden field set on the display request, not from the
                // query string.
                memberID = Request.Form["hfMemberID"];
                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    errorInfo = "该会员不存在或已经删除!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "读取会员信息失败：" + ex.Message;
                return false;
            }


            WalletChargeInfo entity = new WalletChargeInfo();
            PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge op = new PRINENOR.Modules.Membershop.Core.Business.Charge.WalletCharge();
            try
            {
                entity.Name = memberInfo.MemberName;
                entity.MemberID = memberInfo.MemberID;
                entity.CardNo = memberInfo.CardNo;
                entity.MobileNo = memberInfo.MobileNo;
                // Parse throws on empty or non-numeric amounts, and the catch below reports that
                // as a validation failure.
                entity.Pay_Amount = decimal.Parse(Request.Form["txtPayAmount"]);
                entity.Donate_Amount = decimal.Parse(Request.Form["txtDonateAmount"]);
                // The credited amount is the paid amount plus the donated amount, so 100 paid with
                // 20 donated gives a Charge_Amount of 120.
                entity.Charge_Amount = entity.Pay_Amount + entity.Donate_Amount;
                entity.PayType_Code = Request.Form["ddlPayTypes"];
                // The name is looked up from the posted code instead of being taken from the form.
                entity.PayType_Name = PRINENOR.BizComponents.SystemBasic.DataInterface.Payment.GetEntity(entity.PayType_Code).PayType_Name;
                entity.Remark = Request.Form["txtRemark"];
                entity.Payonline_OrderNo = string.Empty;


                // Checks run in this order: name, ID, mobile number, pay type, then amounts; the
                // first failure returns its 01| message.
                if (string.IsNullOrEmpty(entity.Name))
                {
                    errorInfo = "01|[会员姓名]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(entity.MemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(entity.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(entity.PayType_Code))
                {
                    errorInfo = "01|[支付方式] 不能为空!";
                    return false;
                }

                // The paid amount must be above zero, so 0 fails; a donated amount of zero passes
                // the check below, and only a negative one fails.
                if (entity.Pay_Amount <= 0)
                {
                    errorInfo = "01|[充值金额] 必须为大于0的数字!";
                    return false;
                }

                if (entity.Donate_Amount < 0)
                {
                    errorInfo = "01|[充值金额] 不能为小于0的数字!";
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            // These values are set on the server, not taken from the form: the unsettled flag, the
            // current time, the operator and shop from the base page, and the operator charge
            // type.
            try
            {
                //为必要属性赋值以免应用报错
                entity.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                entity.Charge_Date = DateTime.Now;

                entity.Operator_Code = this.EmployeeID;
                entity.Operator_Name = this.EmployeeName;
                entity.Shop_Code = ShopCode;
                entity.Shop_Name = ShopName;
                entity.Charge_Type = PRINENOR.Modules.Membershop.Core.Enums.WalletCharge.ChargeType.ChargeByOperator.ToString("d");

                errorInfo = null;
                // On success op.Add fills bizNo, which Page_Load sends back after ok|; on failure
                // its errorInfo is passed on.
                bool result = op.Add(entity, this.SystemConfig, out bizNo, out errorInfo);
                if (result)
                    return true;
                else
                {
                    errorInfo = errorInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception while saving is turned into a message, so Add returns false
                // instead of throwing.
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }

        }
        #endregion
    }
}
