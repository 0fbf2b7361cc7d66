/*
 * Sells fixed-consume (monthly) point cards to a member and records the charge for one or more
 * purchase periods. A plain request fills the pay-type and point-card drop-downs. A request with
 * act=add instead runs Add and answers through ResponseOk or ResponseError without loading the
 * page. Add reads the member from hidden fields, loads the chosen card and takes its price as the
 * amount, then checks the input. It stamps operator and shop data and hands the charge, term list
 * and card to AddBatchlly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.Membershop.pointcard
{
    public partial class charge_by_month : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        #region 构造函数及变量
        /// <summary>
        /// Add replaces chargeInfo before use; charge is the business object that stores the batch.
        /// </summary>
        PointCardChargeInfo chargeInfo = new PointCardChargeInfo();
        PointCardCharge charge = new PointCardCharge();
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            #region 操作类型判断

            // A present act turns the request into a command whose result is written by ResponseOk
            // or ResponseError, and the return skips loading the drop-downs.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    //添加
                    case "add": result = Add(out errorInfo); break;
                    // An unknown act leaves result false and errorInfo null, so the fallback below
                    // reports it, e.g. act=delete gives "未知的参数值：act=delete".
                    default: break;
                }

                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    // The fallback text also appears if AddBatchlly fails without giving an error
                    // message.
                    if (string.IsNullOrEmpty(errorInfo))
                    { errorInfo = "未知的参数值：act=" + act; }
                    ResponseError(errorInfo);
                }
                return;
            }

            #endregion

            #region 加载数据

            // LoadPayTypes appends items, so it runs only on the first request, which keeps
            // entries from being added twice.
            if (!this.Page.IsPostBack)
            {
                LoadPayTypes();
                LoadPointCards();
            }

            #endregion
        }

        #region 绑定方法

        /// <summary>
        /// 加载支付方式
        /// </summary>
        public void LoadPayTypes()
        {
            ListItem li = null;
            // Each option's value is the enum's number from ToString("d"), and its text comes from
            // PayTypeConverter; five pay types are added in a fixed order.
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Cash.ToString("d")), PayType.Cash.ToString("d"));
            this.ddlPayTypes.Items.Add(li);

            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.MasterCard.ToString("d")), PayType.MasterCard.ToString("d"));
            this.ddlPayTypes.Items.Add(li);

            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.DebitCard.ToString("d")), PayType.DebitCard.ToString("d"));
            this.ddlPayTypes.Items.Add(li);

            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Weixin_Offline.ToString("d")), PayType.Weixin_Offline.ToString("d"));
            this.ddlPayTypes.Items.Add(li);

            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao_Offline.ToString("d")), PayType.Zhifubao_Offline.ToString("d"));
            this.ddlPayTypes.Items.Add(li);
        }

        /// <summary>
        /// 加载计次卡
        /// </summary>
        public void LoadPointCards()
        {
            // The filter is built from enum numbers, so only enabled fixed-consume cards are
            // listed, sorted by ID, showing the name with the ID as value.
            System.Data.DataTable dt = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard()
                .GetDataList(string.Format("Status='{0}' AND PointCard_Type='{1}'",
                (int)DictDataStatus.Enabled, (int)PointCardType.FixedConsume),
                "PointCard_ID ASC");

            this.ddlPointCards.DataSource = dt;
            this.ddlPointCards.DataTextField = "PointCard_Name";
            this.ddlPointCards.DataValueField = "PointCard_ID";
            this.ddlPointCards.DataBind();
        }
        #endregion

        #region 添加方法
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            #region 数据赋值及校验

         
            // A fresh object per add keeps values from any earlier use out of the new charge.
            chargeInfo = new PointCardChargeInfo();
            string terms ="";
            List<string> termList = new List<string>();
            PRINENOR.Modules.Membershop.Core.Models.PointCard.PointCardInfo pointCardInfo = null;
            try
            {
                // The member's identity comes from hidden form fields; their emptiness is checked
                // only after the card and pay-type lookups.
                chargeInfo.Name = this.Request.Form["hfMemberName"];
                chargeInfo.MemberID = this.Request.Form["hfMemberID"];
                chargeInfo.CardNo = this.Request.Form["hfCardNo"];
                chargeInfo.MobileNo = this.Request.Form["hfMobileNo"];
                chargeInfo.Pay_Amount = 0;
                chargeInfo.PointCard_ID = this.Request.Form["ddlPointCards"];
                
                // The card is looked up before its ID is checked; an exception from the lookup, or
                // from reading a null result, becomes an error message in the catch below.
                pointCardInfo = new PRINENOR.Modules.Membershop.Core.Business.PointCard.PointCard().GetEntity(chargeInfo.PointCard_ID, false);
                chargeInfo.PointCard_Type = pointCardInfo.PointCard_Type;
                chargeInfo.PointCard_Name = pointCardInfo.PointCard_Name;
                chargeInfo.PointCard_Price = pointCardInfo.PointCard_Price;
                chargeInfo.PointCard_SrvCount = pointCardInfo.PointCard_SrvCount;
                // Both dates keep the null-date value; the purchase periods travel separately in
                // termList.
                chargeInfo.PointCard_Begin_Date = DateHelper.NULL_DATE;
                chargeInfo.PointCard_End_Date = DateHelper.NULL_DATE;
                // The charged amount is the card's own price, so the check for amounts of zero or
                // less rejects cards priced at zero.
                chargeInfo.Pay_Amount = pointCardInfo.PointCard_Price; 
                
                //次卡选择有效期，月卡选择购买期间
                if (chargeInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    terms = "-";
                    termList.Add(terms);
                }
                else if (chargeInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    terms = this.Request.Form["terms"];
                    if (!string.IsNullOrEmpty(terms))
                    {
                        termList = terms.Split(',').ToList();
                    }
                }
                chargeInfo.PayType_Code = this.Request.Form["ddlPayTypes"];
                // The pay-type name is looked up before the code is checked for emptiness; if the
                // lookup throws, the catch below reports it.
                chargeInfo.PayType_Name = new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment().GetEntity(chargeInfo.PayType_Code).PayType_Name;
                chargeInfo.Remark = this.Request.Form["txtRemark"];
                // The first failing check decides the message, and each message is prefixed with
                // "01|".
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
                if (string.IsNullOrEmpty(chargeInfo.PointCard_Name))
                {
                    errorInfo = "01|必须选择一个计次卡!";
                    return false;
                }
                // Fixed-consume cards need at least one period from the form.
                if (chargeInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d") && string.IsNullOrEmpty(terms))
                {
                    errorInfo = "01|必须选择至少一个购买期间!";
                    return false;
                }

               // Card types that match neither branch above leave the list empty and are rejected
               // here.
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

            #region 执行添加

            try
            {
                // Each charge is marked not yet settled and stamped with the current time,
                // operator and shop from the base page.
                chargeInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                chargeInfo.Charge_Date = DateTime.Now;
                chargeInfo.Operator_Code = EmployeeID;
                chargeInfo.Operator_Name = EmployeeName;
                chargeInfo.Shop_Code = ShopCode;
                chargeInfo.Shop_Name = ShopName;

                errorInfo = null;

                // AddBatchlly gets the term list, the loaded card and SystemConfig, and its error
                // text goes to Page_Load through errorInfo.
                bool succeeded= this.charge.AddBatchlly(chargeInfo,termList, pointCardInfo,SystemConfig,  out errorInfo );
                if (succeeded)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}
