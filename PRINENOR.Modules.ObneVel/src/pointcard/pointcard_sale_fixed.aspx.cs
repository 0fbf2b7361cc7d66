/*
 * Sells a fixed-consume point card to a member and saves the sale. A request that carries act=add
 * runs Add, which reads the posted member, card, pay-type and term fields and looks up the chosen
 * card's price, type and service count. It then validates the fields, stamps operator, shop and
 * settlement data, and passes everything to AddBatchlly; the outcome goes back through ResponseOk
 * or ResponseError. A request without act fills the pay-type and card dropdowns on first load
 * only. Add rebuilds the chargeInfo field on every call, and the charge field does the saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Model.PointCard;
using PRINENOR.Modules.ObneVel.Core.Business.PointCard;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Utils;
namespace PRINENOR.Modules.ObneVel.pointcard
{
    /// <summary>
    /// 计次卡充值界面
    /// </summary>
    public partial class pointcard_sale_fixed : BasePage_Edit
    {
        /// <summary>
        /// Add replaces this instance on every call, so no values carry over from an earlier
        /// request.
        /// </summary>
        PointCardChargeInfo chargeInfo = new PointCardChargeInfo();
        PointCardCharge charge = new PointCardCharge();
 
        protected void Page_Load(object sender, EventArgs e)
        {          
            // Only act=add is handled. Any other value leaves result false and errorInfo null, so
            // ResponseError receives null.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                //对act进行小写转换
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;

                switch (act.ToLower())
                {

                    case "add":
                        result = Add(out errorInfo);
                        break;

                }

                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }


            }
            else
            {
                // The dropdowns are filled only on the first GET without act, because postbacks
                // and add requests do not need them rebuilt.
                if (!Page.IsPostBack)
                {
                    LoadPayTypes();
                    
                    LoadPointCards();
                }
            }
           

        }
        /// <summary>
        /// 绑定数据（加载支付方式）
        /// </summary>
        public void LoadPayTypes()
        {
            // Each item's value is the PayType enum's number as plain decimal digits, and its text
            // comes from PayTypeConverter. Add reads that value back from ddlPayTypes and converts
            // it to a name again.
            ListItem item = null;
            //微信
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)(PayType.Weixin)).ToString("d")), ((int)(PayType.Weixin)).ToString("d"));
            ddlPayTypes.Items.Add(item);

            //支付宝
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)(PayType.Zhifubao)).ToString("d")), ((int)(PayType.Zhifubao)).ToString("d"));
            ddlPayTypes.Items.Add(item);

            //POS刷卡
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)(PayType.DebitCard)).ToString("d")), ((int)(PayType.DebitCard)).ToString("d"));
            ddlPayTypes.Items.Add(item);

            //现金
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)(PayType.Cash)).ToString("d")), ((int)(PayType.Cash)).ToString("d"));
            ddlPayTypes.Items.Add(item);

            //银联现金
            item = new ListItem(PayTypeConverter.Convert_Value_ToText(((int)(PayType.DebitCard)).ToString("d")), ((int)(PayType.DebitCard)).ToString("d"));
            ddlPayTypes.Items.Add(item);

        }

        /// <summary>
        /// 绑定数据（加载计次卡）
        /// </summary>
        public void LoadPointCards()
        {

            // Only enabled cards of the fixed-consume type are listed, and both numbers are quoted
            // to match the column values as text.
            string sqlcondition = "Status='" + ((int)(PointCardStatus.Enabled)).ToString("d") + "' AND PointCard_Type='" + ((int)(PointCardType.FixedConsume)).ToString("d") + "'";

            #region 取得数据及绑定

            // Sorting by PointCard_ID ascending makes the lowest ID the first item and therefore
            // the default selection.
            DataTable dt = new PointCard().GetDataList(sqlcondition, "PointCard_ID ASC");
          
            ddlPointCards.DataSource = dt;
            ddlPointCards.DataTextField = "PointCard_Name";
            ddlPointCards.DataValueField = "PointCard_ID";
            ddlPointCards.DataBind();

            #endregion
        }

        /// <summary>
        /// 执行添加
        /// </summary>
        /// <param name="errorInfo">错误信息</param>
        /// <returns>是否添加成功</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            #region 检查软件的功能限制

            // Soft levels "1" and "2" reject the sale before any form data is read.
            if (PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "1" || PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(PRINENOR.FX.Core.SystemInfo.SoftInfo.SoftLevelName);
                return false;
            }

            #endregion

            #region 数据赋值及校验

            chargeInfo = new PointCardChargeInfo();
            // dateRange keeps the raw posted terms, and termList is the list actually handed to
            // AddBatchlly.
            string dateRange = "";//当前购买期间：配置值内容
            List<string> termList = new List<string>();//购买术语的集合
            PointCardInfo pointCard = null;

            try
            {
                //会员相关
                chargeInfo.Name = Request.Form["hfMemberName"];
                chargeInfo.MemberID = Request.Form["hfMemberID"];
                chargeInfo.CardNo = Request.Form["hfCardNo"];
                chargeInfo.MobileNo = Request.Form["hfMobileNo"];

                //计次卡相关
                chargeInfo.Pay_Amount = 0;

                chargeInfo.PointCard_ID = Request.Form["ddlPointCards"];
                // If GetEntity returns null, the property reads below throw, and the catch turns
                // that into the "数据赋值及校验失败" message.
                pointCard = new PointCard().GetEntity(chargeInfo.PointCard_ID, false);

                chargeInfo.PointCard_Type = pointCard.PointCard_Type;              
                chargeInfo.PointCard_Name = pointCard.PointCard_Name;
                chargeInfo.PointCard_Price = pointCard.PointCard_Price;
                chargeInfo.PointCard_SrvCount = pointCard.PointCard_SrvCount;
                // Both card dates are set to NULL_DATE here, so this page never supplies real
                // validity dates.
                chargeInfo.PointCard_Begin_Date = DateHelper.NULL_DATE;
                chargeInfo.PointCard_End_Date = DateHelper.NULL_DATE;

                // The amount always comes from the card's price and never from the form, so the
                // check further down rejects only cards priced at zero or less.
                chargeInfo.Pay_Amount = pointCard.PointCard_Price;

                // A free-consume card gets the single placeholder term "-". A fixed-consume card
                // splits the posted list, so "a,b,c" gives three terms and "a,,b" gives three
                // terms with an empty middle one.
                if (chargeInfo.PointCard_Type == ((int)(PointCardType.FreeConsume)).ToString("d"))
                {
                    dateRange = "-";
                    termList.Add(dateRange);
                }
                else if (chargeInfo.PointCard_Type == ((int)(PointCardType.FixedConsume)).ToString("d"))
                {
                    dateRange = Request.Form["terms"];
                    if (!string.IsNullOrEmpty(dateRange))
                    {
                        termList = dateRange.Split(',').ToList();
                    }
                }

                //收银相关
                chargeInfo.PayType_Code = Request.Form["ddlPayTypes"];
                // The display name is derived from the posted code, so both fields always agree.
                chargeInfo.PayType_Name = PayTypeConverter.Convert_Value_ToText(chargeInfo.PayType_Code);

                //附加说明
                chargeInfo.Remark = Request.Form["txtRemark"];
             
                //校验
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

                if (chargeInfo.Pay_Amount  <= 0)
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

                // A fixed-consume card needs at least one posted term.
                if (chargeInfo.PointCard_Type == ((int)(PointCardType.FixedConsume)).ToString("d") && string.IsNullOrEmpty(dateRange))
                {
                    errorInfo = "01|必须选择至少一个购买期间!";
                    return false;
                }

                // Card types that are neither free- nor fixed-consume add no terms, so they stop
                // here.
                if (termList.Count == 0)
                {
                    errorInfo = "01|集合termList不能为空！";
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any exception from reading the form, the lookup or the checks is reported with
                // this prefix and nothing is saved.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            string payBillId;//这一次计次卡销售的ID
            bool iResult;
            try
            {
                #region 附加信息赋值（来源：标识、操作员、操作时间、操作门店等等）

                // Every new sale starts as not yet day-settled, and the settlement flag filter on
                // the sale list page matches this value.
                chargeInfo.Settle_Account_Flag = ((int)(OperatorSettleAccountFlag.NotSettleAccount)).ToString("d");//未日结
                // The charge time is the server's local clock.
                chargeInfo.Charge_Date = DateTime.Now;//充值时间

                //操作相关字段
                chargeInfo.Operator_Code = EmployeeID;
                chargeInfo.Operator_Name = EmployeeName;
                chargeInfo.Shop_Code = ShopCode;
                chargeInfo.Shop_Name = ShopName;

                #endregion

                payBillId = null;
                // When AddBatchlly returns false, the out value payBillId holds the reason text,
                // which is passed on as errorInfo. When it succeeds, the ID is not used here.
                iResult = charge.AddBatchlly(chargeInfo,termList,pointCard,SystemConfig, out payBillId);
                if (iResult)
                {
                    return true;

                }
                else
                {
                    errorInfo = payBillId;//返回原因
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Exceptions thrown while saving are reported with their own prefix so they can be
                // told apart from validation failures.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }            
        }
    }
}
