/*
 * Shows the gift lines of one gift exchange record, picked by masterid in the query string,
 * without paging. Page_Load rejects an invalid masterid and clears SqlCondition on first load.
 * Rows are loaded and rendered only when the base class calls Act with "PageTo", which returns the
 * repeater's HTML in result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;

namespace PRINENOR.Modules.ObneVel.sale
{
    public class gift_exchange_detail : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Read from the query string on every request, including postbacks, so Act has it
        /// available.
        /// </summary>
        private int masterID;
        GiftExchange giftExchange = new GiftExchange();

        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater myRepeater;
        
        /// <summary>
        /// 页面装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //处理主键ID
            masterID = context.GetIntFromQueryString("masterid");
            // -1 is treated as invalid and ends the response with a plain message.
            if (masterID==-1)
            {
                Response.Write("参数masterID的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                // No extra filter: the gift list is limited only by masterID.
                this.SqlCondition = "";
                this.IfSearch = true;
            }
        }

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                // Lines come back in ascending RID order.
                string orderCondition = "RID ASC";
                DataTable dt 
                = giftExchange.GetGiftDataList(masterID,this.SqlCondition, orderCondition);
                // BindData binds every returned row at once, with no pager.
                BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="actName">操作名</param>
        /// <param name="customArg">自定义参数</param>
        /// <param name="pageIndex">页索引，PageTo以外的操作都为0</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            
            if (actName == "PageTo")
            {
                // pageIndex is ignored; each PageTo call reloads the full list for masterID.
                if (!LoadMainData())
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);
            }
            else
            {
                //参数分解
                string paramIds = customArg.Split('$')[1];
                // Same ids$params convention: a customArg without '$' makes the [1] read throw,
                // and an empty id part ends the response with ERROR|.
                string idsArg = customArg.Split('$')[0];

                //主键ID
                if (idsArg.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
            }
        }      

        /// <summary>
        /// 主表记录列表
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base class the repeater it binds rows to.
            get { return this.myRepeater; }
        }

    }
}
