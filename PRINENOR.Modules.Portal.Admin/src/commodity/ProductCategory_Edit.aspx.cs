/*
 * Edits one product category and also serves as the endpoint for its save actions. When the query
 * string carries "act", Page_Load hands off to Add, Update or DeleteImage, answers through
 * ResponseOk or ResponseError, and stops without rendering. Otherwise the page renders the form,
 * and the categoryID query value selects add or edit mode. On the first load in edit mode, the
 * fields are filled from the stored entity with HTML decoding, and hfKey carries the key back for
 * Update. Add and Update read the posted fields straight from Request.Form, HTML-encode the text,
 * require a name, and pass the entity to the shared ProductCategory object.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.Core.Business.Commodity;
using PRINENOR.Modules.Portal.Core.Models.Commodity;
using PRINENOR.Modules.Portal.Core.Config;

using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public class productcategory_edit : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Stays 0 (add) unless Page_Load finds a categoryID other than -1, which sets it to 1
        /// (edit).
        /// </summary>
        public int editMode;
        /// <summary>
        /// Set only on the form path; the action branch and DeleteImage use their own local IDs
        /// instead.
        /// </summary>
        private int categoryID;
        /// <summary>
        /// Starts as an empty entity so it is never null; Page_Load, Add and Update each replace it
        /// with their own instance.
        /// </summary>
        public ProductCategoryInfo categoryInfo = new ProductCategoryInfo();
        /// <summary>
        /// Business object shared by every handler on the page for reads, inserts, updates and
        /// image cleanup.
        /// </summary>
        ProductCategory category = new ProductCategory();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Label lblFormTitle;
        protected DropDownList ddlCategories;
        protected RequiredFieldValidator RequiredFieldValidator2;
        protected PRINENOR.Controls.TextBox txtCategoryName;
        protected PRINENOR.Controls.TextBox txtCategoryImage;
        protected PRINENOR.Controls.TextBox txtSEOTitle;
        protected PRINENOR.Controls.TextBox txtSEOKeywords;
        protected PRINENOR.Controls.TextBox txtSEODescription;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {
            //执行操作方法
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                bool result = false;
                string errorInfo = null;
                // Receives the new key from Add, but nothing in this branch reads it afterwards.
                int categoryID = 0;
                switch (actName)
                {
                    case "add":
                        result = this.Add(out categoryID, out errorInfo);
                        break;
                    case "update":
                        result = this.Update(out errorInfo);
                        break;
                    case "deleteImage":
                        // DeleteImage ends the response itself by a redirect or Response.End, so
                        // it sets no result here.
                        this.DeleteImage();
                        break;
                    default:
                        // An unknown action leaves result false, so this message is sent through
                        // ResponseError.
                        errorInfo = "未知的参数值：act=" + actName;
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(errorInfo);
                }
                // Action requests end here so the form below is never built for them.
                return;
            }

            // Any value other than -1 counts as an existing category; for example, categoryID=12
            // switches to edit mode.
            this.categoryID = this.context.GetIntFromQueryString("categoryID");
            if (this.categoryID != -1)
            {
                this.editMode = 1;
            }

            //第一次加载页面
            if (!this.Page.IsPostBack)
            {
                // The root entry has the value "0", so a category saved with it becomes top-level
                // (Parent_ID 0).
                category.GetDropdownList(this.ddlCategories, "==根分类==", "0");
                if (this.editMode == 1)
                {
                    //修改
                    this.categoryInfo = category.GetEntity(this.categoryID);
                    if (this.categoryID == -1)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    //基本信息
                    this.txtCategoryName.Text = StringHelper.HtmlDecode(this.categoryInfo.Category_Name);
                    try
                    {
                        // Setting SelectedValue to a value the list lacks throws, and the empty
                        // catch swallows it. The list is already cleared, so it then shows its
                        // first item, the root entry.
                        ddlCategories.ClearSelection();
                        ddlCategories.SelectedValue = this.categoryInfo.Parent_ID.ToString();
                    }
                    catch {}
                    this.txtCategoryImage.Text = StringHelper.HtmlDecode(this.categoryInfo.Category_Image);

                    //SEO信息
                    this.txtSEOTitle.Text = StringHelper.HtmlDecode(this.categoryInfo.SEO_Title);
                    this.txtSEOKeywords.Text = StringHelper.HtmlDecode(this.categoryInfo.SEO_Keywords);
                    this.txtSEODescription.Text = StringHelper.HtmlDecode(this.categoryInfo.SEO_Description);

                    // Update later reads this posted value as the key of the record to change.
                    this.hfKey.Value = this.categoryInfo.Category_ID.ToString();
                }
            }
        }

        #region"执行添加操作 Add() "
        /// <summary>
        /// Works in three guarded stages: read and validate the posted fields, fill defaults, then
        /// insert. Any failure returns false with a stage-specific message, and a missing or
        /// non-numeric parent value fails in the first stage through int.Parse.
        /// </summary>
        private bool Add(out int categoryID, out string errorInfo)
        {
            categoryID = 0;
            errorInfo = string.Empty;
            this.categoryInfo = new ProductCategoryInfo();
            try
            {
                this.categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                this.categoryInfo.Parent_ID = int.Parse(Request.Form["ddlCategories"]);
                this.categoryInfo.Category_Image = Request.Form["txtCategoryImage"];
                this.categoryInfo.SEO_Title = StringHelper.HtmlEncode(Request.Form["txtSEOTitle"]);
                this.categoryInfo.SEO_Keywords = StringHelper.HtmlEncode(Request.Form["txtSEOKeywords"]);
                this.categoryInfo.SEO_Description = StringHelper.HtmlEncode(Request.Form["txtSEODescription"]);

                //校验数据

                //校验[分类名称]
                if (string.IsNullOrEmpty(this.categoryInfo.Category_Name))
                {
                    errorInfo = "01|分类名称不能为空!";
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }

            //其他数据
            try
            {
                //决定是否为最后一级分类：界面不接受选项，因为只要添加了子级分类，那么之前设置会失效
                this.categoryInfo.IsLastNode = 1;
                // New categories start with no English name and sort index 0. The list page can
                // reorder them later through UpdateOrderIndex.
                this.categoryInfo.Category_ENName = string.Empty;
                this.categoryInfo.Order_Index = 0;

            }
            catch (Exception exp)
            {
                errorInfo = "处理其他数据时发生异常：" + exp.Message;
                return false;
            }

            //执行添加
            try
            {
                errorInfo = null;
                // On success, categoryID receives the key the business layer assigned to the new
                // row.
                bool bResult = category.Add(this.categoryInfo, out categoryID, out errorInfo);
                if (bResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfo;
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "执行添加时发生异常：" + exp.Message;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 执行更新
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            // Loads the stored entity first and records its name and parent. It then overwrites
            // the same object with the posted values, so the business layer receives both old and
            // new values.
            errorInfo = string.Empty;

            // This parse sits outside any try, so a missing or non-numeric hfKey throws out of
            // Update instead of filling errorInfo.
            int keyValue = int.Parse(Request.Form["hfKey"]);
            string categoryName_Ori = null;
            int parentId_Ori = 0;

            #region "获取源数据"

            try
            {
                this.categoryInfo = category.GetEntity(keyValue);
            }
            catch (Exception exp)
            {
                errorInfo = "获取源数据失败：" + exp.Message;
                return false;
            }
            // Captured before the fields below overwrite them, because categoryInfo is the very
            // object being modified.
            categoryName_Ori = this.categoryInfo.Category_Name;
            parentId_Ori = this.categoryInfo.Parent_ID;

            #endregion

            #region "重置为新数据并校验"
            try
            {

                this.categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                this.categoryInfo.Parent_ID = int.Parse(Request.Form["ddlCategories"]);
                this.categoryInfo.Category_Image = Request.Form["txtCategoryImage"];
                this.categoryInfo.SEO_Title = StringHelper.HtmlEncode(Request.Form["txtSEOTitle"]);
                this.categoryInfo.SEO_Keywords = StringHelper.HtmlEncode(Request.Form["txtSEOKeywords"]);
                this.categoryInfo.SEO_Description = StringHelper.HtmlEncode(Request.Form["txtSEODescription"]);

                //校验[分类名称]
                if (string.IsNullOrEmpty(this.categoryInfo.Category_Name))
                {
                    errorInfo = "01|分类名称不能为空!";
                    return false;
                }
            }
            catch (Exception exp)
            {
                errorInfo = "数据赋值及校验失败：" + exp.Message;
                return false;
            }
            #endregion

            #region "执行更新"
            try
            {
                errorInfo = null;
                // The original parent and name go along with the edited entity so the business
                // layer can compare them with the new values.
                bool bResult = category.Update(this.categoryInfo, parentId_Ori, categoryName_Ori, out errorInfo);
                if (bResult)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfo;
                    return false;
                }

            }
            catch (Exception exp)
            {
                errorInfo = "执行更新时发生异常：" + exp.Message;
                return false;
            }
            #endregion

        }

        /// <summary>
        /// Reads the key from the query string and ends the response with a message if it is not an
        /// integer. It then clears the category's resources and blanks the stored image path.
        /// </summary>
        private void DeleteImage()
        {
            int categoryID = 0;
            try
            {
                categoryID = int.Parse(Request.QueryString["categoryID"]);
            }
            catch (Exception)
            {
                Response.Write("参数[categoryID]的值无效！");
                Response.End();
            }

            try
            {
                //清空资源
                string errorInfo = null;
                if (category.ClearResources(categoryID, out errorInfo))
                {
                    //更新数据表
                    category.UpdateImage(categoryID.ToString(), string.Empty);
                    // Redirect with true ends the response by throwing ThreadAbortException. The
                    // dedicated catch below keeps the general catch from writing a failure message
                    // for it.
                    Response.Redirect(Request.CurrentExecutionFilePath + "?categoryID=" + categoryID.ToString(), true);
                }
                else
                {
                    // When ClearResources fails, the stored image path is left unchanged and its
                    // message is written out.
                    Response.Write(errorInfo);
                    Response.End();
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (Exception exp)
            {
                Response.Write("删除失败：" + exp.Message);
                Response.End();
            }
        }

    }
}
