/*
 * Builds a two-level admin menu from the current user's privilege nodes. LoadMenu fills
 * dtbAllNodePrivs and binds its top-level rows (ParentID 0) to rpPrivsLevel0. The attached handler
 * reads that same table to render each node's children as one <ul> per distinct GroupNum and
 * writes the result into the item's literal. Every child list item carries a data-icon attribute
 * taken from its Icon column, with a default image name when that column is empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dalrora.UPMS.API;
using PRINENOR.FX.WebBase;
using System.Text;

namespace PRINENOR.FX.Web.entry
{
    /// <summary>
    /// 系统主菜单
    /// </summary>
    public partial class frame_s_v2 : BasePage_Admin
    {
        public DataTable dtbModules;    // 用户所属模块
        public DataTable dtbAllNodePrivs;   // 用户全部权限节点

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                LoadMenu();
            }
        }


        /// <summary>
        /// 载入菜单
        /// </summary>
        private void LoadMenu()
        {
            // 二级菜单
            // 获取该用户登录后导航菜单上应显示的所有节点
            dtbAllNodePrivs
                = Privilege.GetUserPrivilegesOfNode(UserID);

            // 一级菜单
            DataRow[] drs = dtbAllNodePrivs.Select("ParentID=0");
            // With no top-level nodes the repeater is never bound, and the menu renders empty.
            if (drs != null && drs.Length > 0)
            {
                DataTable dtbOneLevel = drs.CopyToDataTable();
                // The handler is attached just before DataBind so that it fires for every
                // top-level row.
                rpPrivsLevel0.ItemDataBound += new RepeaterItemEventHandler(rpPrivsLevel0_ItemDataBound);
                rpPrivsLevel0.DataSource = dtbOneLevel;
                rpPrivsLevel0.DataBind();                
            }
        }

        // 一级模块项数据绑定事件
        protected void rpPrivsLevel0_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView drv = (DataRowView)e.Item.DataItem;
                int privID = Convert.ToInt32(drv["PrivilegeID"]);
                // This runs inside the DataBind in LoadMenu, so dtbAllNodePrivs is already loaded.
                DataRow[] drs = dtbAllNodePrivs.Select("ParentID=" + privID.ToString());
                StringBuilder sbd = new StringBuilder();
                List<string> strList = new List<string>();
                if (drs != null && drs.Length > 0)
                {
                    // 提取不同分组号
                    foreach (DataRow dr in drs)
                    {
                        // Distinct group numbers are collected in first-seen order. For example,
                        // children in groups 3, 1, 3 yield ["3","1"], so the group 3 list comes
                        // first.
                        string strGroupNum = dr["GroupNum"].ToString();
                        if (!strList.Contains(strGroupNum))
                        {
                            strList.Add(strGroupNum);
                        }
                    }

                    // 根据分组号排序列
                    foreach (string str in strList)
                    {
                        sbd.Append("<ul>");
                        // Quotes in the group value are doubled to suit DataTable filter syntax,
                        // and the filter compares GroupNum as a string.
                        DataRow[] drss =drs.CopyToDataTable().Select("GroupNum='"+str.Replace("'", "''")+"'");
                        foreach(DataRow dr in drss)
                        {
                            string fun = dr["PrivilegeDesc"].ToString();
                            string subtitle = dr["PrivilegeName"].ToString();
                            string funUrl = dr["DefaultPageURL"].ToString();
                            string iconCode = dr["Icon"].ToString();
                            // An empty Icon value, including a DBNull, which ToString turns into
                            // an empty string, takes the else branch.
                            if (!string.IsNullOrEmpty(iconCode))
                            {
                                sbd.Append("<li data-icon=\"" + iconCode + "\" onclick=\"javascript:openWindow('" + fun + "','" + funUrl + "');\"><a>" + subtitle + "</a></li>");
                            }
                            else
                            {
                                // The default icon name replaces a missing one, so every item
                                // still has a data-icon value.
                                sbd.Append("<li data-icon=\"menu_icon_common.png\" onclick=\"javascript:openWindow('" + fun + "','" + funUrl + "');\"><a>" + subtitle + "</a></li>");
                            }
                        }
                        sbd.Append("</ul>");
                    }


                    // The literal is written only when the node has children; nodes without
                    // children keep the template's content.
                    Literal l=(Literal)e.Item.FindControl("literalSubPrivs");
                    l.Text = sbd.ToString();
                }
            }
        }

        public string SetPriv0Class(int index)
        {
            if (index == 0)
            {
                return " selected";
            }
            return "";
        }
        /// <summary>
        /// A null or empty icon maps to " icon-member"; otherwise the icon is returned with a
        /// leading space so it can be appended to an existing class list.
        /// </summary>
        public string SetPrivIcon(string icon)
        {
            if (string.IsNullOrEmpty(icon))
            {
                return " icon-member";
            }
            return " "+icon;
        }
    }
}
