/*
 * Lists the ads of one ad zone in a paged repeater, ordered by Order_Index, and serves the calls
 * that reorder or delete them. A request with an act query value is answered in Page_Load, which
 * returns before any zone is loaded. Otherwise zoneID must be valid, and on the first GET the zone
 * is checked and SqlCondition and RdCnt are set for the base pager. Paging and delete calls then
 * arrive through the Act override, which reads that condition through LoadMainData.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;
using PRINENOR.Modules.Portal.WebBase;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class ad_editlist : BasePage_EditList_Pager_NoFresh
    {
        AdZone adZone = new AdZone();
        Ad ad = new Ad();

        private int zoneID;
        /// <summary>
        /// Filled from zoneID on the first GET only; on postbacks and act requests it stays the
        /// blank instance created here.
        /// </summary>
        public AdZoneInfo zoneInfo = new AdZoneInfo(); //当前广告位详情

        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool actSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    case "updateOrderIndex":
                        actSuccess = UpdateOrderIndex(out errorInfo);
                        break;
                }
                if (actSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
                return;
            }
            else
            {
                // A zoneID that GetIntFromQueryString returns as -1 is rejected, and Response.End
                // stops the request there.
                zoneID = context.GetIntFromQueryString("zoneID");
                if (zoneID == -1)
                {
                    Response.Write("参数[zoneID]的值无效！");
                    Response.End();
                }
            }

            if (!Page.IsPostBack)
            {
                //当前广告位详情
                zoneInfo = adZone.GetEntity(zoneID);
                // A missing zone comes back as null or with Zone_ID 0, and both end the request
                // with a message.
                if (zoneInfo == null || zoneInfo.Zone_ID == 0)
                {
                    Response.Write("参数ZoneID为" + zoneID.ToString() + "的广告不存在！");
                    Response.End();
                }

                LoadAdZones();

                SaveCurrentPageIndex(hfCurrPage);

                this.IfSearch = false;
                // zoneID is an int, so only its digits reach the SQL condition, e.g. "Zone_ID=7";
                // RdCnt below is the pager's total row count under that same condition.
                this.SqlCondition = "Zone_ID=" + zoneID.ToString();

                this.RdCnt = ad.GetDataListCnt(this.SqlCondition);
            }
        }
        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <param name="currPage"></param>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // Rows are shown by their stored Order_Index, the value UpdateOrderIndex writes,
                // so a saved order appears the next time the list is loaded.
                string orderString = "Order_Index ASC";
                DataTable dt = ad.GetDataList(currPage, PageSize, this.SqlCondition, orderString);
                BindDataAndPager(currPage, dt);
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes to result and false is returned, so Act returns
                // without replacing it with rendered HTML.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region PageTo||CompletedPageTo
            if (actName == "PageTo" ||
                actName == "CompletePageTo")
            {
                // CompletePageTo recounts rows first so the pager reflects adds or deletes; PageTo
                // reuses the stored RdCnt.
                if (actName == "CompletePageTo")
                    this.RdCnt = ad.GetDataListCnt(this.SqlCondition);
                if (!LoadMainData(int.Parse(pageIndex)))
                    return;
                // The repeater's rendered HTML becomes the result returned for the paging call.
                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            #endregion
            // customArg carries the selected ids before the '$'. For example, "12$x" gives value
            // "12".
            string id = customArg.Split('$')[1];
            string value = customArg.Split('$')[0];
            if (value.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] keyIds = value.Split(',');
            string errorInfo = string.Empty;

            if (actName.Equals("Del"))
            {
                // Only one id may be deleted per call. "12,15" splits into two keys and is refused
                // before Delete runs.
                if (keyIds.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    errorInfo = null;
                    // value is parsed as the single id. A non-numeric value throws and is reported
                    // through the catch below.
                    bool deleted = ad.Delete(int.Parse(value), ref errorInfo);
                    if (!deleted)
                    {
                        this.result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        this.result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    this.result = "删除失败：" + ex.Message;
                }
            }
        }
        /// <summary>
        /// 更新列表排序索引值
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {
                #region 获取数据

                var itemIDArr = Request.Form["txtItemID"];
                var oIndexArr = Request.Form["txtOrderIndex"];
                // Both fields arrive as comma-separated lists matched by position: the i-th order
                // index belongs to the i-th item id. If either field is absent, Split throws and
                // the method returns false with the message.
                var ids = itemIDArr.Split(','); //当前页显示的全部记录
                var orderIndexs = oIndexArr.Split(',');

                if (ids.Length > 0)
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        var itemID = ids[i];
                        var orderIndexInput = "0";
                        try
                        {
                            // A shorter order list leaves the default "0". Ids "3,5,7" with orders
                            // "1,2" store 1, 2 and 0. A non-numeric id or index makes int.Parse
                            // throw and stops the loop, and rows already updated keep their new
                            // values.
                            orderIndexInput = orderIndexs[i];
                        }
                        catch { }
                        ad.UpdateOrderIndex(int.Parse(itemID), int.Parse(orderIndexInput));
                    }
                }

                #endregion

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
        }

        protected void ddlAdZones_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Forwards to btnSearch_Click so a drop-down change takes the same path as the search
            // button.
            this.btnSearch_Click(sender, e);
        }

        private void LoadAdZones()
        {
        }

        protected override Repeater RpMainData
        {
            // Exposes rpMain to the base pager class as its main data repeater.
            get { return this.rpMain; }
        }
    }
}
