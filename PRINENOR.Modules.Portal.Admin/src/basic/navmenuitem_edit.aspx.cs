/*
 * Serves as both the add/update form for a navigation menu item and the endpoint its posts are
 * sent to. With an "act" query value, Page_Load runs Add or Update, answers through ResponseOk or
 * ResponseError, and returns before any form loading. Without it, the first load fills the three
 * drop-downs; if an RID is given, it also fetches that record into the controls and stores its key
 * in hfKey, which Update later reads back. Add and Update read the same fields by control name
 * from the posted form and apply the same rules.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class navmenuitem_edit : BasePage_Edit
    {
        /// <summary>
        /// 0==添加，1==更新
        /// </summary>
        public int editMode = 0;
        /// <summary>
        /// Replaced by the fetched record on an edit load, and by a new or re-read entity inside
        /// Add and Update.
        /// </summary>
        public Core.Models.Basic.NavMenuItemInfo navMenuItemInfo = new Core.Models.Basic.NavMenuItemInfo();
        private Core.Business.Basic.NavMenuItem navMenuItem = new Core.Business.Basic.NavMenuItem();
        /// <summary>
        /// A value of -1 is treated as no record to edit.
        /// </summary>
        private int RID;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            #region 添加或更新操作

            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool actSuccess = false;
                string errorInfo = null;
                // The match is exact and case-sensitive, so "act=Add" falls to default and is
                // reported as an unknown value.
                switch (act)
                {
                    #region 添加
                    case "add":
                        actSuccess = Add(out errorInfo);
                        break;
                    #endregion
                    #region 更新
                    case "update":
                        actSuccess = Update(out errorInfo);
                        break;
                    #endregion
                    default:
                        break;
                }
                if (actSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    // The default branch leaves errorInfo null, so a message naming the act is
                    // built here; a failed Add or Update keeps the message it returned.
                    if (act != "add" && act != "update")
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                // Stops the normal page load so only the action response is written.
                return;
            }
            #endregion

            //*取出表单中需要的参数
            this.RID = context.GetIntFromQueryString("RID");
            if (RID != -1)
            {
                editMode = 1;
            }
            // Controls are filled only on the first request; each Load method appends items, so
            // calling it again would duplicate entries.
            if (!IsPostBack)
            {
                this.LoadSiteTypeItems();
                this.LoadItemTypeItems();
                this.LoadOpenTypeItems();
                if (editMode == 1)
                {
                    navMenuItemInfo = navMenuItem.GetEntity(RID);
                    // A RID of 0 is treated like a missing record, and Response.End stops the rest
                    // of the page from running.
                    if (navMenuItemInfo == null || navMenuItemInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    #region 赋值控件

                    // Setting SelectedValue to a value that is not in the list throws; the empty
                    // catch leaves the list with no selection instead of failing the page.
                    try
                    {
                        ddlSiteType.ClearSelection();
                        ddlSiteType.SelectedValue = navMenuItemInfo.Site_Type.ToString();
                    }
                    catch { }

                    try
                    {
                        ddlItemType.ClearSelection();
                        ddlItemType.SelectedValue = navMenuItemInfo.Item_Type.ToString();
                    }
                    catch { }

                    // The name is stored HTML-encoded by Add and Update, so it is decoded here;
                    // for example, "A&B" is stored as "A&amp;B" and shown again as "A&B".
                    txtMenuItemName.Text = StringHelper.HtmlDecode(navMenuItemInfo.Item_Name);
                    txtMenuItemLink.Text = navMenuItemInfo.Item_Link;
                    txtMenuItemIcon.Text = navMenuItemInfo.Item_Icon;

                    try
                    {
                        ddlOpenType.ClearSelection();
                        ddlOpenType.SelectedValue = navMenuItemInfo.Open_Type.ToString();
                    }
                    catch { }
                    // The hidden field carries the key into Update, which reads it from the posted
                    // form rather than from the query string.
                    hfKey.Value = navMenuItemInfo.RID.ToString();
                    #endregion

                }
            }
        }



        #region 添加
        //添加一条新的记录
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // A fresh entity is used, so no values from an earlier load carry into the new record.
            navMenuItemInfo = new Core.Models.Basic.NavMenuItemInfo();

            #region 数据赋值及校验
            try
            {
                navMenuItemInfo.Site_Type = Request.Form["ddlSiteType"];
                navMenuItemInfo.Item_Type = Request.Form["ddlItemType"];
                navMenuItemInfo.Item_Name = StringHelper.HtmlEncode(Request.Form["txtMenuItemName"]);
                navMenuItemInfo.Item_Link = Request.Form["txtMenuItemLink"];
                navMenuItemInfo.Item_Icon = Request.Form["txtMenuItemIcon"];
                navMenuItemInfo.Open_Type = Request.Form["ddlOpenType"];

                // A site type of "2" overrides whatever open type was posted, forcing it to "2";
                // Update applies the same rule.
                if (navMenuItemInfo.Site_Type == "2")
                {
                    navMenuItemInfo.Open_Type = "2";
                }

                if (string.IsNullOrEmpty(navMenuItemInfo.Item_Name))
                {
                    errorInfo = "01|[菜单名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(navMenuItemInfo.Item_Link))
                {
                    errorInfo = "01|[链接网址]该项不能为空!";
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }
            #endregion

            #region 执行添加

            try
            {
                // New items are always stored with Status "1"; Update never sets Status, so it
                // keeps its stored value.
                navMenuItemInfo.Status = "1";
                string addError = null;
                // The business layer reports failure through the return value and its message
                // through the ref string, and that message is passed straight to the caller.
                bool added = navMenuItem.Add(navMenuItemInfo, ref addError);
                if (added)
                {
                    return true;
                }
                else
                {
                    errorInfo = addError;
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行添加时发生异常：" + e.Message;
                return false;
            }
            #endregion

        }
        #endregion

        #region 更新
        //修改数据
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // int.Parse throws if hfKey is missing or not numeric; the catch below reports this as
            // a failure to read the source data.
            string primaryKey = Request.Form["hfKey"];

            #region 读取源数据
            try
            {
                // The stored record is loaded first, so fields that are not on the form keep their
                // saved values when it is written back.
                navMenuItemInfo = navMenuItem.GetEntity(int.Parse(primaryKey));
            }
            catch (Exception e)
            {
                errorInfo = "获取源数据失败：" + e.Message;
                return false;
            }
            #endregion

            #region 数据赋值及校验
            // If GetEntity returned null, the first assignment throws and is reported as a
            // field-assignment failure.
            try
            {
                navMenuItemInfo.Site_Type = Request.Form["ddlSiteType"];
                navMenuItemInfo.Item_Type = Request.Form["ddlItemType"];
                navMenuItemInfo.Item_Name = StringHelper.HtmlEncode(Request.Form["txtMenuItemName"]);
                navMenuItemInfo.Item_Link = Request.Form["txtMenuItemLink"];
                navMenuItemInfo.Item_Icon = Request.Form["txtMenuItemIcon"];
                navMenuItemInfo.Open_Type = Request.Form["ddlOpenType"];

                if (navMenuItemInfo.Site_Type == "2")
                {
                    navMenuItemInfo.Open_Type = "2";
                }

                if (string.IsNullOrEmpty(navMenuItemInfo.Item_Name))
                {
                    errorInfo = "01|[菜单名称]该项不能为空!";
                    return false;
                }
                if (string.IsNullOrEmpty(navMenuItemInfo.Item_Link))
                {
                    errorInfo = "01|[链接网址]该项不能为空!";
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "数据赋值及校验失败：" + e.Message;
                return false;
            }
            #endregion

            #region 执行更新
            try
            {
                string errInfo = null;
                bool updated = navMenuItem.Update(navMenuItemInfo, ref errInfo);
                if (updated)
                {
                    return true;
                }
                else
                {
                    errorInfo = errInfo;
                    return false;
                }
            }
            catch (Exception e)
            {
                errorInfo = "执行更新时发生异常：" + e.Message;
                return false;
            }
            #endregion
        }




        #endregion

        //绑定下拉菜单的方法
        public void LoadSiteTypeItems()
        {
            // Each value from the list becomes the item value, and its display text comes from the
            // matching converter; the other two Load methods follow the same pattern for their
            // lists.
            System.Collections.Generic.List<string> list = PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.SiteType.GetList();
            foreach (string data in list)
            {
                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(Core.Enums.NavMenuItem.Converter.SiteTypeConverter.Convert_Value_ToText(data), data);
                ddlSiteType.Items.Add(item);
            }
        }

        //绑定下拉菜单的方法
        public void LoadItemTypeItems()
        {
            System.Collections.Generic.List<string> list = PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.ItemType.GetList();
            foreach (string data in list)
            {
                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(Core.Enums.NavMenuItem.Converter.ItemTypeConverter.Convert_Value_ToText(data), data);
                ddlItemType.Items.Add(item);
            }
        }

        //绑定下拉菜单的方法
        public void LoadOpenTypeItems()
        {
            System.Collections.Generic.List<string> list = PRINENOR.Modules.Portal.Core.Enums.NavMenuItem.OpenType.GetList();
            foreach (string data in list)
            {
                System.Web.UI.WebControls.ListItem item = new System.Web.UI.WebControls.ListItem(Core.Enums.NavMenuItem.Converter.OpenTypeConverter.Convert_Value_ToText(data), data);
                ddlOpenType.Items.Add(item);
            }
        }


    }
}
