/*
 * Edits a single ad zone category name, serving both the form display and its save requests. A GET
 * with categoryID loads the record into the text box and keeps its ID in hfKey. A request with
 * act=add or act=update reads the posted form directly, checks the name, calls AdZoneCategory.Add
 * or Update, and answers through ResponseOk or ResponseError before any display logic runs. This
 * page HTML-encodes names when saving and decodes them for display.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Portal.Core.Models.CM;

using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    /// <summary>
    /// adzonecategory_edit 的摘要说明。
    /// </summary>
    public partial class adzonecategory_edit : PRINENOR.Modules.Portal.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Stays 0 for a new record and becomes 1 when a categoryID is given.
        /// </summary>
        public int editMode;
        public AdZoneCategoryInfo categoryInfo = new AdZoneCategoryInfo();
        private int categoryID;

        private AdZoneCategory category = new AdZoneCategory();

        protected void Page_Load(object sender, EventArgs e)
        {
            // 检索参数合法性校验
            // -------------------------
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                #region act不为空的请求

                // Lowercased so act=Update and act=update take the same branch.
                act = act.ToLower();

                bool isSuccess = false;
                string errorInfo = null;

                switch (act)
                {
                    case "add":
                        isSuccess = Add(out errorInfo);
                        break;
                    case "update":
                        isSuccess = Update(out errorInfo);
                        break;
                }

                if (isSuccess)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;

                    // Failures carry the message set by Add or Update, for example the 01|
                    // prefixed text for an empty name.
                    ResponseError(errorInfo);
                    return;
                }

                #endregion
            }

            // The code treats -1 as no categoryID in the query string, which leaves the page in
            // add mode.
            categoryID = context.GetIntFromQueryString("categoryID");

            if (categoryID != -1)
            {
                editMode = 1;
            }

            // Only the first GET in edit mode loads the record, so postbacks keep what the user
            // typed. An absent record, or one with Category_ID 0, ends the response with a
            // message.
            if (!Page.IsPostBack && editMode == 1)
            {
                categoryInfo = category.GetEntity(categoryID);

                if ((categoryInfo == null) || (categoryInfo.Category_ID == 0))
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }

                // 分类
                this.txtCategoryName.Text = PRINENOR.Utils.StringHelper.HtmlDecode(categoryInfo.Category_Name);

                // The ID goes into hfKey because Update reads the key from the posted form, not
                // from the query string.
                hfKey.Value = categoryInfo.Category_ID.ToString();
            }
        }

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <returns></returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            categoryInfo = new AdZoneCategoryInfo();

            try
            {
                #region 目录信息

                // 分类名称

                categoryInfo.Category_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                // The check runs on the encoded value; empty text fails it and returns the 01|
                // prefixed message.
                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }


                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string errDesc = null;
                // When Add refuses, it gives its reason through errDesc, which becomes errorInfo.
                // An exception is turned into a message rather than escaping.
                bool isSucess = category.Add(categoryInfo, ref errDesc);

                if (isSucess)
                    return true;
                else
                {
                    errorInfo = errDesc;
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
        /// 更新记录
        /// </summary>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // int.Parse sits outside the try blocks, so a missing or non-numeric hfKey raises out
            // of Update instead of setting errorInfo.
            int oldCategoryID = int.Parse(Request.Form["hfKey"]);

            string oldCategoryName = null;

            try
            {
                categoryInfo = category.GetEntity(oldCategoryID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            // Keeps the stored name before the posted one overwrites it, so Update receives both
            // the old and the new name.
            oldCategoryName = categoryInfo.Category_Name;

            try
            {
                #region 目录信息

                // 分类名称
                categoryInfo.Category_Name = PRINENOR.Utils.StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                if (string.IsNullOrEmpty(categoryInfo.Category_Name))
                {
                    errorInfo = "01|[分类名称]该项不能为空!";
                    return false;
                }

                #endregion
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string errDesc = null;
                // Result handling matches Add: errDesc when the update is refused, prefixed
                // exception text otherwise.
                bool isSucess = category.Update(categoryInfo, oldCategoryName, ref errDesc);

                if (isSucess)
                    return true;
                else
                {
                    errorInfo = errDesc;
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
