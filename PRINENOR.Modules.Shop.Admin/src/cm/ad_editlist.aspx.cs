/*
 * Lists the ads of one zone with paging and handles reorder and delete requests. Page_Load first
 * checks an act query value; for updateOrderIndex it saves the posted order values and answers at
 * once. Otherwise it requires a valid zoneID and checks that the zone exists. On first load it
 * also stores the zone filter and the record count in the base page's state. The Act override then
 * serves page changes by rendering the repeater, and handles single-row deletes against that same
 * filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.Shop.Core.Business.CM;
using PRINENOR.Modules.Shop.Core.Models.CM;
using PRINENOR.Modules.Shop.Core.Config;

namespace PRINENOR.Modules.Shop.Admin.cm
{
    public partial class ad_editlist : PRINENOR.Modules.Shop.WebBase.BasePage_EditList_Pager_NoFresh
    {

        #region 页面基本设置

        public AdZoneInfo zoneInfo = new AdZoneInfo();
        AdZone bll_AdZone = new AdZone();
        Ad bll_Ad = new Ad();

        private int zoneID;

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            // A request carrying act is answered and returned here, so none of the zone checks or
            // list setup below run for it.
            if (!string.IsNullOrEmpty(act))
            {
                bool success = false;
                string errorInfo = null;
                switch (act)
                {
                    case "updateOrderIndex":
                        success = UpdateOrderIndex(out errorInfo);
                        break;
                    default:
                        errorInfo = "未知的参数值：act=" + act;
                        break;
                }

                if (success)
                {
                    ResponseOk();
                    return;
                }

                ResponseError(errorInfo);
                return;
            }

            zoneID = context.GetIntFromQueryString("zoneID");
            // A result of -1 is treated as a missing or invalid zoneID; Response.End stops the
            // request so nothing below runs.
            if (zoneID == -1)
            {
                Response.Write("参数[zoneID]的值无效！");
                Response.End();
            }

            if (!IsPostBack)
            {
                zoneInfo = bll_AdZone.GetEntity(zoneID);
                // A zone whose Zone_ID is 0 is treated as not found, the same as null.
                if (zoneInfo == null || zoneInfo.Zone_ID == 0)
                {
                    Response.Write("参数ZoneID为" + zoneID + "的广告不存在！");
                    Response.End();
                }

                LoadAdZones();

                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;

                #region 绑定广告列表

                // The condition is built from the parsed integer, not raw query text; RdCnt then
                // holds the matching row count.
                SqlCondition = "Zone_ID=" + zoneID.ToString();

                RdCnt = bll_Ad.GetDataListCnt(SqlCondition);

                #endregion

            }
        }

        #region 绑定数据



        /// <summary>
        /// Fetches one page of the current filter ordered by Order_Index ascending and binds it
        /// with the pager; on an exception it puts the message in result and returns false.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderBy = "Order_Index ASC";
                DataTable dt = bll_Ad.GetDataList(currPage, PageSize, SqlCondition, orderBy);

                BindDataAndPager(currPage, dt);
            }
            catch (Exception e)
            {
                result = "绑定数据时发生异常：" + e.Message;
                return false;
            }

            return true;
        }


        #endregion

        #region 执行控制层处理（PageTo、CompletePageTo、Del）

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo recounts the rows before loading, so the count reflects rows
                // added or removed since Page_Load stored it.
                if (actName == "CompletePageTo")
                {
                    RdCnt = bll_Ad.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                // result receives the rendered HTML of the repeater.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                #region 取得要操作的记录的ID值

                string[] arrID;
                // customArg is expected as ids$content; without a '$' the [1] index below throws.
                string customArgHeader = customArg.Split('$')[0];
                if (customArgHeader.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string customArgContent = customArg.Split('$')[1];

                arrID = customArgHeader.Split(',');

                #endregion

                if (actName == "Del")
                {
                    // Only one ID is allowed, so the whole header is that ID and is converted
                    // directly below.
                    if (arrID.Length > 1)
                    {
                        result = "每次只能选中一项进行删除！";
                        return;
                    }

                    try
                    {
                        string errorInfo = null;
                        // Delete reports failure through its return value and errorInfo; thrown
                        // exceptions are caught below and reported the same way.
                        if (!bll_Ad.Delete(Convert.ToInt32(customArgHeader), ref errorInfo))
                        {
                            result = "删除失败：" + errorInfo;
                            return;
                        }
                        else
                        {
                            result = "删除成功！";
                        }
                    }
                    catch (Exception e)
                    {
                        result = "删除失败：" + e.Message;
                    }
                }
            }
        }

        #endregion

        #region 更新广告排序

        /// <summary>
        /// Pairs the comma-separated ids and order values posted in the form by position and
        /// updates each ad; any exception, such as a missing field or a non-numeric entry, makes it
        /// return false with the message.
        /// </summary>
        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                string ids = Request.Form["txtItemID"];
                string indexs = Request.Form["txtOrderIndex"];
                string[] arrIds = ids.Split(',');
                string[] arrIndexs = indexs.Split(',');

                string index, id;
                // Split always returns at least one element, so an empty ids string gives one
                // empty id whose int.Parse throws.
                if (arrIds.Length > 0)
                {
                    for (int i = 0; i < arrIds.Length; i++)
                    {
                        id = arrIds[i];
                        index = "0";
                        try
                        {
                            // Missing order values fall back to 0: ids "5,8,9" with indexes "1,2"
                            // give 5→1, 8→2 and 9→0.
                            index = arrIndexs[i];
                        }
                        catch { }

                        // If a later pair throws, updates already issued for earlier pairs are not
                        // undone here.
                        bll_Ad.UpdateOrderIndex(int.Parse(id), int.Parse(index));
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                errorInfo = "执行处理时发生异常：" + e.Message;
                return false;
            }
        }

        #endregion

        #region Event Handlers


        public void btnSearch_Click(object sender, EventArgs e)
        {

        }

        protected void ddlAdZones_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        #endregion

        #region  加载广告区域下拉列表

        private void LoadAdZones()
        {

        }

        #endregion

        /// <summary>
        /// Supplies rpMain as the repeater the base class works with.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
    }
}
