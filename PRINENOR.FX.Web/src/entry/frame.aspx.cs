/*
 * Builds the admin main menu on first load from the current user's modules and privilege nodes.
 * LoadMenu binds the module table to two repeaters and, between the two binds, fills
 * dtbAllNodePrivs, which the nested ItemDataBound handlers read. For each module row,
 * rpModules2_ItemDataBound puts that module's top-level nodes (ParentID 0) into an inner repeater.
 * rpPrivsLevel0_ItemDataBound then puts each node's children into a third level. SetModuleClass
 * and SetPriv0Class add an extra CSS class to the first item only.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.FX.WebBase;
using Dalrora.UPMS.API;

namespace PRINENOR.FX.Web.entry
{
    /// <summary>
    /// 系统主菜单
    /// </summary>
    public partial class frame : BasePage_Admin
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
            // 首菜单
            dtbModules = Privilege.GetUserModules(UserID);
            rpModules.DataSource = dtbModules;
            rpModules.DataBind();

            // 二级菜单
            // 获取该用户登录后导航菜单上应显示的所有节点
            dtbAllNodePrivs
                = Privilege.GetUserPrivilegesOfNode(UserID);

            // 一级菜单
            rpModules2.DataSource = dtbModules;
            // This bind fires rpModules2_ItemDataBound once per module, so it must come after
            // dtbAllNodePrivs is loaded; otherwise that handler's Select would run on a null
            // table.
            rpModules2.DataBind();
        }

        protected void rpModules2_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Header, footer and separator items carry no data row, so only data items are
            // handled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater level0Repeater = (Repeater)e.Item.FindControl("rpPrivsLevel0");
                DataRowView drv = (DataRowView)e.Item.DataItem;
                int moduleID = Convert.ToInt32(drv["ModuleID"]);
                DataRow[] drs = dtbAllNodePrivs.Select("ParentID=0 and ModuleID=" + moduleID.ToString());

                if (drs != null && drs.Length > 0)
                {
                    DataTable level0Privs = drs.CopyToDataTable();
                    // The next-level handler is attached before DataBind so that it runs for every
                    // row of this inner repeater; a module with no top-level nodes leaves the
                    // repeater unbound.
                    level0Repeater.ItemDataBound += new RepeaterItemEventHandler(rpPrivsLevel0_ItemDataBound);
                    level0Repeater.DataSource = level0Privs;
                    level0Repeater.DataBind();
                }
            }
        }

        protected void rpPrivsLevel0_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Repeater level1Repeater = (Repeater)e.Item.FindControl("rpPrivsLevel1");
                DataRowView drv = (DataRowView)e.Item.DataItem;
                int privID = Convert.ToInt32(drv["PrivilegeID"]);
                // Children are matched by ParentID alone, with no ModuleID filter. An empty result
                // leaves the inner repeater unbound.
                DataRow[] drs = dtbAllNodePrivs.Select("ParentID=" + privID.ToString());

                if (drs != null && drs.Length > 0)
                {
                    DataTable level1Privs = drs.CopyToDataTable();
                    level1Repeater.DataSource = level1Privs;
                    level1Repeater.DataBind();
                }
            }
        }

        /// <summary>
        /// 设置样式
        /// </summary>
        public string SetModuleClass(int index)
        {
            // For example, SetModuleClass(0) returns " currentTopestMenuContent", and its leading
            // space lets the markup append it to an existing class list. Any other index returns
            // an empty string.
            if (index == 0)
            {
                return " currentTopestMenuContent";
            }
            return "";
        }

        public string SetPriv0Class(int index)
        {
            if (index == 0)
            {
                return " selected";
            }
            return "";
        }
    }
}
