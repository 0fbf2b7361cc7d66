/*
 * Sells a point card to a member for a chosen pay type. A plain request fills the pay-type and
 * card dropdowns, and the form then posts back with act=add. Add reads the posted fields, checks
 * them and passes them to AddBatchlly together with a list of terms. Add reports failure through
 * its return value and errorInfo instead of throwing, and Page_Load turns the outcome into
 * ResponseOk or ResponseError. The dropdown offers only enabled FreeConsume cards, while Add also
 * has a path for FixedConsume cards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
namespace PRINENOR.Modules.ObneVel.pointcard
{
    public class pointcard_sale_free : BasePage_Edit
    {
        /// <summary>
        /// Replaced with a new instance at the start of each Add call.
        /// </summary>
        private PointCardChargeInfo chargeInfo = new PointCardChargeInfo();
        private PointCardCharge charge = new PointCardCharge();

        protected HtmlForm Form1;
        protected DropDownList ddlPointCards;
        protected Label lblPointCardPrice;
        protected Label lblPointCardType;
        protected Label lblPointCardEnableRule;
        protected Label lblTotalAmount;
        protected DropDownList ddlPayTypes;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // act is compared in lower case, so "ADD" and "add" behave alike.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool ifOk = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add": ifOk = Add(out errorInfo); break;
                    default: break;
                }
                if (ifOk) { ResponseOk(); }
                else
                {
                    // For add, the error text from Add is kept; any other act value gets an
                    // unknown-parameter message.
                    if (act != "add") { errorInfo = "未知的参数值：act=" + act; }
                    ResponseError(errorInfo);
                }
            }
            else
            {
                // Without act the page renders normally, filling the dropdowns only on the first
                // request.
                if (!Page.IsPostBack)
                {
                    LoadPayTypes();
                    LoadPointCards();
                }
            }
        }
        /// <summary>
        /// 加载支付方式
        /// </summary>
        public void LoadPayTypes()
        {
            // Each item's value is the pay type's numeric code, and its text comes from
            // PayTypeConverter, which Add uses again to name the posted code.
            ListItem item = null;
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Cash).ToString("d")), ((int)PayType.Cash).ToString("d"));
            this.ddlPayTypes.Items.Add(item);
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.DebitCard).ToString("d")), ((int)PayType.DebitCard).ToString("d"));
            this.ddlPayTypes.Items.Add(item);
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Zhifubao).ToString("d")), ((int)PayType.Zhifubao).ToString("d"));
            this.ddlPayTypes.Items.Add(item);
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.Weixin).ToString("d")), ((int)PayType.Weixin).ToString("d"));
            this.ddlPayTypes.Items.Add(item);
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)PayType.DebitCard).ToString("d")), ((int)PayType.DebitCard).ToString("d"));
            this.ddlPayTypes.Items.Add(item);
        }
        public void LoadPointCards()
        {
            PointCard pc = new PointCard();
            // Lists only enabled cards of the FreeConsume type, ordered by ID.
            DataTable dt = pc.GetDataList("Status='" + ((int)Core.Enums.PointCardStatus.Enabled).ToString("d") + "' AND PointCard_Type='" + ((int)PointCardType.FreeConsume).ToString("d") + "'", "PointCard_ID ASC");
            this.ddlPointCards.DataSource = dt;
            this.ddlPointCards.DataTextField = "PointCard_Name";
            // The card ID is the value posted back under ddlPointCards and read by Add.
            this.ddlPointCards.DataValueField = "PointCard_ID";
            this.ddlPointCards.DataBind();
        }

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // At SoftLevel 1 or 2 the sale is refused with a limit message before any form data is
            // read.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            chargeInfo = new PointCardChargeInfo();
            string term = "";
            List<string> termList = new List<string>();
            PointCardInfo cardInfo = null;
            #region 数据赋值及校验
            try
            {
                // Values are read from Request.Form by raw field names (hfMemberName,
                // ddlPointCards and so on), so the posting form must use exactly these names.
                chargeInfo.Name = Request.Form["hfMemberName"];
                chargeInfo.MemberID = Request.Form["hfMemberID"];
                chargeInfo.CardNo = Request.Form["hfCardNo"];
                chargeInfo.MobileNo = Request.Form["hfMobileNo"];
                chargeInfo.Pay_Amount = 0;
                chargeInfo.PointCard_ID = Request.Form["ddlPointCards"];
                // The card is looked up before the empty-ID check below, so any exception from
                // this lookup lands in the catch as a validation failure.
                cardInfo = new PointCard().GetEntity(chargeInfo.PointCard_ID, false);
                chargeInfo.PointCard_Type = cardInfo.PointCard_Type;
                chargeInfo.PointCard_Name = cardInfo.PointCard_Name;
                chargeInfo.PointCard_Price = cardInfo.PointCard_Price;
                chargeInfo.PointCard_SrvCount = cardInfo.PointCard_SrvCount;
                // Charges made here carry no begin or end date; both are set to NULL_DATE.
                chargeInfo.PointCard_Begin_Date = DateHelper.NULL_DATE;
                chargeInfo.PointCard_End_Date = DateHelper.NULL_DATE;
                // The amount charged is always the card's own price; nothing posted can change it.
                chargeInfo.Pay_Amount = cardInfo.PointCard_Price;
                // A FreeConsume card gets a single term "-". A FixedConsume card takes the posted
                // comma list, so "x,y" becomes two terms. Any other type leaves termList empty and
                // is rejected further down.
                if (chargeInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    term = "-";
                    termList.Add(term);
                }
                else if (chargeInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    term = Request.Form["terms"];
                    if (!string.IsNullOrEmpty(term))
                    {
                        termList = term.Split(',').ToList();
                    }
                }
                chargeInfo.PayType_Code = Request.Form["ddlPayTypes"];
                chargeInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(chargeInfo.PayType_Code);
                chargeInfo.Remark = Request.Form["txtRemark"];
                //校验数据的有效性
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
                // Because Pay_Amount comes from the card price, this rejects cards priced at zero
                // or less.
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
                // A FixedConsume sale needs at least one posted term.
                if (chargeInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    if (string.IsNullOrEmpty(term))
                    {
                        errorInfo = "01|必须选择至少一个购买期间!";
                        return false;
                    }
                }
                // Also rejects card types that are neither FreeConsume nor FixedConsume, since
                // they produce no terms.
                if (termList.Count == 0)
                {
                    errorInfo = "01|集合termList不能为空！";
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }
            #endregion

            try
            {
                // Server-side fields: the charge starts unsettled, is stamped with the current
                // time and takes operator and shop from the logged-in employee.
                chargeInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                chargeInfo.Charge_Date = DateTime.Now;
                chargeInfo.Operator_Code = EmployeeID;
                chargeInfo.Operator_Name = EmployeeName;
                chargeInfo.Shop_Code = ShopCode;
                chargeInfo.Shop_Name = ShopName;
                string error = null;
                // AddBatchlly receives the charge, its terms and the card, and its error text is
                // passed through unchanged.
                bool ok = charge.AddBatchlly(chargeInfo, termList, cardInfo, SystemConfig, out error);
                if (ok)
                {
                    return true;
                }
                else
                {
                    errorInfo = error;
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行添加时发生异常：" + e.Message;
                return false;
            }
        }
    }
}
