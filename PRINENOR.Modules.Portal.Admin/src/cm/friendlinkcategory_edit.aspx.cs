/*
 * Admin edit page for a friend-link category, working in two modes. When the query string carries
 * act, the request is a direct client submission. Add or update reads the posted name field,
 * HTML-encodes it, rejects it if empty and passes the entity to the business object, and the
 * outcome goes back through ResponseOk or ResponseError. Without act, the page renders a form: a
 * categoryID in the query switches it to edit mode, and the first load fills the name box and the
 * hidden key that a later update reads back from the posted form.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class friendlinkcategory_edit : BasePage_Edit
    {
        /// <summary>
        /// 0, the default, means add and 1 means edit; the value becomes 1 only when the query
        /// string carries a categoryID.
        /// </summary>
        public int editMode;   // 表示是要添加记录,还是修改记录
        public Core.Models.CM.FriendlinkCategoryInfo categoryInfo = new Core.Models.CM.FriendlinkCategoryInfo();
        FriendlinkCategory category = new Core.Business.CM.FriendlinkCategory();
        private int categoryID;     // 要修改的记录ID

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // act is lowercased, so "Add" and "ADD" reach the same branch.
                act = act.ToLower();
                bool result = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        result = Add(out errorInfo);
                        break;
                    case "update":
                        result = Update(out errorInfo);
                        break;
                    default:
                        // An unknown act value leaves result false, so this message goes out
                        // through ResponseError.
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }
                if (result == true)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errorInfo);
                }
                // The return keeps a submission from falling through into the form-rendering code
                // below.
                return;
            }

            // -1 is treated as no ID given, which leaves the page in add mode.
            this.categoryID = context.GetIntFromQueryString("categoryID");
            if (this.categoryID != -1)
            {
                editMode = 1;
            }

            if (!this.IsPostBack)
            {
                if (editMode == 1)
                {
                    this.categoryInfo = category.GetEntity(this.categoryID);
                    // A null entity or one with ID 0 counts as missing, and Response.End stops the
                    // page before the form is filled.
                    if ((this.categoryInfo == null) || (this.categoryInfo.Category_ID == 0))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // The name is stored HTML-encoded, so it is decoded for display here and
                    // encoded again when saved.
                    txtCategoryName.Text = StringHelper.HtmlDecode(this.categoryInfo.Category_Name);
                    // The hidden field carries the ID into the posted form, where Update reads it
                    // back as hfKey.
                    hfKey.Value = this.categoryInfo.Category_ID.ToString();
                }
            }
        }

        #region 接收客户端直接数据提交

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            this.categoryInfo = new Core.Models.CM.FriendlinkCategoryInfo();

            #region 赋值及校验

            try
            {
                this.categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                // The empty check runs on the encoded value, so a blank name is rejected before
                // anything reaches the business layer.
                if (string.IsNullOrEmpty(this.categoryInfo.Category_Name))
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

            #endregion

            bool added;
            try
            {
                string cause = null;
                // When the business layer refuses, it reports the reason through cause, and that
                // reason becomes the error text.
                added = this.category.Add(this.categoryInfo, ref cause);
                if (!added)
                {
                    errorInfo = cause;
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

            string idValue = Request.Form["hfKey"];
            int consultTypeID = int.Parse(idValue);
            string oldData = null;
            try
            {
                this.categoryInfo = category.GetEntity(consultTypeID);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The stored name is kept before the form value overwrites it, because the business
            // Update receives both the new entity and this old name.
            oldData = this.categoryInfo.Category_Name;

            #region 赋值及校验

            try
            {
                this.categoryInfo.Category_Name = StringHelper.HtmlEncode(Request.Form["txtCategoryName"]);
                if (string.IsNullOrEmpty(this.categoryInfo.Category_Name))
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

            #endregion

            bool updated;
            try
            {
                string cause = null;
                // A false result passes the business layer's reason through unchanged; only
                // exceptions get the prefixed message below.
                updated = this.category.Update(this.categoryInfo, oldData, ref cause);
                if (!updated)
                {
                    errorInfo = cause;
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

        #endregion
    }
}
