/*
 * Records free-consume point card charges for a member. A normal page view fills the pay type and
 * point card drop-downs. When the query string has act=add, Page_Load runs Add instead and answers
 * through ResponseOk or ResponseError. Add reads the member, card, pay type and remark fields from
 * the posted form and loads the chosen card to take its type, name, price and service count. It
 * validates the result, stamps operator, shop and time, and hands the charge, its term list and
 * the card entity to PointCardCharge.AddBatchlly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.FX.Core;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.API;
using PointCardType = PRINENOR.Modules.Membershop.Core.Enums.PointCard.PointCardType;

namespace PRINENOR.Modules.Membershop.pointcard
{
    public class charge_by_free : BasePage_Edit
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddlPointCards;
        protected System.Web.UI.WebControls.Label lblPointCardPrice;
        protected System.Web.UI.WebControls.Label lblPointCardType;
        protected System.Web.UI.WebControls.Label lblPointCardEnableRule;
        protected System.Web.UI.WebControls.Label lblTotalAmount;
        protected System.Web.UI.WebControls.DropDownList ddlPayTypes;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // When act is present, the request is an action call rather than a page view. The
            // method replies and returns before any list binding.
            string act = this.Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add"://添加  

                        result = this.Add(out errorInfo);

                        break;
                }

                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    // Only "add" is handled. Any other act leaves result false and errorInfo null,
                    // so an unknown-parameter message is built here. For a failed "add", the
                    // message produced by Add is passed on unchanged.
                    if (act != "add")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }

            // The lists are filled only on the first view. Postbacks keep the items restored by
            // the controls.
            if (!Page.IsPostBack)
            {
                this.LoadPayTypes();
                LoadPointCards();
            }
        }

        #region 加载支付方式列表
        public void LoadPayTypes()
        {
            PRINENOR.Modules.Membershop.Core.Business.Basic.PayOccasion payOccasion = new PRINENOR.Modules.Membershop.Core.Business.Basic.PayOccasion();
            // Pay types are the payments linked to PayOccasion_Code '03', in RID order. Their
            // codes become the values posted back as "ddlPayTypes".
            DataTable dt = payOccasion.GetPaymentsDataList("PayOccasion_Code='03'", "RID ASC");
            ddlPayTypes.DataSource = dt;
            ddlPayTypes.DataTextField = "PayType_Name";
            ddlPayTypes.DataValueField = "PayType_Code";
            ddlPayTypes.DataBind();
        }
        #endregion

        #region 加载计次卡列表
        public void LoadPointCards()
        {
            PointCard bllPointCard = new PointCard();
            // Only point cards in normal status and of type FreeConsume are offered, ordered by
            // ID. Their IDs are what Add later reads from "ddlPointCards".
            DataTable dt = bllPointCard.GetDataList("Status='" + PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal.ToString("d") + "' AND PointCard_Type='" + PointCardType.FreeConsume.ToString("d") + "'", "PointCard_ID ASC");
            ddlPointCards.DataSource = dt;
            ddlPointCards.DataTextField = "PointCard_Name";
            ddlPointCards.DataValueField = "PointCard_ID";
            ddlPointCards.DataBind();
        }
        #endregion

        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            // Add returns true only when AddBatchlly succeeds. Every other path returns false with
            // errorInfo set, and validation messages start with "01|".
            errorInfo = System.String.Empty;

            //申请单体
            chargeInfo = new PointCardChargeInfo();
            // terms holds the raw posted period text and termList the entries actually handed to
            // AddBatchlly.
            string terms = "";
            List<string> termList = new List<string>();
            PointCardInfo pointCardEntity = null;
            #region 数据赋值及校验
            try
            {
                chargeInfo.Name = Request.Form["hfMemberName"];
                chargeInfo.MemberID = Request.Form["hfMemberID"];
                chargeInfo.CardNo = Request.Form["hfCardNo"];
                chargeInfo.MobileNo = Request.Form["hfMobileNo"];
                chargeInfo.Pay_Amount = 0;//后续根据计次卡类型加载对应的金额

                chargeInfo.PointCard_ID = Request.Form["ddlPointCards"];
                // The card is loaded from the posted ID before any validation. An exception raised
                // here, or anywhere in this block, is caught below and reported as a data
                // assignment and validation failure.
                pointCardEntity = (new PointCard()).GetEntity(chargeInfo.PointCard_ID, false);
                chargeInfo.PointCard_Type = pointCardEntity.PointCard_Type;
                chargeInfo.PointCard_Name = pointCardEntity.PointCard_Name;
                chargeInfo.PointCard_Price = pointCardEntity.PointCard_Price;
                chargeInfo.PointCard_SrvCount = pointCardEntity.PointCard_SrvCount;
                // Both card dates are set to DateHelper.NULL_DATE. This method computes no
                // validity period.
                chargeInfo.PointCard_Begin_Date = DateHelper.NULL_DATE;
                chargeInfo.PointCard_End_Date = DateHelper.NULL_DATE;
                // The charged amount is always the card's configured price, never a posted value.
                // A price of zero or less is rejected by the amount check below.
                chargeInfo.Pay_Amount = pointCardEntity.PointCard_Price;
                // A FreeConsume card gets the single placeholder term "-", so termList has one
                // entry. A FixedConsume card splits the posted "terms" field on commas, so "x,y"
                // gives two entries. Any other type leaves termList empty and is rejected by the
                // final check.
                if (chargeInfo.PointCard_Type == PointCardType.FreeConsume.ToString("d"))
                {

                    terms = "-";//特殊情况
                    termList.Add(terms);
                }
                else if (chargeInfo.PointCard_Type == PointCardType.FixedConsume.ToString("d"))
                {
                    terms = Request.Form["terms"];
                    if (!string.IsNullOrEmpty(terms))
                    {
                        termList = terms.Split(',').ToList();
                    }
                }

                chargeInfo.PayType_Code = Request.Form["ddlPayTypes"];
                // The pay type name is looked up from the posted code here, before the empty-code
                // check further down runs.
                chargeInfo.PayType_Name = (new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment()).GetEntity(chargeInfo.PayType_Code).PayType_Name;
                chargeInfo.Remark = Request.Form["txtRemark"];
                chargeInfo.Payonline_OrderNo = Request.Form["hfPayonlineOrderNo"];

                // Checks run in this order and the first failure returns at once. Member name,
                // member ID and mobile number are required, while the card number is not checked.
                if (string.IsNullOrEmpty(chargeInfo.Name))
                {
                    errorInfo = "01|[会员姓名]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeInfo.MemberID))
                {
                    errorInfo = "01|[会员ID]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(chargeInfo.PayType_Code))
                {
                    errorInfo = "01|[支付方式]该项不能为空!";
                    return false;
                }
                if (chargeInfo.Pay_Amount <= 0)
                {
                    errorInfo = "01|[充值金额]该项必须为大于0的数字!";
                    return false;
                }
                if (string.IsNullOrEmpty(chargeInfo.PointCard_ID))
                {
                    errorInfo = "01|必须选择一个计次卡!";
                    return false;
                }
                // A card with an empty name is rejected with the same message as a missing card
                // ID.
                if (string.IsNullOrEmpty(chargeInfo.PointCard_Name))
                {
                    errorInfo = "01|必须选择一个计次卡!";
                    return false;
                }
                // A fixed card with no posted terms gets its own message here, ahead of the
                // generic empty-list check.
                if (chargeInfo.PointCard_Type == PointCardType.FixedConsume.ToString("d") && string.IsNullOrEmpty(terms))
                {
                    errorInfo = "01|必须选择至少一个购买期间!";
                    return false;
                }

                // This catches any remaining case with no terms, such as a card type that is
                // neither FreeConsume nor FixedConsume.
                if (termList.Count == 0)
                {
                    errorInfo = "01|集合termList不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            #endregion

            #region 执行添加方法，并返回添加结果
            try
            {
                // These values come from the server, not the form. The charge starts as not
                // settled, is dated now, and takes operator and shop from the base page's
                // EmployeeID, EmployeeName, ShopCode and ShopName.
                chargeInfo.Settle_Account_Flag = OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                chargeInfo.Charge_Date = DateTime.Now;
                chargeInfo.Operator_Code = this.EmployeeID;
                chargeInfo.Operator_Name = this.EmployeeName;
                chargeInfo.Shop_Code = this.ShopCode;
                chargeInfo.Shop_Name = this.ShopName;
                string errorMsg = null;
                // AddBatchlly receives the filled charge, the term list, the loaded card entity
                // and SystemConfig. When it returns false, its errorMsg becomes errorInfo.
                bool AddResult = charge.AddBatchlly(chargeInfo, termList, pointCardEntity, this.SystemConfig, out errorMsg);
                if (AddResult)
                {
                    return true;
                }

                errorInfo = errorMsg;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion

        #region 属性
        /// <summary>
        /// chargeInfo is replaced with a fresh object at the start of every Add. charge is the
        /// business object that saves it.
        /// </summary>
        PointCardChargeInfo chargeInfo = new PointCardChargeInfo();
        PointCardCharge charge = new PointCardCharge();
        #endregion
    }
}
