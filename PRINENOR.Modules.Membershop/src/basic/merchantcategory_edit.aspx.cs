/*
 * Serves the add and edit form for a merchant category, which may sit under a parent category
 * chosen from a dropdown. An act query value routes a submission to Add or Update. These validate
 * the posted name and parent and pass a MerchantCategoryInfo to the MerchantCategory facade, and
 * the result returns through ResponseOk or ResponseError. Without act, a categoryCode in the query
 * string selects edit mode. First load fills the parent dropdown, then the stored category's
 * values and the hidden key that Update reads later.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 商品分类添加/编辑页
    /// </summary>
    public partial class merchantcategory_edit : BasePage_Edit
    {
        #region Facade对象

        private MerchantCategory category = new MerchantCategory();

        #endregion

        public MerchantCategoryInfo categoryInfo = new MerchantCategoryInfo();

        /// <summary>
        /// 1：修改 / 0：添加
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// 分类编码
        /// </summary>
        private string categoryCode;
        /// <summary>
        /// 页面加载
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that act values in any casing match the cases below.
                act = act.ToLower();

                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        isOk = Add(out errorInfo);
                        break;
                    case "update":
                        isOk = Update(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (isOk)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    // An unmatched act leaves errorInfo null, so the reply reports the unknown act
                    // value.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                    return;
                }
            }

            categoryCode = context.GetStringFromQueryString("categoryCode");
            // A non-empty categoryCode switches the page to edit mode. Otherwise an empty add form
            // is shown.
            if (!string.IsNullOrEmpty(categoryCode))
            {
                editMode = 1;
            }

            if (!this.Page.IsPostBack)
            {
                // The parent list is filled before any selection is applied. In edit mode the
                // stored parent is then picked from it.
                category.GetDropdownList(this.ddlCategories, "==根分类==", "", true, true);
                if (editMode == 1)
                {

                    this.categoryInfo = category.GetEntity(categoryCode);
                    // An empty code on the returned entity is read as "not found", and the
                    // response ends with that message.
                    if (string.IsNullOrEmpty(categoryInfo.Category_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    this.txtCategoryCode.Text = StringHelper.HtmlDecode(categoryInfo.Category_Code);
                    this.txtCategoryCode.Enabled = false;
                    this.txtCategoryName.Text = StringHelper.HtmlDecode(categoryInfo.Category_Name);
                    try
                    {
                        ddlCategories.ClearSelection();
                        // A parent code missing from the list makes SelectedValue throw. The empty
                        // catch leaves nothing selected instead of failing the page.
                        ddlCategories.SelectedValue = categoryInfo.Parent_Code;

                    }
                    catch { }

                    this.hfKey.Value = categoryInfo.Category_Code.ToString();
                }
            }
        }

        #region 添加记录
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <returns>成功：返回true；否则：返回false</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            this.categoryInfo = new MerchantCategoryInfo();
            try
            {
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                // The code is HTML-encoded like the name, and edit mode decodes it before display.
                // Only the name is checked for emptiness.
                categoryInfo.Category_Code = StringHelper.HtmlEncode(Request.Form["txtCategoryCode"]);
                // The parent code is stored as posted, without encoding.
                categoryInfo.Parent_Code = Request.Form["ddlCategories"];


                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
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

                // New categories are marked as not system-defined and given status "1".
                categoryInfo.Is_SysDefine = ((int)DictDataIsSysDefine.No).ToString("d");
                categoryInfo.Status = "1";
                string oldNodeStr = null;
                string errorTag = null;


                bool isOk = category.Add(categoryInfo, true, out oldNodeStr, out errorTag);

                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorTag;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 更新记录
        /// <summary>
        /// 编辑记录
        /// </summary>
        /// <returns>成功：返回true；否则：返回false</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // Holds the category code that first load wrote into hfKey.
            string RID = Request.Form["hfKey"];
            string oldCategoryName = null;
            string oldCategoryCode = null;
            string oldParentCode = null;
            try
            {
                this.categoryInfo = category.GetEntity(RID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // The old name and parent are captured before the posted values replace them, because
            // category.Update receives them beside the changed entity.
            oldCategoryName = categoryInfo.Category_Name;
            oldParentCode = categoryInfo.Parent_Code;

            try
            {

                // Only the name and parent are read from the form. The code is not read back, so
                // the stored code stays unchanged.
                categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                categoryInfo.Parent_Code = Request.Form["ddlCategories"];

                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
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
                string errorTag = null;

                bool isOk = category.Update(categoryInfo, oldCategoryName, oldCategoryCode, oldParentCode, out errorTag);

                if (isOk)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorTag;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion
    }
}
