/*
 * Serves a page that shows an SMS template form and also takes its AJAX submissions. A non-empty
 * act query value sends the request to Add or Update. These read the posted fields, HTML-encode
 * them, require non-empty content and save through the SMSTemplate object, and Page_Load then
 * answers with ResponseOk or ResponseError. Without act, a rid query value switches to edit mode.
 * On first load the category list is filled before the stored template is bound, so its category
 * can be selected. The record key goes back to Update through hfKey, and Update refuses any record
 * whose shop code differs from the current shop.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using PRINENOR.Modules.Membershop.WebBase;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Models.SMS;

namespace PRINENOR.Modules.Membershop.sms
{
    using PRINENOR.Modules.Membershop.Core.Enums.SMS;
    public class sms_tempate_edit : BasePage_Edit
    {
        /// <summary>
        /// 0 means adding and 1 means editing; Page_Load sets it to 1 when a rid is given.
        /// </summary>
        public int editMode = 0;
        public SMSTemplateInfo entity = new SMSTemplateInfo();
        SMSTemplate template = new SMSTemplate();
        /// <summary>
        /// Record id from the rid query value; -1 is treated as no id.
        /// </summary>
        private int RID;
        protected HtmlForm Form1;
        protected HtmlTableRow trEditResult;
        protected Literal litEditResult;
        protected PRINENOR.Controls.TextBox txtTitle;
        protected DropDownList ddlCategory;
        protected PRINENOR.Controls.TextBox txtContent;
        protected Label lblContentLength;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                // error stays null only when act matched neither case, because Add and Update set
                // it before returning; that null selects the unknown-act message below.
                bool result = false;
                string error = null;
                switch (act)
                {
                    case "add":
                        result = this.Add(out error);
                        break;
                    case "update":
                        result = this.Update(out error);
                        break;
                    default:
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    // For example, act=copy calls neither handler and is answered with
                    // "未知的参数值：act=copy".
                    if (error == null)
                    {
                        error = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(error);
                }
            }
            else
            {
                // This branch runs only when act is absent, so submissions never touch the form
                // controls.
                RID = context.GetIntFromQueryString("rid");
                if (RID != -1)
                {
                    editMode = 1;
                }
                // Controls are filled only on the first request, so LoadCategories does not add
                // items twice on postback.
                if (!Page.IsPostBack)
                {
                    LoadCategories();
                    if (editMode == 1)
                    {
                        entity = template.GetEntity(RID);
                        // A returned entity with RID 0 means the record was not found, and
                        // Response.End stops the page.
                        if (entity.RID == 0)
                        {
                            Response.Write("该记录不存在或已经删除!");
                            Response.End();
                        }
                        txtTitle.Text = StringHelper.HtmlDecode(entity.Title);
                        string content = StringHelper.HtmlDecode(entity.Content);
                        txtContent.Text = content;
                        try
                        {
                            // Setting SelectedValue to a code that is not in the list throws
                            // ArgumentOutOfRangeException. It is swallowed, so a disabled or other
                            // shop's category leaves the default selection.
                            ddlCategory.SelectedValue = entity.Category_Code;
                        }
                        catch
                        {
                        }
                        hfKey.Value = entity.RID.ToString();
                    }
                }
            }
        }
        public void LoadCategories()
        {
            this.ddlCategory.Items.Add(new ListItem("", ""));
            SMSTemplateCategory templateCategory = new SMSTemplateCategory();
            // Single quotes in the shop code are doubled by EscapeSql before it goes into the
            // filter text. Enabled categories of shop '000' and of the current shop are listed by
            // code.
            DataTable dtCategories = templateCategory.GetDataList("(Shop_Code='000' OR Shop_Code='" + EscapeSql(base.ShopCode) + "') AND Status='" + SMSTemplateCategoryStatus.Enabled.ToString("d") + "'", "Category_Code ASC");
            string categoryCode = string.Empty;
            string categoryName = string.Empty;
            foreach (DataRow dr in dtCategories.Rows)
            {
                categoryCode = dr["Category_Code"].ToString();
                categoryName = dr["Category_Name"].ToString();
                this.ddlCategory.Items.Add(new ListItem(categoryName, categoryCode));
            }
        }
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal; for
            // example O'Neil becomes O''Neil, and null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            entity = new SMSTemplateInfo();
            try
            {
                // Shop, operator and creation time come from the logged-in session, not from the
                // form.
                entity.Shop_Code = base.ShopCode;
                entity.Shop_Name = base.ShopName;
                entity.Title = StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                entity.Category_Code = StringHelper.HtmlEncode(Request.Form["ddlCategory"]);
                entity.Content = StringHelper.HtmlEncode(Request.Form["txtContent"]);
                // A new template starts as Enabled; the enum is converted to a byte and formatted
                // as its number string.
                entity.Status = Convert.ToByte(SMSTemplateStatus.Enabled).ToString("d");
                entity.Create_Date = DateTime.Now;
                entity.Operator_Code = base.EmployeeID;
                entity.Operator_Name = base.EmployeeName;
                // Content is the only required field, so a blank title is accepted.
                if (string.IsNullOrEmpty(entity.Content))
                {
                    errorInfo = "01|[模板内容]该项不能为空!";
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
                string content = null;
                // If the business object refuses, its out message is returned to the client
                // unchanged.
                bool succeeded = template.Add(entity, out content);
                if (!succeeded)
                {
                    errorInfo = content;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            string key = Request.Form["hfKey"];
            // The title from before the edit is passed to SMSTemplate.Update together with the
            // changed entity.
            string oldTitle = "";
            try
            {
                // int.Parse throws on a missing or non-numeric hfKey, which is reported as a
                // failure to fetch the source record.
                entity = template.GetEntity(int.Parse(key));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // A template whose Shop_Code differs from the current shop is answered as not found
            // and left unchanged.
            if (entity == null || entity.Shop_Code != base.ShopCode)
            {
                errorInfo = "该记录不存在或已经删除!";
                return false;
            }
            // Captured before the form values below overwrite Title.
            oldTitle = entity.Title;
            try
            {
                // Only title, category and content change; shop, status, operator and creation
                // fields keep their stored values.
                entity.Title = StringHelper.HtmlEncode(Request.Form["txtTitle"]);
                entity.Category_Code = StringHelper.HtmlEncode(Request.Form["ddlCategory"]);
                entity.Content = StringHelper.HtmlEncode(Request.Form["txtContent"]);
                if (string.IsNullOrEmpty(entity.Content))
                {
                    errorInfo = "01|[模板内容]该项不能为空!";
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
                string content = null;
                // Refusal and exceptions are reported in the same way as in Add.
                bool succeeded = template.Update(entity, oldTitle, out content);
                if (!succeeded)
                {
                    errorInfo = content;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
    }
}
