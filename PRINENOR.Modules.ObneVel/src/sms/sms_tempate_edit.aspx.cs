/*
 * Adds or edits one SMS template for the current shop. A plain request fills the category dropdown
 * and, when an rid is given, fills the title and content from the stored template and keeps its
 * RID in hfKey. An act=add or act=update request checks the software level, reads and validates
 * the posted fields, and saves through SMSTemplate. It then answers with ResponseOk or
 * ResponseError. Text is HTML-encoded when saved and decoded when shown, and updates are limited
 * to templates whose shop code equals the current shop.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core.Model.SMS;
using PRINENOR.Modules.ObneVel.Core.Business.SMS;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.FX.Core.SystemInfo;
namespace PRINENOR.Modules.ObneVel.sms
{
    public class sms_tempate_edit : BasePage_Edit
    {
        public SMSTemplateInfo entity = new SMSTemplateInfo();
        public int editMode = 0;//0新增.1编辑
        private int RID;

        /// <summary>
        /// One SMSTemplate instance serves GetEntity, Add and Update for the whole request.
        /// </summary>
        private SMSTemplate template=new SMSTemplate();

        /// <summary>
        /// Protected fields named after the markup's control IDs, which ASP.NET assigns when the
        /// page is built.
        /// </summary>
        protected HtmlForm Form1;
        protected HtmlTableRow trEditResult;
        protected Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtTitle;
        protected DropDownList ddlCategory;
        protected PRINENOR.Controls.TextBox txtContent;
        protected Label lblContentLength;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string action = Request.QueryString["act"];
            if (!String.IsNullOrEmpty(action))
            {
                action = action.ToLower();
                bool isOk = false;
                string errorInfo = null;
                // Any other act value leaves isOk false and errorInfo null, so ResponseError gets
                // null.
                switch (action)
                {
                    case "add":
                        isOk = this.Add(out errorInfo);                       
                        break;
                    case "update":
                        isOk = this.Update(out errorInfo);                       
                        break;
                }
                if (isOk)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (String.IsNullOrEmpty(action))
                        errorInfo = "未知的参数值：act=" + action;
                    this.ResponseError(errorInfo);
                }
                // The save request always ends here, so the form-loading code below does not run
                // for it.
                return;
            }

            RID = context.GetIntFromQueryString("rid");
            // Any rid other than -1 switches to edit mode.
            if (RID != -1) editMode = 1;
            if (!this.Page.IsPostBack)
            {
                LoadCategories();
                if (editMode == 1)
                {
                    entity = template.GetEntity(RID);
                    // An RID of 0 marks a record that was not found, and Response.End stops the
                    // page there.
                    if (entity.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    txtTitle.Text = PRINENOR.Utils.StringHelper.HtmlDecode(entity.Title);
                    string content = PRINENOR.Utils.StringHelper.HtmlDecode(entity.Content);
                    this.txtContent.Text = content;
                    hfKey.Value = entity.RID.ToString();
                }
            }
        }
        public void LoadCategories()
        {
            // The blank first item allows no category. After it come the enabled categories of the
            // current shop and of shop code '000', sorted by code.
            ddlCategory.Items.Add(new ListItem("", ""));
            DataTable dt = new SMSTemplateCategory().GetDataList("(Shop_Code='000' OR Shop_Code='"+ShopCode+"') AND Status='" + ((int)SMSTemplateCategoryStatus.Enabled).ToString("d") + "'", "Category_Code ASC");
            foreach (DataRow row in dt.Rows)
            {
                string code = row["Category_Code"].ToString();
                string name = row["Category_Name"].ToString();
                ddlCategory.Items.Add(new ListItem(name, code));
            }
        }


        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            #region 用户权限判断
            // Software levels "1" and "2" cannot add templates. The message comes from
            // GetSoftFunctionLimitNoteMsg for the level name, and nothing is saved.
            if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(SoftInfo.SoftLevelName);                
                return false;
            }
            #endregion
            this.entity = new SMSTemplateInfo();
            try
            {
                // New templates always belong to the current shop and start enabled. They are
                // stamped with the current time and the signed-in employee's code and name.
                this.entity.Shop_Code = this.ShopCode;
                this.entity.Shop_Name = this.ShopName;
                this.entity.Title = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                // The category code is HTML-encoded along with the text fields before it is
                // stored.
                this.entity.Category_Code = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["ddlCategory"]);
                this.entity.Content = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtContent"]);
                this.entity.Status = ((int)SMSTemplateStatus.Enabled).ToString("d");
                this.entity.Create_Date = DateTime.Now;
                this.entity.Operator_Code = EmployeeID;
                this.entity.Operator_Name = EmployeeName;
                #region 校验
                if (string.IsNullOrEmpty(this.entity.Title))
                {
                    // Validation messages carry the "01|" prefix. The title is checked before the
                    // content, so only the first failure is reported.
                    errorInfo = "01|[模板名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.entity.Content))
                {
                    errorInfo = "01|[模板内容]该项不能为空!";
                    return false;
                }
                #endregion

            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }

            try
            {
                string strInfo = null;
                bool isOk = template.Add(this.entity, out strInfo);
                if (isOk)
                {
                    return true;
                }
                else
                {
                    // When Add returns false, the business layer's message is passed back
                    // unchanged.
                    errorInfo = strInfo;
                    return false;
                }
            }
            catch (Exception ee)
            {
                errorInfo = "执行添加时发生异常：" + ee.Message;
                return false;
            }
        }
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            #region 用户权限判断
            // Same level check as Add, so these levels cannot edit templates either.
            if (SoftInfo.SoftLevel == "1" || SoftInfo.SoftLevel == "2")
            {
                errorInfo = GetSoftFunctionLimitNoteMsg(SoftInfo.SoftLevelName);                
                return false;
            }
            #endregion
            string id = Request.Form["hfKey"];
            string entityTitle = "";

            try
            {
                // A missing or non-numeric hfKey makes int.Parse throw, and the update stops with
                // the source-data error.
                this.entity = template.GetEntity(int.Parse(id));
            }
            catch (Exception e)
            {
                errorInfo = "获取源数据失败：" + e.Message;
                return false;
            }
            // A template of any other shop code, including '000', is reported as not existing, so
            // a shop can change only its own templates.
            if (this.entity == null || this.entity.Shop_Code != this.ShopCode)
            {
                errorInfo = "该记录不存在或已经删除!";
                return false;
            }

            // The title from before the edit is kept and passed to Update together with the
            // changed entity.
            entityTitle = this.entity.Title;
            try
            {
                // Only title, category and content are replaced. Shop, status, creation date and
                // operator stay as they were loaded.
                this.entity.Title = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                this.entity.Category_Code = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["ddlCategory"]);
                this.entity.Content = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtContent"]);
                #region 校验
                if (string.IsNullOrEmpty(this.entity.Title))
                {
                    errorInfo = "01|[模板名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.entity.Content))
                {
                    errorInfo = "01|[模板内容]该项不能为空!";
                    return false;
                }
                #endregion
            }
            catch (Exception ee)
            {
                errorInfo = "数据赋值及校验失败：" + ee.Message;
                return false;
            }

            try
            {
                string strInfo = null;
                // On failure the message from template.Update is copied into errorInfo, so
                // Page_Load reports the business layer's own text.
                bool isOk = template.Update(this.entity, entityTitle, out strInfo);
                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = strInfo;
                    return false;
                }
            }
            catch (Exception ee)
            {
                errorInfo = "执行更新时发生异常：" + ee.Message;
                return false;
            }
        }


       
    }
}
