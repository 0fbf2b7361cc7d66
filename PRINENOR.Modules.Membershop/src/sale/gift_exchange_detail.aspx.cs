/*
 * Shows the gift lines of one exchange record, selected by masterid, as a single unpaged list.
 * Page_Load rejects a masterid of -1, and on the first GET it leaves SqlCondition empty and sets
 * IfSearch. Act with "PageTo" then calls LoadMainData, which fetches the rows for that master ID
 * in ascending RID order and binds them, and the rendered repeater becomes the result.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Sale;

namespace PRINENOR.Modules.Membershop.sale
{
    /// <summary>
    /// 兑换礼包的详情
    /// </summary>
    public partial class gift_exchange_detail : BasePage_EditList_NoFresh
    {
        private int masterID;

        PRINENOR.Modules.Membershop.Core.Business.Sale.GiftExchange giftExchange = new PRINENOR.Modules.Membershop.Core.Business.Sale.GiftExchange();

        /// <summary>
        /// 页面加载
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            this.masterID = context.GetIntFromQueryString("masterid");

            // A value of -1 is treated as invalid; Response.End stops the request before anything
            // is loaded.
            if (masterID == -1)
            {
                Response.Write("参数masterID的值无效！");
                Response.End();
            }

            if (!Page.IsPostBack)
            {
                //根据请求进行数据加载和页面展示
                SqlCondition = "";
                IfSearch = true;
            }
        }

        /// <summary>
        /// 加载表格数据
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                string orderBy = "RID ASC";

                // Rows are chosen by the master ID together with the empty SqlCondition set in
                // Page_Load.
                var dtMain = giftExchange.GetGiftDataList(masterID, SqlCondition, orderBy);
                BindData(dtMain);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")//分页
            {
                // pageIndex is ignored: every PageTo call loads and renders the full list, and on
                // failure result keeps the error text.
                if (!LoadMainData()) { return; }
                result = new Control().RenderControl(this.rpMain);
                return;
            }

            //单条数据删除
            string cmd = customArg.Split('$')[1];
            // customArg has the form "ids$command"; the line above throws when it holds no '$'.
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArray = ids.Split(',');
        }

        /// <summary>
        /// 要显示数据的Repeater
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return this.rpMain; }
        }
    }//cls_end
}
