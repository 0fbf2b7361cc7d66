/*
 * Admin edit page for a single friend link. With act in the query string, it handles a posted add
 * or update, or clears the item's image, and reports the outcome. Without act, it fills the
 * category list and, in edit mode, loads the item into the form. Add stamps the creation date,
 * operator and released status. Update reloads the stored item by the hidden key and overwrites
 * only category, name, URL and image, so creation data and status stay as stored.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Business.CM;
using System.Data;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class friendlinkitem_edit : BasePage_Edit
    {
        public int editMode;   // 表示是要添加记录,还是修改记录
        public Core.Models.CM.FriendlinkItemInfo linkItemInfo = new Core.Models.CM.FriendlinkItemInfo();
        FriendlinkItem linkItem = new Core.Business.CM.FriendlinkItem();
        private int linkItemID;     // 要修改的记录ID

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool result = false;
                string errorInfo = null;
                // Unlike the category page, act is not lowercased here, so values must match
                // exactly, including the case of "deleteImage".
                switch (act)
                {
                    case "add":
                        result = Add(out errorInfo);
                        break;
                    case "update":
                        result = Update(out errorInfo);
                        break;
                    case "deleteImage":
                        // DeleteImage ends the response itself by redirect or Response.End, so on
                        // its normal paths the ResponseError below is not reached.
                        DeleteImage();
                        break;
                    default:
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
                return;
            }

            // -1 is treated as no ID given, which leaves the form in add mode.
            this.linkItemID = context.GetIntFromQueryString("linkItemID");
            if (this.linkItemID != -1)
            {
                editMode = 1;
            }

            if (!this.IsPostBack)
            {
                // Categories are bound before the edit branch because selecting a value below
                // needs the list items to exist.
                LoadCategories();

                if (editMode == 1)
                {
                    this.linkItemInfo = linkItem.GetEntity(this.linkItemID);
                    if ((this.linkItemInfo == null) || (this.linkItemInfo.LinkItem_ID == 0))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    try
                    {
                        this.ddlCategories.ClearSelection();
                        // Setting a value that is not in the list throws, for example when the
                        // stored category no longer exists; the empty catch then leaves no item
                        // selected.
                        this.ddlCategories.SelectedValue = linkItemInfo.Category_ID.ToString();
                    }
                    catch { }

                    // Only the name is decoded, because only the name is HTML-encoded on save; URL
                    // and image path are stored as entered.
                    txtLinkItemName.Text = StringHelper.HtmlDecode(this.linkItemInfo.LinkItem_Name);
                    txtLinkItemURL.Text = this.linkItemInfo.LinkItem_Url;
                    txtLinkItemImage.Text = this.linkItemInfo.LinkItem_Image;
                    hfKey.Value = this.linkItemInfo.LinkItem_ID.ToString();
                    lblFormTitle.Text = "编辑链接项";
                }
            }
        }

        private void LoadCategories()
        {
            FriendlinkCategory cateoryBLL = new FriendlinkCategory();
            // Fills the dropdown with category names as text and their IDs as values, sorted by
            // ID.
            DataTable dtbl = cateoryBLL.GetDataList("", "Category_ID ASC");
            this.ddlCategories.DataSource = dtbl;
            this.ddlCategories.DataTextField = "Category_Name";
            this.ddlCategories.DataValueField = "Category_ID";
            this.ddlCategories.DataBind();
        }

        #region 接收客户端直接数据提交

        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            this.linkItemInfo = new Core.Models.CM.FriendlinkItemInfo();

            #region 赋值及校验

            try
            {
                // A missing or non-numeric category value throws here, and the catch reports it as
                // a validation failure.
                this.linkItemInfo.Category_ID = int.Parse(Request.Form["ddlCategories"]);
                this.linkItemInfo.LinkItem_Name = StringHelper.HtmlEncode(Request.Form["txtLinkItemName"]);
                this.linkItemInfo.LinkItem_Url = Request.Form["txtLinkItemURL"];
                this.linkItemInfo.LinkItem_Image = Request.Form["txtLinkItemImage"];

                if (string.IsNullOrEmpty(this.linkItemInfo.LinkItem_Name))
                {
                    errorInfo = "01|[链接名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.linkItemInfo.LinkItem_Url))
                {
                    errorInfo = "01|[链接网址]该项不能为空!";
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
                // These fields are set only on add; Update leaves the stored values untouched.
                linkItemInfo.Create_Date = DateTime.Now;
                linkItemInfo.Create_Operator_Code = EmployeeID;
                linkItemInfo.Create_Operator_Name = EmployeeName;
                linkItemInfo.Status = PRINENOR.Modules.Portal.Core.Enums.Friendlink.Status.Released;

                string cause = null;
                added = this.linkItem.Add(this.linkItemInfo, ref cause);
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
            try
            {
                // A missing or non-numeric key throws here and is reported as a failure to load
                // the source data.
                this.linkItemInfo = linkItem.GetEntity(int.Parse(idValue));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            string curStatus = linkItemInfo.Status;

            #region 赋值及校验

            try
            {
                this.linkItemInfo.Category_ID = int.Parse(Request.Form["ddlCategories"]);
                this.linkItemInfo.LinkItem_Name = StringHelper.HtmlEncode(Request.Form["txtLinkItemName"]);
                this.linkItemInfo.LinkItem_Url = Request.Form["txtLinkItemURL"];
                this.linkItemInfo.LinkItem_Image = Request.Form["txtLinkItemImage"];
                if (string.IsNullOrEmpty(this.linkItemInfo.LinkItem_Name))
                {
                    errorInfo = "01|[链接名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(this.linkItemInfo.LinkItem_Url))
                {
                    errorInfo = "01|[链接网址]该项不能为空!";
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
                // The entity passed on still carries the creation data and status loaded from
                // storage.
                updated = this.linkItem.Update(this.linkItemInfo, ref cause);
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

        private void DeleteImage()
        {
            int linkItemID = 0;
            try
            {
                // The ID comes from keyID; if it does not parse, the message is written and
                // Response.End stops the page.
                linkItemID = int.Parse(Request.QueryString["keyID"]);
            }
            catch (Exception)
            {
                Response.Write("参数[linkItemID]的值无效！");
                Response.End();
            }
            try
            {
                string errorInfo = null;
                // The stored image field is cleared only after ClearResources succeeds. The
                // redirect back with linkItemID then reloads the form in edit mode.
                if (linkItem.ClearResources(linkItemID, ref errorInfo))
                {
                    linkItem.UpdateImage(linkItemID.ToString(), string.Empty); // 清除图片信息
                    Response.Redirect(Request.CurrentExecutionFilePath + "?linkItemID=" + linkItemID, true);
                }
                else
                {
                    Response.Write(errorInfo);
                    Response.End();
                }
            }
            catch (System.Threading.ThreadAbortException) { }
            catch (System.Exception ex)
            {
                Response.Write("删除失败：" + ex.Message);
                Response.End();
            }
        }

        #endregion
    }
}
