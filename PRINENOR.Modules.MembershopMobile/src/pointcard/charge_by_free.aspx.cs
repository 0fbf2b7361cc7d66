/*
 * Records a point card charge for one member in two steps. A plain request with MemberID loads the
 * member, keeps its ID in hfMemberID, and fills the pay type and point card dropdowns. The form
 * then posts with act=add. Add reloads the member from hfMemberID and fills a PointCardChargeInfo
 * from the member, the chosen card and the chosen pay type. It then checks the charge and passes
 * it, with its list of terms, to AddBatchlly. The outcome is reported through ResponseOk or
 * ResponseError.
 */
using System;
using System.Data;
using System.Web.UI;
using PRINENOR.Controls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.PointCard;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Enums.PointCard;
using PRINENOR.Modules.Membershop.Core.Models.PointCard;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using System.Collections.Generic;
using System.Linq;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.Member.API;
namespace PRINENOR.Modules.MembershopMobile.pointcard
{
    public partial class charge_by_free : BasePage_Admin
    {
        #region 字段
        /// <summary>
        /// Add replaces this with a fresh object on each call, so no values carry over from the
        /// field initializer.
        /// </summary>
        PointCardChargeInfo chargeInfo = new PointCardChargeInfo();
        PointCardCharge charge = new PointCardCharge();
        #endregion

        public BizComponents.Member.Entities.Models.MemberBasicInfo memberInfo;

        #region 页面加载===================================
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Only act=add does any work; any other value leaves result false, so the request
                // ends in ResponseError.
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        result = Add(out errorInfo);
                        break;
                    default:
                        break;
                }
                if (result)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                }
            }
            else
            {
                //根据MemberID获取充值会员信息
                string MemberID = context.GetStringFromQueryString("MemberID");
                if (string.IsNullOrEmpty(MemberID))
                {
                    Response.Write("参数[memberID]的值无效!");
                    Response.End();
                    return;
                }
                if (!this.Page.IsPostBack)
                {
                    memberInfo = BizComponents.Member.API.Member.GetEntity(MemberID);
                    // An unknown member shows up as an empty MemberID on the returned entity.
                    if (string.IsNullOrEmpty(memberInfo.MemberID))
                    {
                        Response.Write("该会员不存在或已经删除!");
                        Response.End();
                        return;
                    }
                    // The member ID is kept in hfMemberID because Add reads it only from the
                    // posted form.
                    this.hfMemberID.Value = MemberID;

                    LoadPayTypes();
                    LoadPointCards();
                }
            }
        }

        public void LoadPayTypes()
        {
            // Only pay types linked to pay occasion code 0302 are listed, in RID order, and the
            // value posted back is PayType_Code.
            DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.PayOccasion.GetPaymentsDataList("PayOccasion_Code='0302'", "RID ASC");
            this.ddlPayTypes.DataSource = dt;
            this.ddlPayTypes.DataTextField = "PayType_Name";
            this.ddlPayTypes.DataValueField = "PayType_Code";
            this.ddlPayTypes.DataBind();
        }

        public void LoadPointCards()
        {
            // Only enabled cards of the free-consume type are offered, sorted by PointCard_ID. The
            // enum values are written as integer text inside quotes.
            DataTable dt = new PointCard().GetDataList("Status='" + ((int)DictDataStatus.Enabled).ToString("d") + "' AND PointCard_Type='" + ((int)PointCardType.FreeConsume).ToString("d") + "'", "PointCard_ID ASC");
            ddlPointCards.DataSource = dt;
            ddlPointCards.DataTextField = "PointCard_Name";
            ddlPointCards.DataValueField = "PointCard_ID";
            ddlPointCards.DataBind();

        }

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            string memberID = null;
            try
            {
                memberID = Request.Form["hfMemberID"];
                // The member is looked up again from the posted hfMemberID, so the charge is
                // filled from the member data as it is at save time.
                memberInfo = BizComponents.Member.API.Member.GetEntity(memberID);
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

            string monthPointCardPeriod = "";
            List<string> termList = new List<string>();
            PointCardInfo pointCard = null;
            chargeInfo = new PointCardChargeInfo();

            try
            {
                chargeInfo.Name = memberInfo.MemberName;
                chargeInfo.MemberID = memberInfo.MemberID;
                chargeInfo.CardNo = memberInfo.CardNo;
                chargeInfo.MobileNo = memberInfo.MobileNo;

                // Pay_Amount is zeroed first and then set to the card price below. The amount
                // charged therefore always equals PointCard_Price, and the check that the amount
                // is greater than 0 rejects cards priced at 0 or less.
                chargeInfo.Pay_Amount = 0;
                chargeInfo.PointCard_ID = Request.Form["ddlPointCards"];
                pointCard = new PointCard().GetEntity(chargeInfo.PointCard_ID, false);
                chargeInfo.PointCard_Type = pointCard.PointCard_Type;
                chargeInfo.PointCard_Name = pointCard.PointCard_Name;
                chargeInfo.PointCard_Price = pointCard.PointCard_Price;
                chargeInfo.PointCard_SrvCount = pointCard.PointCard_SrvCount;
                // Both card period dates are set to DateHelper.NULL_DATE here.
                chargeInfo.PointCard_Begin_Date = DateHelper.NULL_DATE;
                chargeInfo.PointCard_End_Date = DateHelper.NULL_DATE;
                chargeInfo.Pay_Amount = pointCard.PointCard_Price;
                // A free-consume card gets a single term of -. A fixed-consume card takes its
                // terms from the comma-separated terms form value, so a value of a,b gives two
                // entries.
                if (chargeInfo.PointCard_Type == ((int)PointCardType.FreeConsume).ToString("d"))
                {
                    monthPointCardPeriod = "-";
                    termList.Add(monthPointCardPeriod);
                }
                else if (chargeInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d"))
                {
                    //直接从隐藏域中读取
                    monthPointCardPeriod = Request.Form["terms"];
                    if (!string.IsNullOrEmpty(monthPointCardPeriod))
                    {
                        termList = monthPointCardPeriod.Split(',').ToList();
                    }
                }
                chargeInfo.PayType_Code = Request.Form["ddlPayTypes"];
                // The pay type name is fetched by its code from Payment, so only the code has to
                // come from the form.
                chargeInfo.PayType_Name = new PRINENOR.Modules.Membershop.Core.Business.Basic.Payment().GetEntity(chargeInfo.PayType_Code).PayType_Name;
                chargeInfo.Remark = Request.Form["txtRemark"];
                chargeInfo.Payonline_OrderNo = string.Empty;

                //验证输入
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
                if (chargeInfo.PointCard_Type == ((int)PointCardType.FixedConsume).ToString("d") && string.IsNullOrEmpty(monthPointCardPeriod))
                {
                    errorInfo = "01|必须选择至少一个购买期间!";
                    return false;
                }
                // A card of any other type leaves termList empty, so it is rejected here.
                if (termList.Count == 0)
                {
                    errorInfo = "01|集合termList不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception while filling or checking the charge is returned as a message, and
                // AddBatchlly is not reached.
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #region 添加充值记录===================================
            try
            {
                // Each new charge starts as not settled, dated now, and stamped with the operator
                // and shop from the base page.
                chargeInfo.Settle_Account_Flag = ((int)OperatorSettleAccountFlag.NotSettleAccount).ToString("d");
                chargeInfo.Charge_Date = DateTime.Now;
                chargeInfo.Operator_Code = EmployeeID;
                chargeInfo.Operator_Name = EmployeeName;
                chargeInfo.Shop_Code = ShopCode;
                chargeInfo.Shop_Name = ShopName;

                string returnMsg = null;
                // AddBatchlly receives the charge, every term and the card together with
                // SystemConfig. On failure its returnMsg becomes the error text.
                bool result = charge.AddBatchlly(chargeInfo, termList, pointCard, SystemConfig, out returnMsg);

                if (result)
                {
                    return true;
                }
                else
                {
                    errorInfo = returnMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}
