/*
 * Sells a point card to a member. A plain GET fills the pay-type list and the list of enabled
 * point cards; a request with act=add instead reads the posted member, card, pay type and purchase
 * terms, checks them, and records the sale through PointCardCharge.AddBatchlly, answering with
 * ResponseOk or ResponseError. Add fills the shared chargeInfo field from the posted form and from
 * the card's stored entity, then stamps the operator, shop and settlement fields before saving.
 */
namespace PRINENOR.Modules.ObneVel.pointcard
{
    #region 引用命名空间
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.UI.WebControls;
    using PRINENOR.FX.Core.Config;
    using PRINENOR.FX.Core.DataAccess;
    using PRINENOR.Modules.ObneVel.Core.Business;
    using PRINENOR.Modules.ObneVel.Core.DataAccess;
    using PRINENOR.Modules.ObneVel.Core.Enums;
    using PRINENOR.Modules.ObneVel.Core.Model;
    using static PRINENOR.FX.Core.SystemInfo;
    using PRINENOR.Modules.ObneVel.WebBase;
    using PRINENOR.Utils;
	
	#endregion 引用命名空间

    public class pointcard_sale : BasePage_Edit
    {
        #region 自动生成的代码

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.WebControls.DropDownList ddlPointCards;

        protected System.Web.UI.WebControls.Label lblPointCardPrice;

        protected System.Web.UI.WebControls.Label lblPointCardType;

        protected System.Web.UI.WebControls.Label lblPointCardValidTerm;

        protected System.Web.UI.WebControls.Label lblPointCardEnableRule;

        protected System.Web.UI.WebControls.Label lblTotalAmount;

        protected System.Web.UI.WebControls.DropDownList ddlPayTypes;

        protected PRINENOR.Controls.TextBox txtRemark;

        protected System.Web.UI.WebControls.HiddenField hfKey;

        protected PRINENOR.Controls.Hint Hint1;

        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        #endregion 自动生成的代码

        #region 自定义方法

        protected void Page_Load(object sender, EventArgs e)
        {
            // The act query value switches the request from showing the form to processing it; it
            // is lower-cased first, so its matching ignores case.
            string action = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(action))
            {
                action = action.ToLower();

                bool rs = false;
                string errorInfo = null;
                switch (action)
                {
                    case "add":
                        rs = Add(out errorInfo);
                        break;
                }
                if (rs)
                {
                    ResponseOk();
                }
                else
                {
                    // An unrecognised act leaves rs false with no error text, so a message naming
                    // the value is built here; for add, the text from Add is kept.
                    if (action != "add")
                    {
                        errorInfo = "未知的参数值：act=" + action;
                    }

                    ResponseError(errorInfo);
                }
            }
            else
            {
                // The lists are filled only on the first GET, not on postbacks.
                if (!Page.IsPostBack)
                {
                    LoadPayTypes();
                    LoadPointCards();
                }
            }
        }

        /// <summary>
        /// Each item shows the converter's text for a pay type and carries the enum's number as a
        /// string (format "d"), which Add later reads back from ddlPayTypes.
        /// </summary>
        public void LoadPayTypes()
        {

            ListItem tmpItem = null;
            tmpItem = new ListItem(
                        PayTypeConverter.Convert_Value_ToText(PayType.MasterCard.ToString("d")), PayType.MasterCard.ToString("d"));
            ddlPayTypes.Items.Add(tmpItem);
            tmpItem = new ListItem(
                        PayTypeConverter.Convert_Value_ToText(PayType.Weixin.ToString("d")), PayType.Weixin.ToString("d"));
            ddlPayTypes.Items.Add(tmpItem);
            tmpItem = new ListItem(
                        PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao.ToString("d")), PayType.Zhifubao.ToString("d"));
            ddlPayTypes.Items.Add(tmpItem);
            tmpItem = new ListItem(
                        PayTypeConverter.Convert_Value_ToText(PayType.Weixin.ToString("d")), PayType.Weixin.ToString("d"));
            ddlPayTypes.Items.Add(tmpItem);
            tmpItem = new ListItem(
                        PayTypeConverter.Convert_Value_ToText(PayType.Point.ToString("d")), PayType.Point.ToString("d"));
            ddlPayTypes.Items.Add(tmpItem);
        }

        public void LoadPointCards()
        {            
            // Only cards whose Status equals the number of PointCardStatus.Enabled are listed,
            // ordered by id; the posted selection is the PointCard_ID that Add looks up.
            DataTable dt = new PRINENOR.Modules.ObneVel.Core.Business.PointCard.PointCard().GetDataList("Status='" + 
                ((int)PRINENOR.Modules.ObneVel.Core.Enums.PointCardStatus.Enabled).ToString("d") + "'","PointCard_ID ASC");
            ddlPointCards.DataSource = dt;
            ddlPointCards.DataTextField = "PointCard_Name";
            ddlPointCards.DataValueField = "PointCard_ID";
            ddlPointCards.DataBind();
        }

        /// <summary>
        /// 添加
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Soft levels "1" and "2" cannot sell point cards, so the request fails with the limit
            // message before any form value is read.
            if (SoftInfo.SoftLevel == "1"
                || SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(SoftInfo.SoftLevelName);
                return false;
            }

            // A new charge object is created on each call, replacing the one set by the field
            // initializer.
            chargeInfo = new PRINENOR.Modules.ObneVel.Core.Model.PointCard.PointCardChargeInfo();
            string terms = "";
            List<string> termList = new List<string>();
            PRINENOR.Modules.ObneVel.Core.Model.PointCard.PointCardInfo pointCardInfo = null;

            //1.数据整理、校验
            try
            {
                // Member details come from hidden form fields posted by the page, not from server
                // controls.
                chargeInfo.Name = Request.Form["hfMemberName"];
                chargeInfo.MemberID = Request.Form["hfMemberID"];
                chargeInfo.CardNo = Request.Form["hfCardNo"];
                chargeInfo.MobileNo = Request.Form["hfMobileNo"];

                chargeInfo.Pay_Amount = 0;
                chargeInfo.PointCard_ID = Request.Form["ddlPointCards"];
                // The card's type, name, price and service count are copied from its stored
                // entity, so the amount charged is the card price and not a posted value.
                pointCardInfo = new PRINENOR.Modules.ObneVel.Core.Business.PointCard.PointCard().GetEntity(chargeInfo.PointCard_ID, false);
                chargeInfo.PointCard_Type = pointCardInfo.PointCard_Type;
                chargeInfo.PointCard_Name = pointCardInfo.PointCard_Name;
                chargeInfo.PointCard_Price = pointCardInfo.PointCard_Price;
                chargeInfo.PointCard_SrvCount = pointCardInfo.PointCard_SrvCount;
                // Both dates are set to DateHelper.NULL_DATE; this method sets no real period.
                chargeInfo.PointCard_Begin_Date = DateHelper.NULL_DATE;
                chargeInfo.PointCard_End_Date = DateHelper.NULL_DATE;
                chargeInfo.Pay_Amount = pointCardInfo.PointCard_Price;
                
                // A free-consume card gets the single term "-", and a fixed-consume card takes its
                // terms from the posted comma-separated list, so "a,b,c" yields three entries. Any
                // other type leaves termList empty and is rejected below.
                if (chargeInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    terms = "-";
                    termList.Add(terms);
                }
                else if (chargeInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                     terms = Request.Form["terms"];
                     if (!string.IsNullOrEmpty(terms))
                     {
                         termList = terms.Split(',').ToList();
                     }
                }
                
                chargeInfo.PayType_Code = Request.Form["ddlPayTypes"];
                chargeInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(chargeInfo.PayType_Code);
                chargeInfo.Remark = Request.Form["txtRemark"];

                // Each failed check returns an error beginning with "01|" and stops at the first
                // problem found.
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

                if (string.IsNullOrEmpty(chargeInfo.CardNo))
                {
                    errorInfo = "01|[会员卡号]该项不能为空!";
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

                // Because the amount is taken from the card price, a card priced at 0 fails this
                // check.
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

                if (string.IsNullOrEmpty(chargeInfo.PointCard_Name))
                {
                    errorInfo = "01|必须选择一个计次卡!";
                    return false;
                }

                // A fixed-consume sale needs at least one posted term; the count check below also
                // catches card types that set no terms.
                if (chargeInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d")
                    && string.IsNullOrEmpty(terms))
                {
                    errorInfo = "01|必须选择至少一个购买期间!";
                    return false;
                }
                if (termList.Count==0)
                {
                    errorInfo = "01|集合termList不能为空！";
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception while reading the form or looking up the card becomes an error
                // message instead of being thrown.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // A new sale starts as not settled and is stamped with the current time, the
                // logged-in employee and the shop.
                chargeInfo.Settle_Account_Flag = ((int)PRINENOR.Modules.ObneVel.Core.Enums.OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                chargeInfo.Charge_Date = DateTime.Now;
                chargeInfo.Operator_Code = EmployeeID;
                chargeInfo.Operator_Name = EmployeeName;
                chargeInfo.Shop_Code = base.ShopCode;
                chargeInfo.Shop_Name = base.ShopName;

                string webUrl = null;
                
                // AddBatchlly receives the term list and the card entity along with the charge; on
                // failure, its webUrl out value carries the error text returned to the caller.
                bool rs = charge.AddBatchlly(chargeInfo, termList, pointCardInfo, SystemConfig, out webUrl);

                if (rs)
                {
                    return true;
                }
                else
                {
                    errorInfo = webUrl;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Shared by Add and the save call; Add replaces this instance each time it runs.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Model.PointCard.PointCardChargeInfo chargeInfo
            = new PRINENOR.Modules.ObneVel.Core.Model.PointCard.PointCardChargeInfo();

        /// <summary>
        /// Business object used only by Add to save the sale.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.PointCard.PointCardCharge charge = new PRINENOR.Modules.ObneVel.Core.Business.PointCard.PointCardCharge();

        #endregion 自定义方法
    }
}
