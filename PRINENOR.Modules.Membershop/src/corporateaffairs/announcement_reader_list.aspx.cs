/*
 * Lists the readers of one announcement, picked by the rid query value, on a list page that its
 * base class drives through the Act override and the RpMainData repeater. Page_Load checks rid on
 * every request. On first load only, it also clears SqlCondition and sets IfSearch. A later PageTo
 * action fetches the reader rows for masterID, binds them, and returns the repeater's rendered
 * markup in result.
 */
using System;
using System.Web;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Models;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.CorporateAffairs;
using PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs;
using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.Membershop.corporateaffairs
{
    public class announcement_reader_list : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Announcement key from the rid query value. It is set at the start of every request so
        /// that LoadMainData has it when Act runs.
        /// </summary>
        private int masterID;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Repeater rpMain;

        private void Page_Load(object sender, EventArgs e)
        {
            masterID = this.context.GetIntFromQueryString("rid");
            // This page treats -1 as a missing or invalid rid. The response is ended here, so
            // nothing below runs without a key.
            if (masterID == -1)
            {
                Response.Write("参数bookid的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // This runs only on the first load; postbacks skip the reset of SqlCondition and
                // IfSearch.
                this.SqlCondition = "";

                //默认始终是搜索
                this.IfSearch = true;
            }
        }

        #region 绑定数据
        /// <summary>
        /// On an exception it returns false instead of throwing and stores the message in result.
        /// Act then stops, and that message stays as the action's output.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                DataTable dt = this.announcement.GetReaderDataList(this.masterID);
                
                //绑定数据
                BindData(dt);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行操作
        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="actName">操作名</param>
        /// <param name="customArg">参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":
                    {
                        if (!LoadMainData())
                        {
                            return;
                        }
                        // Renders the freshly bound repeater to a string, and that string becomes
                        // the result of the PageTo action.
                        result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    }
                    break;
                default:
                    // Other actions expect customArg as ids$pagesize, e.g. "3,7$20" gives ids
                    // "3,7" and pagesize "20". A customArg with no '$' makes index [1] throw.
                    string pagesize = customArg.Split('$')[1];
                    string ids = customArg.Split('$')[0];
                    // An empty ids part ends the response with a message prefixed ERROR|.
                    if (ids.Length == 0)
                    {
                        Response.Write("ERROR|参数[ids]的长度为0!");
                        Response.End();
                    }
                    string[] idArray = ids.Split(',');
                    break;
            }
        }
        #endregion  

        #region 数据源控件
        /// <summary>
        /// Hands rpMain to the base class as the repeater it works with.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }
        #endregion

        /// <summary>
        /// Business object that LoadMainData uses to fetch the reader rows for masterID.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement announcement = new PRINENOR.Modules.Membershop.Core.Business.CorporateAffairs.Announcement();
    }
}
