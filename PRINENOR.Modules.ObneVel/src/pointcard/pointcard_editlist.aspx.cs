/*
 * Lists point cards with paging and status and type filters, and handles delete, enable and
 * disable actions on selected rows. On the first request, Page_Load builds SqlCondition from the
 * query string and counts the matching rows into RdCnt. Later page and action requests arrive
 * through the Act override, which reuses that condition to fetch a page or change records and
 * reports back through result. Searching redirects to the same page with the filter values in the
 * query string, so Page_Load rebuilds the filter each time.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Controls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.FX.Log;
using Dalrora.UPMS.API;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Model;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategyConverter;
using PRINENOR.Modules.ObneVel.Core.Business.Sale;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.pointcard
{
    public partial class pointcard_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Business object shared by counting, paging and the row actions.
        /// </summary>
        Core.Business.PointCard.PointCard pointCard = new Core.Business.PointCard.PointCard();

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                //加载下拉列表
                LoadStatusItems();
                LoadPointCardTypeItems();

                //保存查询之前的页码(用于返回时显示原先页码)
                base.SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                // 1>0 is always true, so each filter below can simply append an AND clause.
                SqlCondition = "1>0";

                //获取查询条件
                if (Request.QueryString["issearch"] == null)
                {
                    string initStatus = Core.Enums.PointCardStatus.Enabled.ToString("d");
                    SqlCondition += " AND Status='" + initStatus + "'";
                    IfSearch = true;

                    // FindByValue returns null for an unknown value; the empty catch then leaves
                    // the selection unchanged.
                    try
                    {
                        this.ddlStatus.ClearSelection();
                        this.ddlStatus.Items.FindByValue(initStatus).Selected = true;
                    }
                    catch { }
                }
                else
                {
                    string keywords = Request.QueryString["keywords"];
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        // Single quotes are doubled, so a keyword like a'b stays inside the SQL
                        // string literal.
                        SqlCondition += " AND PointCard_Name LIKE '%" + keywords.Replace("'", "''") + "%'";
                        txtKeyWords.Text = keywords;
                        IfSearch = true;
                    }

                    // -1 is treated as no status given.
                    int status = context.GetIntFromQueryString("status");
                    if (status != -1)
                    {
                        SqlCondition += " AND Status='" + status + "'";
                        IfSearch = true;
                        try
                        {
                            this.ddlStatus.ClearSelection();
                            this.ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                        }
                        catch { }
                    }

                    int cardtypeValue = context.GetIntFromQueryString("cardtype");
                    // The type number is turned back into text, or into an empty string when it is
                    // -1.
                    string cardtype = cardtypeValue != -1 ? cardtypeValue.ToString() : string.Empty;
                    if (!string.IsNullOrEmpty(cardtype))
                    {
                        SqlCondition += " AND PointCard_Type='" + cardtype + "'";
                        IfSearch = true;
                        try
                        {
                            this.ddlPointCardType.ClearSelection();
                            this.ddlPointCardType.Items.FindByValue(cardtype).Selected = true;
                        }
                        catch { }
                    }
                }

                //获得总记录数
                RdCnt = pointCard.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 根据currPage从数据库获取相应数据填充EditList & 绑定相关数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string orderFld = "PointCard_ID ASC";
                // On SQL2000, IDs are cast to int so they sort as numbers, for example 9 before
                // 10; as text, 10 would come before 9.
                if (DBConfig.DBVersion == DBVersion.SQL2000)
                {
                    orderFld = "cast(PointCard_ID as int) ASC";
                }

                // Fetches only the rows of currPage, PageSize rows per page, under the saved
                // filter.
                DataTable emDt = pointCard.GetDataList(currPage, PageSize, SqlCondition, orderFld);
                base.BindDataAndPager(currPage, emDt);//父类方法用来绑定数据到列表和分页器
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message goes into result, and Act stops without rendering.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// For row actions, customArg has the form ids$order with the ids comma-separated; PageTo
        /// and CompletePageTo use only pageIndex.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //act='(PageTo,CompletePageTo)'时必须有的参数
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //CompletePageTo时重新获取总记录数
                if (actName == "CompletePageTo")
                {
                    // Only CompletePageTo recounts, so a plain PageTo uses the count from the
                    // first load.
                    RdCnt = pointCard.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex))) { return; }//列表绑定

                // The repeater's rendered HTML becomes the reply.
                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);//输出数据

                return;
            }

            //默认排序的值
            string order = customArg.Split('$')[1];

            //得到所有选中项ID字符串，如"id1,id2,…,idn"的字符串
            string ids = customArg.Split('$')[0];
            // An empty id list writes an ERROR reply and ends the response.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ArrId = ids.Split(',');
            string successIds = string.Empty;//更改排序时成功的ids

            #region del
            if (actName == "Del")
            {
                // Delete accepts one card at a time; with more than one selected, nothing is
                // deleted.
                if (ArrId.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string info = null;
                    if (!pointCard.Delete(ids, out info))
                    {
                        result = "删除失败：" + info;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                }
            }
            #endregion

            #region Enable
            else if (actName == "Enable")
            {
                int succCnt = 0, failCnt = 0;
                // Each id is updated on its own; a false return or an exception counts as a
                // failure and the loop goes on. Example: 3 ids with one failure report 3 selected,
                // 2 succeeded and 1 failed.
                foreach (string id in ArrId)
                {
                    try
                    {
                        if (!pointCard.UpdateStatus(id, Core.Enums.PointCardStatus.Enabled.ToString("d")))
                        {
                            failCnt++;
                        }
                        else
                        {
                            succCnt++;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt++;
                    }
                }
                result = "操作完毕！共选中 " + ArrId.Length + " 条记录，更新成功 " + succCnt + " 条，失败 " + failCnt + " 条！";
                return;
            }
            #endregion

            #region Disable
            else if (actName == "Disable")
            {
                int succCnt = 0, failCnt = 0;
                foreach (string id in ArrId)
                {
                    try
                    {
                        // Same counting as Enable, but each card is set to Disabled.
                        if (!pointCard.UpdateStatus(id, Core.Enums.PointCardStatus.Disabled.ToString("d")))
                        {
                            failCnt++;
                        }
                        else
                        {
                            succCnt++;
                        }
                    }
                    catch (Exception)
                    {
                        failCnt++;
                    }
                }
                result = "操作完毕！共选中 " + ArrId.Length + " 条记录，更新成功 " + succCnt + " 条，失败 " + failCnt + " 条！";
                return;
            }
            #endregion
        }

        #region 查询
        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Text equal to keywords_ToolTip is treated as no keyword.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip) ? "" : txtKeyWords.Text.Trim();
            string ddlStatus_Value = ddlStatus.SelectedValue;
            string ddlcardtype = ddlPointCardType.SelectedValue;

            // issearch=1 makes Page_Load skip the default enabled filter; the keywords are
            // URL-encoded, while the list values are sent as they are.
            string reUrl = "keywords=" + Server.UrlEncode(keywords) + "&status=" + ddlStatus_Value + "&cardtype=" + ddlcardtype + "&issearch=1";

            // The page size is carried over when one was given.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                reUrl += "&pagesize=" + Request.QueryString["pagesize"];
            }

            Response.Redirect(Request.CurrentExecutionFilePath + "?" + reUrl, true);
        }
        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing a filter list runs the search at once.
            btnSearch_Click(sender, e);
        }
        protected void ddlPointCardType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        #endregion


        public void LoadStatusItems()
        {
            // An item with an empty value comes before the enum values.
            this.ddlStatus.Items.Add(new System.Web.UI.WebControls.ListItem("状态", ""));
            Array statusArr = System.Enum.GetValues(typeof(Core.Enums.PointCardStatus));
            System.Web.UI.WebControls.ListItem li;
            foreach (int i in statusArr)
            {
                // Each item's value is the enum number as text, matching the ToString("d") values
                // used in the filters, and its label comes from the converter.
                li = new System.Web.UI.WebControls.ListItem(Core.Enums.PointCardStatusConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlStatus.Items.Add(li);
            }

        }

        public void LoadPointCardTypeItems()
        {
            this.ddlPointCardType.Items.Add(new System.Web.UI.WebControls.ListItem("卡类型", ""));
            Array statusArr = System.Enum.GetValues(typeof(Core.Enums.PointCardType));
            System.Web.UI.WebControls.ListItem li;
            foreach (int i in statusArr)
            {
                li = new System.Web.UI.WebControls.ListItem(Core.Enums.PointCardTypeConverter.Convert_Value_ToText(i.ToString()), i.ToString());
                this.ddlPointCardType.Items.Add(li);
            }
        }

        /// <summary>
        /// Tells the base class which repeater to bind and render.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return this.myRepeater; } }

    }
}
