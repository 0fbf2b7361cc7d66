/*
 * Loads one member's profile into an edit form and saves Ajax edits back through the Member
 * business object. Page_Load either handles an act query and answers with ResponseOk or
 * ResponseError, or, on a first GET with MemberID, reads the entity and binds its fields. The form
 * carries the key in hfKey. Update reads that key and the posted fields by control name, reloads
 * the stored entity and overwrites the edited fields. It then passes the entity, with the old
 * mobile and ID card numbers, to Member.Update. Both paths share the memberInfo and member fields.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.member
{
    /// <summary>
    /// Edits a member's profile. A GET with MemberID fills the form, and Ajax act=update saves it.
    /// </summary>
    public class member_modify : BasePage_Edit
    {
        /// <summary>
        /// 会员基本信息实体定义
        /// </summary>
        public MemberBasicInfo memberInfo = new MemberBasicInfo();

        /// <summary>
        /// Business object used for the load in Page_Load and for the reload and save in Update.
        /// </summary>
        private Member member = new Member();
        /// <summary>
        /// memberGiven = 1 means a MemberID was given.
        /// </summary>
        public int memberGiven = 0;

        /// <summary>
        /// Set from the MemberID query value on each request that carries no act.
        /// </summary>
        string memberID;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected PRINENOR.Controls.TextBox txtName;
        protected System.Web.UI.WebControls.DropDownList ddlSex;
        protected PRINENOR.Controls.TextBox txtBirthDate;
        protected PRINENOR.Controls.TextBox txtMobileNo;
        protected PRINENOR.Controls.TextBox txtWeixinNo;
        protected PRINENOR.Controls.TextBox txtEmail;
        protected PRINENOR.Controls.TextBox txtIDCardNo;
        protected PRINENOR.Controls.TextBox txtPhoto;
        protected PRINENOR.Controls.TextBox txtAddress;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        /// <summary>
        /// 页面装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //参数
            string paramAct = Request.QueryString["act"];
            // Any non-empty act takes the Ajax path and returns before the MemberID handling
            // below, so an Ajax request never binds the form.
            if (!string.IsNullOrEmpty(paramAct))
            {
                //Ajax的Action值
                paramAct = paramAct.ToLower();

                //执行操作
                bool updated = false;
                string errorInfo = null;
                // Only "update" does any work. Any other act leaves updated false and errorInfo
                // null, and that null is what reaches ResponseError.
                switch (paramAct)
                {
                    case "update":
                        updated = Update(out errorInfo);                        
                        break;
                }

                if (updated)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    //值无效
                    if (string.IsNullOrEmpty(paramAct))
                    {
                        errorInfo = "未知的参数值：act=" + paramAct;
                    }
                    this.ResponseError(errorInfo);
                    return;
                }
            }
            memberID = context.GetStringFromQueryString("MemberID");
            if (!string.IsNullOrEmpty(memberID))
            {
                memberGiven = 1;
            }

            // Binding runs only on the first GET, so on a postback the values the user typed are
            // not overwritten from the store.
            if (!Page.IsPostBack && memberGiven == 1)
            {                
                memberInfo = member.GetEntity(memberID);
                // A missing member ends the response, so none of the field binding below runs.
                if (string.IsNullOrEmpty(memberInfo.MemberID))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                // Text is stored HTML-encoded and decoded for editing. Update encodes it again, so
                // values do not get encoded twice over.
                this.txtName.Text = StringHelper.HtmlDecode(memberInfo.MemberName);
                try
                {
                    this.ddlSex.ClearSelection();
                    // FindByValue returns null when the stored sex is not in the list. The catch
                    // then clears the selection.
                    this.ddlSex.Items.FindByValue(memberInfo.Sex.ToString()).Selected = true;
                }
                catch
                {
                    this.ddlSex.SelectedIndex = -1;
                }
                // InvariantCulture keeps the format as yyyy-MM-dd whatever the server culture,
                // which matches what DateTime.Parse reads back.
                this.txtBirthDate.Text = memberInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                this.txtAddress.Text = StringHelper.HtmlDecode(memberInfo.Contact_Address);
                this.txtWeixinNo.Text = memberInfo.WeixinNo;
                this.txtMobileNo.Text = memberInfo.MobileNo;
                this.txtEmail.Text = memberInfo.Email;              
                this.txtIDCardNo.Text = memberInfo.IDCardNo;                
                this.txtRemark.Text = StringHelper.HtmlDecode(memberInfo.Remark);                
                this.hfKey.Value = memberInfo.MemberID.ToString();

                // ViewState serializes the entity into the page, so MemberBasicInfo has to be
                // serializable for this line to succeed.
                ViewState["MemberInfo"] = memberInfo;

            }
            
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="errorInfo">错误信息(out)</param>
        private bool Update(out string errorInfo)
        {
            // An out parameter has to be set on every path; on a true return it stays empty.
            errorInfo = string.Empty;

            //主键ID
            string keyCode = Request.Form["hfKey"];

            string oldMobileNo = null;
            string oldidcardno = null;
            //获得源数据
            try
            {
                //源数据
                memberInfo = member.GetEntity(keyCode);

            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // Both a null entity and one with an empty MemberID count as not found.
            if (memberInfo==null || string.IsNullOrEmpty(memberInfo.MemberID))
            {
                errorInfo = "该会员不存在或已经删除！";
                return false;
            }
            // The old mobile and ID card numbers are kept before being overwritten, because Update
            // is given both the old and the new values.
            oldMobileNo = memberInfo.MobileNo;
            oldidcardno = memberInfo.IDCardNo;
            //赋值
            try
            {
                // Fields are written onto the reloaded entity, so any member field not posted here
                // keeps the value GetEntity read.
                memberInfo.MemberName = StringHelper.HtmlEncode(Request.Form["txtName"]);
                memberInfo.Sex = Request.Form["ddlSex"];
                // An empty birth date is stored as DateHelper.NULL_DATE, not as a parse error.
                memberInfo.BirthDate = (Request.Form["txtBirthDate"].Trim() == "" ? DateHelper.NULL_DATE : DateTime.Parse(Request.Form["txtBirthDate"].Trim()));
                memberInfo.Contact_Address = StringHelper.HtmlEncode(Request.Form["txtAddress"].Trim());
                memberInfo.MobileNo = Request.Form["txtMobileNo"].Trim();
                memberInfo.WeixinNo = Request.Form["txtWeixinNo"].Trim();
                memberInfo.Email = Request.Form["txtEmail"].Trim();
                memberInfo.IDCardNo = Request.Form["txtIDCardNo"];
                memberInfo.Photo = Request.Form["txtPhoto"];
                string province = Request.Form["province1"];
                string city = Request.Form["city1"];
                string zone = Request.Form["zone1"];
                // An empty region field leaves the stored code and name unchanged. A posted
                // "12|East" sets Province_Code to "12" and Province_Name to "East".
                if (!string.IsNullOrEmpty(province))
                {
                    // Region values post as "code|name"; a value with no '|' throws, and the catch
                    // turns it into a validation error.
                    memberInfo.Province_Code = province.Split('|')[0];
                    memberInfo.Province_Name = province.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(city))
                {
                    memberInfo.City_Code = city.Split('|')[0];
                    memberInfo.City_Name = city.Split('|')[1];
                }
                if (!string.IsNullOrEmpty(zone))
                {
                    memberInfo.District_Code = zone.Split('|')[0];
                    memberInfo.District_Name = zone.Split('|')[1];
                }
                memberInfo.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"].Trim());

                // These checks run after all assignments, so a failure leaves memberInfo changed
                // in memory but nothing is saved. Validation messages start with "01|", unlike the
                // exception messages in the catch blocks.
                if (string.IsNullOrEmpty(memberInfo.MemberName))
                {
                    errorInfo = "01|[姓名]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(memberInfo.MobileNo))
                {
                    errorInfo = "01|[手机号]该项不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string tmpErrorInfo = null;
                // Rules beyond the two empty checks are left to Member.Update, and its error text
                // is passed back unchanged.
                bool ret = this.member.Update(memberInfo, oldMobileNo, oldidcardno, out tmpErrorInfo);
                if (ret)
                {
                    return true;
                }
                else
                {
                    errorInfo = tmpErrorInfo;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }           
            
        }
    }
}
