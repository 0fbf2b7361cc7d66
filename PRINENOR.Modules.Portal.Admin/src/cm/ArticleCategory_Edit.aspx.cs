/*
 * Serves the admin form for adding or editing one article category, and also handles that form's
 * save requests. A request with act in the query string is routed by Page_Load to Add or Update.
 * These read the posted form fields, check the name and pass an ArticleCategoryInfo to the
 * ArticleCategory business object. The result is written through ResponseOk or ResponseError
 * instead of the page. Without act, the page fills the parent dropdown and, in edit mode, loads
 * the record, decodes its name and stores its key in hfKey. Update later reads that hidden key
 * from the posted form, so an update needs the form rendered in edit mode first.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.Core.Business;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    /// <summary>
    /// Add/edit page for one article category. Parent_ID 0 marks a root category.
    /// </summary>
    public class articlecategory_edit : BasePage_Edit
    {
        private ArticleCategory category = new ArticleCategory();
        public ArticleCategoryInfo categoryInfo = new ArticleCategoryInfo();
        /// <summary>
        /// Set to 1 by Page_Load when the categoryID query value is not -1, and stays 0 for a new
        /// category.
        /// </summary>
        public int editMode = 0;	// 标记是添加还是修改
        int categoryID = 0;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DropDownList ddlCategories;
        protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected PRINENOR.Controls.TextBox txtCategoryName;
        protected System.Web.UI.WebControls.HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected PRINENOR.Controls.ValidationSummary ValidationSummary1;

        protected void Page_Load(object sender, EventArgs e)
        {

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))//act不为空
            {
                // Actions are lower-cased here, so any casing of "add" or "update" matches.
                act = act.ToLower();
                bool result = false;
                string msg = null;
                // This local hides the categoryID field inside the act branch and only receives
                // Add's out value.
                int categoryID = 0;

                switch (act)
                {
                    case "add":
                        result = Add(out categoryID, out msg);
                        break;
                    case "update":
                        result = Update(out msg);
                        break;
                    // An unknown act leaves result false, so this message reaches ResponseError
                    // below.
                    default:
                        msg = "未知的参数值：act=" + act;
                        break;
                }

                // Both branches return, so an act request never renders the form.
                if (result)
                {
                    ResponseOk();
                    return;
                }

                ResponseError(msg);
                return;
            }

            // -1 means no usable categoryID, which keeps the page in add mode.
            categoryID = context.GetIntFromQueryString("categoryID");
            if (categoryID != -1)
            {
                editMode = 1;
            }

            // The dropdown and fields are filled only on the first request, and postbacks skip
            // this block.
            if (!this.Page.IsPostBack)
            {
                // 加载根分类，及子级分类
                category.GetDropdownList(ddlCategories, "==根分类==", "0");

                if (editMode == 1)
                {
                    categoryInfo = category.GetEntity(categoryID);
                    // 判断是否已经记录是否为空
                    if (categoryInfo == null)
                    {
                        // Response.End stops the request here, so the code below never runs with a
                        // null record.
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    
                    // Add and Update store the name HTML-encoded, so it is decoded for the text
                    // box and encoded again on save.
                    txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);
                    try
                    {
                        ddlCategories.ClearSelection();
                        // A parent not present in the list throws on SelectedValue. It is
                        // swallowed and the list keeps no selection.
                        ddlCategories.SelectedValue = categoryInfo.Parent_ID.ToString();
                    }
                    catch { }
                    // Update parses this posted value as the key of the record to load.
                    hfKey.Value = categoryInfo.Category_ID.ToString();
                }
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="categoryID">[out]类型ID</param>
        /// <param name="errorInfo">[out]错误信息</param>
        /// <returns>是否添加成功</returns>
        private bool Add(out int categoryID, out string errorInfo)
        {
            // The out values get defaults first so every early return has them assigned, and
            // categoryID stays 0 unless category.Add sets it.
            categoryID = 0;
            errorInfo = string.Empty;
            categoryInfo = new ArticleCategoryInfo();
            try
            {
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                // The parent comes from the dropdown value. "0" makes the category a root.
                categoryInfo.Parent_ID = int.Parse(Request.Form["ddlCategories"]);

                // The check runs on the encoded name. A missing or non-numeric parent has already
                // thrown by this point and is reported by the catch below. Validation messages
                // carry an 01| prefix and exception messages do not.
                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|分类名称不能为空!";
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
                // Fields that are not on the form get fixed values for a new category: flag 1, an
                // empty English name and image, and order 0.
                categoryInfo.IsLastNode = 1;
                categoryInfo.Category_ENName = string.Empty;
                categoryInfo.Order_Index = 0;
                categoryInfo.Category_Image = string.Empty;

                string msg = null;
                // category.Add reports success and fills categoryID and msg through its ref
                // arguments.
                if (category.Add(categoryInfo, ref categoryID, ref msg))
                {
                    return true;
                }
                else
                {
                    errorInfo = msg;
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
        /// 更新数据
        /// </summary>
        /// <param name="errorInfo">[out]错误消息</param>
        /// <returns>是否更新成功</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // int.Parse sits outside any try, so a missing or non-numeric hfKey raises an
            // exception out of the page.
            int categoryID = int.Parse(Request.Form["hfKey"]);
            string categoryName = null;
            int parentID = 0;
            try
            {
                // The stored record is loaded at save time, so fields that are not on the form
                // keep their saved values.
                categoryInfo = category.GetEntity(categoryID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The old name and parent are captured before the form overwrites them, because
            // category.Update is passed both the old values and the new entity.
            categoryName = categoryInfo.Category_Name;
            parentID = categoryInfo.Parent_ID;

            try
            {
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                // As in Add, a missing or non-numeric parent value throws and is reported as a
                // validation failure.
                categoryInfo.Parent_ID = int.Parse(Request.Form["ddlCategories"]);

                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|分类名称不能为空!";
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
                string msg = null;
                // On failure, the msg from category.Update becomes the error that Page_Load passes
                // to ResponseError.
                if (category.Update(categoryInfo, parentID, categoryName, ref msg))
                {
                    return true;
                }
                else
                {
                    errorInfo = msg;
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
