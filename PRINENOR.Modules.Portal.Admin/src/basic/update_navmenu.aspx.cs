/*
 * Regenerates the static navigation include files. On act=update, Update makes four queries for
 * active menu items (PC or mobile, header or footer), binds each result to its repeater, renders
 * that repeater to HTML and writes it through CreateFile as header_nav.aspx or footer_nav.aspx
 * under /portal/include or /portal/mobile/include. While the PC footer repeater binds,
 * rpFooterNavMenuItems_ItemDataBound adds the friend links to its footer. The outcome is sent back
 * through ResponseOk or ResponseError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Portal.WebBase;

using PRINENOR.Modules.Portal.Core;
using PRINENOR.Modules.Portal.Core.Config;            //引入SystemConfig命名空间
using PRINENOR.Modules.Portal.Core.Business.Basic;    //引入NavMenuItem命名空间
using PRINENOR.Modules.Portal.Core.Business.CM;    //引入FriendlinkItem命名空间

using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.Modules.Portal.Admin.basic
{
    /// <summary>
    /// 更新导航菜单页面
    /// </summary>
    public partial class update_navmenu : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //扩展请求
            string strAct = Request.QueryString["act"];
            // A request without act returns nothing of its own, because the repeaters are bound
            // only inside Update.
            if (!string.IsNullOrEmpty(strAct))
            {
                bool blnResult = false;
                string strErrorInfo = null;

                // Matching is case-sensitive here, so "Update" falls through to the
                // unknown-parameter error.
                switch (strAct)
                {
                    case "update":
                        {
                            blnResult = this.Update(out strErrorInfo);
                            break;
                        }
                }

                if (blnResult)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(strErrorInfo))
                    {
                        strErrorInfo = "未知的参数值：act=" + strAct;
                    }
                    this.ResponseError(strErrorInfo);
                }

                return;
            }

        }

        #region methods

        /// <summary>
        /// 生成导航菜单文件
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Update(out string errorInfo)
        {            
            errorInfo = string.Empty;


            try
            {
                // One NavMenuItem instance serves all four queries.
                NavMenuItem bllNavMenuItems = new NavMenuItem();
                DataTable dtbNavMenuItems = null;

                //PC网站-顶部导航
                dtbNavMenuItems = bllNavMenuItems.GetDataList("Status='1' AND Site_Type='1' AND Item_Type='1'", "Order_Index ASC");
                this.rpHeaderNavMenuItems.DataSource = dtbNavMenuItems;
                // DataBind must come before RenderControl, or the rendered HTML would contain none
                // of the rows.
                this.rpHeaderNavMenuItems.DataBind();
                string strHtml_HeaderNavArea = new PRINENOR.Utils.Control().RenderControl(this.rpHeaderNavMenuItems);
                string strDirectory_HeaderNavArea = Server.MapPath("/portal/include");
                string strFilePath_HeaderNavArea = strDirectory_HeaderNavArea + @"\header_nav.aspx";
                // The files are written one after another. If a later step throws, the files
                // already written stay updated and the catch reports the exception.
                CreateFile(strDirectory_HeaderNavArea, strFilePath_HeaderNavArea, strHtml_HeaderNavArea);

                //PC网站-底部导航
                dtbNavMenuItems = bllNavMenuItems.GetDataList("Status='1' AND Site_Type='1' AND Item_Type='2'", "Order_Index ASC");
                this.rpFooterNavMenuItems.DataSource = dtbNavMenuItems;
                // DataBind raises ItemDataBound for each item including the footer, which is where
                // rpFooterNavMenuItems_ItemDataBound inserts the friend links before rendering.
                this.rpFooterNavMenuItems.DataBind();
                string strHtml_FooterNavArea = new PRINENOR.Utils.Control().RenderControl(this.rpFooterNavMenuItems);
                string strDirectory_FooterNavArea = Server.MapPath("/portal/include");
                string strFilePath_FooterNavArea = strDirectory_FooterNavArea + @"\footer_nav.aspx";
                CreateFile(strDirectory_FooterNavArea, strFilePath_FooterNavArea, strHtml_FooterNavArea);


                //mobile网站-顶部导航
                dtbNavMenuItems = bllNavMenuItems.GetDataList("Status='1' AND Site_Type='2' AND Item_Type='1'", "Order_Index ASC");
                this.rpMobileHeaderNavMenuItems.DataSource = dtbNavMenuItems;
                this.rpMobileHeaderNavMenuItems.DataBind();
                // The PC variables are reused for the mobile output; only the repeater and the
                // target folder change.
                strHtml_HeaderNavArea = new PRINENOR.Utils.Control().RenderControl(this.rpMobileHeaderNavMenuItems);
                strDirectory_HeaderNavArea = Server.MapPath("/portal/mobile/include");
                strFilePath_HeaderNavArea = strDirectory_HeaderNavArea + @"\header_nav.aspx";
                CreateFile(strDirectory_HeaderNavArea, strFilePath_HeaderNavArea, strHtml_HeaderNavArea);

                //mobile网站-底部导航
                dtbNavMenuItems = bllNavMenuItems.GetDataList("Status='1' AND Site_Type='2' AND Item_Type='2'", "Order_Index ASC");
                this.rpMobileFooterNavMenuItems.DataSource = dtbNavMenuItems;
                this.rpMobileFooterNavMenuItems.DataBind();
                strHtml_FooterNavArea = new PRINENOR.Utils.Control().RenderControl(this.rpMobileFooterNavMenuItems);
                strDirectory_FooterNavArea = Server.MapPath("/portal/mobile/include");
                strFilePath_FooterNavArea = strDirectory_FooterNavArea + @"\footer_nav.aspx";
                CreateFile(strDirectory_FooterNavArea, strFilePath_FooterNavArea, strHtml_FooterNavArea);


                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion


        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="filePath"></param>
        /// <param name="htmlCode"></param>
        private void CreateFile(string dir, string filePath, string htmlCode)
        {
            // The folder is created when it does not exist, so the first generation into a new
            // folder still succeeds.
            if (!FSHelper.DirectoryExists(dir))
            {
                FSHelper.CreateDirectory(dir);
            }

            FSHelper.WriteFile(filePath, htmlCode, "utf-8");
        }

        protected void rpFooterNavMenuItems_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Only the footer template is touched; header and data rows pass through unchanged.
            if (e.Item.ItemType == ListItemType.Footer)
            {

                Literal ltFriendLinks = (Literal)e.Item.FindControl("ltFriendLinks");

                // The null check lets a footer template without ltFriendLinks bind without any
                // error.
                if (ltFriendLinks != null)
                {
                    // Friend links are taken from Category_ID 1, in Order_Index order.
                    DataTable dtbFriendlinkItems = new FriendlinkItem().GetDataList("Category_ID=1", "Order_Index ASC");
                    List<string> arrFriendLinks = new List<string>();

                    //友情链接
                    foreach (DataRow drFriendlinkItems in dtbFriendlinkItems.Rows)
                    {
                        string strFriendlinkItemTitle = drFriendlinkItems["LinkItem_Name"].ToString();
                        string strFriendlinkItemUrl = drFriendlinkItems["LinkItem_URL"].ToString();

                        // The URL is attribute-encoded and the title HTML-encoded, so a quote or
                        // an angle bracket in stored data cannot break the generated tag.
                        string strFriendlinkItemHtml = "<a href='" + HttpUtility.HtmlAttributeEncode(strFriendlinkItemUrl) + "' target='_blank'>" + HttpUtility.HtmlEncode(strFriendlinkItemTitle) + "</a>";

                        arrFriendLinks.Add(strFriendlinkItemHtml);
                    }

                    // With no links, the Literal keeps whatever text its markup gives it.
                    if (arrFriendLinks.Count > 0)
                    {
                        // The links are joined with &nbsp;, so three links A, B and C render as
                        // A&nbsp;B&nbsp;C.
                        ltFriendLinks.Text = String.Join("&nbsp;", arrFriendLinks.ToArray());
                    }
                }
            }
        }
    }
}
