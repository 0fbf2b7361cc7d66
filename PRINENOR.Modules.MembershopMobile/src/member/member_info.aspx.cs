/*
 * Shows one member's profile or changes that member's freeze status, depending on the act query
 * parameter. Without act, Page_Load reads memberID from the query string, loads the member and
 * fills the labels, and the public memberInfo field stays available to the markup. With act=freeze
 * or act=unfreeze, Freeze or UnFreeze reads the member ID from the posted hfMemberID field, checks
 * the current status and calls Member.UpdateStatus; Page_Load then answers through ResponseOk or
 * ResponseError. Both handlers pass the status they read as the original status, along with the
 * employee and shop from BasePage_Admin.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;


namespace PRINENOR.Modules.MembershopMobile.member
{
    public partial class member_info : BasePage_Admin
    {
        public MemberBasicInfo memberInfo = null;

        /// <summary>
        /// Only the display path sets this; Freeze and UnFreeze declare their own memberID and read
        /// it from the form.
        /// </summary>
        String memberID = null;
        protected void Page_Load(object sender, EventArgs e)
        {

            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {//动作相关
                // Lowercasing makes act case-insensitive, so Freeze and FREEZE both reach the
                // freeze case.
                act = act.ToLower();

                bool isSuccess = false;
                int logID = 0;
                string errorInfo = null;



                switch (act)
                {
                    case "freeze":
                        isSuccess = Freeze(out logID, out errorInfo); break;
                    case "unfreeze":
                        isSuccess = UnFreeze(out logID, out errorInfo); break;
                }


                if (isSuccess)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    // An act that matches no case leaves isSuccess false and errorInfo null, so
                    // the reply names the unknown value, e.g. 未知的参数值：act=delete.
                    if (string.IsNullOrEmpty(errorInfo))
                        errorInfo = "未知的参数值：act=" + act;

                    this.ResponseError(errorInfo);
                    return;
                }

            }
            else
            {
                memberID = Request.QueryString["memberID"];
                if (string.IsNullOrEmpty(memberID))
                {
                    // Response.End stops the request, so no lookup runs with an empty ID.
                    Response.Write("参数[memberid]的值无效！");
                    Response.End();
                }


                memberInfo = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);
                // An empty MemberID is how a missing member shows up; the labels then keep
                // whatever the markup sets.
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {//如果会员无效（无效会员也记录的描述信息）
                }
                else
                { //有效 

                    #region  加载会员资料
                   
                    //会员基本数据
                    lblName.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.MemberName));
                    lblSex.Text = HttpUtility.HtmlEncode(memberInfo.Sex);
                    // The invariant culture keeps the string as yyyy-MM-dd whatever the server
                    // culture, before DateHelper.GetDateStringFormatNullDate turns it into the
                    // label text.
                    lblBirthDate.Text = DateHelper.GetDateStringFormatNullDate(memberInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                    lblIDCardNo.Text = HttpUtility.HtmlEncode(memberInfo.IDCardNo);
                    lblMobileNo.Text = HttpUtility.HtmlEncode(memberInfo.MobileNo);
                    lblWeixinNo.Text = HttpUtility.HtmlEncode(memberInfo.WeixinNo);
                    lblEmail.Text = HttpUtility.HtmlEncode(memberInfo.Email);
                    lblCardNo.Text = HttpUtility.HtmlEncode(memberInfo.CardNo);

                    // Any exception from the level lookup or from reading Level_Name shows the
                    // fallback text instead of failing the whole page.
                    try
                    {
                        lblLevelName.Text = new MemberLevelDict().GetEntity(memberInfo.Level_Code).Level_Name;
                    }
                    catch
                    {
                        lblLevelName.Text = "读取失败……";
                    }

                    // Amounts show two decimals, so 100 becomes 100.00; points use plain ToString.
                    lblAccountBalance.Text = memberInfo.Account_Balance.ToString("F2");
                    lblPoints.Text = memberInfo.Account_Points.ToString();
                    lblTotalChargeAmount.Text = memberInfo.Total_Charge_Amount.ToString("F2");
                    lblTotalWithdrawAmount.Text = memberInfo.Total_Withdraw_Amount.ToString("F2");
                    lblTotalConsumeAmount.Text = memberInfo.Total_Consume_Amount.ToString("F2");
                    lblTotalPointCardChargeAmount.Text = memberInfo.Total_PointCardCharge_Amount.ToString("F2");
                    lblTotalPointCardConsumeAmount.Text = memberInfo.Total_PointCardConsume_Amount.ToString("F2");
                    lblTotalBeDonatedAmount.Text = memberInfo.Total_BeDonated_Amount.ToString("F2");
                    lblTotalDonatedConsumeAmount.Text = memberInfo.Total_DonatedConsume_Amount.ToString("F2");

                    lblOperatorName.Text = memberInfo.Operator_Name ;
                    // The name and ID are joined first and the whole text is then encoded, e.g. A
                    // and 12 give A(ID：12).
                    lblIntroducerName.Text = HttpUtility.HtmlEncode(memberInfo.Introducer_Name + "(ID：" + memberInfo.Introducer_ID + ")");
                    lblSalesmanName.Text = memberInfo.Salesman_Name + "(编号：" + memberInfo.Salesman_Code + ")";
                    lblShopName.Text = memberInfo.Shop_Name ;
                    // Decoding before encoding keeps text that is already stored encoded from
                    // being encoded twice: &amp; decodes to & and is shown as &amp;, not
                    // &amp;amp;. The name and remark are handled the same way.
                    lblContactAddress.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Contact_Address));
                    lblRemark.Text = HttpUtility.HtmlEncode(HttpUtility.HtmlDecode(memberInfo.Remark));

                    lblCreateDate.Text = memberInfo.Create_Date.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                    lblStatus.Text = MemberStatusConverter.Convert_Value_ToText(memberInfo.Status, true);
                    #endregion

                }
            }
        }


        #region 会员挂失 - Freeze(out int logID, out string errorInfo)
        /// <summary>
        /// 会员挂失
        /// </summary>
        /// <param name="logID">挂失记录的操作日志流水ID(出口参数)</param>
        /// <param name="errorInfo">错误信息(出口参数)</param>
        /// <returns>True:成功 False:失败</returns>
        private bool Freeze(out int logID, out string errorInfo)
        {
            // Out parameters must be set before any return, so both start at 0 and empty.
            logID = 0;
            errorInfo = string.Empty;

            string memberID = "";
            string oriStatus = "";

            //检查必填项
            MemberBasicInfo entity = null;
            try
            {                
                // The ID comes from the posted form field hfMemberID, not from the query string
                // used by the display path.
                memberID = Request.Form["hfMemberID"];

                if (string.IsNullOrEmpty(memberID))
                {
                    // Validation messages carry a 01| prefix, while the exception messages below
                    // do not.
                    errorInfo = "01|[会员ID] 不能为空!";
                    return false;
                }

                entity = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);

                // A null entity and one with an empty MemberID are both treated as a missing
                // member.
                if (entity == null || string.IsNullOrEmpty(entity.MemberID))
                {
                    errorInfo = "01|该会员不存在或已经删除!";
                    return false;
                }                

                oriStatus = entity.Status;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            // Status values are compared as the enum's numeric string, so a member who is already
            // frozen is rejected before any update is attempted.
            if (oriStatus == MemberStatus.Freezed.ToString("d"))
            {
                errorInfo = "该会员已经挂失，不能重复挂失！";
                return false;
            }

            try
            {
                // Cleared so that any message comes from UpdateStatus alone.
                errorInfo = null;
                // The status read above goes in as the original status and Freezed as the new one,
                // together with the employee, the current time and the shop; this call fills logID
                // and errorInfo.
                bool result = PRINENOR.BizComponents.Member.API.Member.UpdateStatus(memberID, oriStatus, MemberStatus.Freezed.ToString("d"), EmployeeID, EmployeeName, DateTime.Now, ShopCode, ShopName, out logID, out errorInfo);
                if (result)                                    
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // An exception during the update is turned into a message, so the caller always
                // gets false with text and never an exception.
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 会员取消挂失 - UnFreeze(out int logID, out string errorInfo)
        /// <summary>
        /// 会员取消挂失
        /// </summary>
        /// <param name="logID">挂失记录的操作日志流水ID(出口参数)</param>
        /// <param name="errorInfo">错误信息(出口参数)</param>
        /// <returns>True:成功 False:失败</returns>
        private bool UnFreeze(out int logID, out string errorInfo)
        {

            logID = 0;
            errorInfo = string.Empty;

            string memberID = "";
            string oriStatus = "";



            //检查必填项
            MemberBasicInfo entity = null;
            try
            {               
                memberID = Request.Form["hfMemberID"];

                if (string.IsNullOrEmpty(memberID))
                {
                    errorInfo = "01|[会员ID] 不能为空!";
                    return false;
                }

                entity = PRINENOR.BizComponents.Member.API.Member.GetEntity(memberID);

                if (entity == null || string.IsNullOrEmpty(entity.MemberID))
                {
                    errorInfo = "01|该会员不存在或已经删除!";
                    return false;
                }                
                oriStatus = entity.Status;
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            // Only a status equal to Normal is rejected here; any other status, not just Freezed,
            // goes on to be set to Normal.
            if (oriStatus == MemberStatus.Normal.ToString("d"))
            {
                errorInfo = "该会员没有挂失，不需要取消挂失！";
                return false;
            }
            try
            {
                errorInfo = null;
                // Mirrors the freeze update, with Normal as the new status.
                bool result = PRINENOR.BizComponents.Member.API.Member.UpdateStatus(memberID, oriStatus, MemberStatus.Normal.ToString("d"), EmployeeID, EmployeeName, DateTime.Now, ShopCode, ShopName, out logID, out errorInfo);
                if (result)                                    
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更改时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion






    }
}
