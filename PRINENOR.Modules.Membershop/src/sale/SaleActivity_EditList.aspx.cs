/*
 * Lists sale activities for either the current shop or the global scope, with query-string
 * filters, paging and bulk enable/disable. Page_Load runs on every request and sets hfShopCode
 * from the "range" parameter, which Act later uses to limit status changes to that scope. On first
 * load it fills the dropdowns, builds SqlCondition from the filters and stores the record count.
 * Act answers paging requests by rendering the repeater into result, and handles Enable/Disable
 * one id at a time. Search and dropdown changes redirect with the filters in the query string, so
 * every filter is applied by Page_Load.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.OleDb;
using System.Data.SqlClient;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Utils;
using PRINENOR.FX.Log;

using System.Web.UI.WebControls;

using PRINENOR.Modules.Membershop.Core.Models.Sale.Activity;
using PRINENOR.Modules.Membershop.Core.Business.Sale.Activity;

using static PRINENOR.Modules.Membershop.Core.Enums.SaleActivity;
namespace PRINENOR.Modules.Membershop.sale
{
    public partial class saleactivity_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// btnSearch_Click treats a keyword box that still holds this placeholder text as an empty
        /// search.
        /// </summary>
        public string keywords_ToolTip = "在此输入营销活动名称关键词";

        /// <summary>
        /// One instance serves the count, the page query, the entity lookup and the status updates.
        /// </summary>
        SaleActivity activity = new SaleActivity();

        private void Page_Load(object sender, EventArgs e)
        {

            // This runs outside the IsPostBack check, so hfShopCode is set again on postbacks
            // before Act compares shop codes against it.
            string range = Request.QueryString["range"];

            // Only the exact value "1" selects the current shop; any other value, or none, selects
            // the global scope.
            if (!string.IsNullOrEmpty(range)
                    && range.ToLower() == "1")
            {
                 hfShopCode.Value = this.ShopCode;
            }
            else
            {
                // "000" is the shop code this page uses for global activities; without the global
                // privilege the response is ended here, and no list is built.
                hfShopCode.Value = "000";
               // 检查用户权限
               bool hasGlobalDataPrivs = Dalrora.UPMS.API.Privilege.HasGlobalDataPrivs(this.UserID);
               if (!hasGlobalDataPrivs)
               {
                   Response.Write("您没有管理全局营销活动的权限！");
                   Response.End();
               }
            }

            if (!Page.IsPostBack)
            {
                // 加载活动类型的下拉列表数据项
                this.LoadBizTypeItems();
                // 加载活动状态的下拉列表数据项
                this.LoadStatusItems();

                // 保存当前页的索引 
                base.SaveCurrentPageIndex(this.hfCurrPage);

                // 组装SQL查询语句
                this.IfSearch = false;
                // Every filter is appended with AND to this shop clause. For example, range
                // absent, keywords "abc" and status 1 give: Shop_Code='000' AND Activity_Name LIKE
                // N'%abc%' AND Status='1'.
                base.SqlCondition = "Shop_Code='" + this.hfShopCode.Value + "'";

                // 设置查询条件： 关键字
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords))
                {
                    // The N prefix makes the literal Unicode so that Chinese names match, and
                    // EscapeSqlLiteral doubles any quotes that remain after filtering.
                    this.SqlCondition += " AND Activity_Name LIKE N'%" + EscapeSqlLiteral(keywords) + "%'";
                    this.txtKeyWords.Text = keywords;

                    this.IfSearch = true;
                }

                // A value of -1 is treated as "filter not given" for status, biztype and isvalid
                // alike.
                int status = this.context.GetIntFromQueryString("status");
                // 检查状态
                if (status != -1)
                {
                    this.SqlCondition += " AND Status='" + status + "'";
                    this.IfSearch = true;

                    // 绑定回选
                    try
                    {
                        this.ddlStatus.ClearSelection();
                        // FindByValue returns null when no item matches, and the empty catch
                        // swallows the resulting exception, so the filter still applies without a
                        // reselected item.
                        this.ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }

                // 检查活动类型
                int bizType = this.context.GetIntFromQueryString("biztype");
                if (bizType != -1)
                {
                    this.SqlCondition += " AND Biz_Type=" + bizType;
                    this.IfSearch = true;

                    // 绑定回选
                    try
                    {
                        this.ddlBizType.ClearSelection();
                        this.ddlBizType.Items.FindByValue(bizType.ToString()).Selected = true;
                    }
                    catch { }
                }

                // 检查是否生效
                int isvalid = this.context.GetIntFromQueryString("isvalid");
                if (isvalid != -1)
                {
                    // A fixed yyyy-MM-dd format with the invariant culture keeps the date text the
                    // same whatever the server culture is.
                    string today = DateTime.Today.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    // 当前有效的营销活动
                    if (isvalid == 1)
                    {
                        // Both ends are inclusive, so an activity whose End_Date is today still
                        // counts as valid.
                        this.SqlCondition += @" AND (Begin_Date<='" + today + @"' AND End_Date>='" + today + "')";
                    }
                    // 当前无效的营销活动
                    else if (isvalid == 2)
                    {
                        // Any isvalid value other than 1 or 2 adds no date clause but still sets
                        // IfSearch.
                        this.SqlCondition += " AND (Begin_Date>'" + today + @"' OR End_Date<'" + today + "')";
                    }

                    this.IfSearch = true;

                    // 绑定回选
                    try
                    {
                        this.ddlIsValid.ClearSelection();
                        this.ddlIsValid.Items.FindByValue(isvalid.ToString()).Selected = true;
                    }
                    catch { }
                }

                // 记录总数
                base.RdCnt = this.activity.GetDataListCnt(this.SqlCondition);
            }
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubling single quotes keeps the value inside its SQL literal; O'Brien becomes
            // O''Brien.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// The list is sorted by Activity_Code cast to int, so "10" comes before "9" in descending
        /// order rather than after it. On any exception the message goes into result and false is
        /// returned, so Act sends nothing rendered.
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            try
            {
                // 排序条件
                string orderBy = "cast(Activity_Code as int) DESC";

                // 读取活动列表
                DataTable data = this.activity.GetDataList(currPage, this.PageSize, this.SqlCondition, orderBy);

                // 绑定数据项
                base.BindDataAndPager(currPage, data);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行异步操作
        /// </summary>
        /// <param name="actName">操作名称</param>
        /// <param name="customArg">操作参数</param>
        /// <param name="pageIndex">分页页码</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {

            #region 绑定数据

            // PageTo reuses the existing RdCnt; CompletePageTo counts the records again before
            // loading the page.
            if (actName == "PageTo" || actName == "CompletePageTo") //仅做翻页时不重新检索记录数。
            {
                // 重新计算分页参数
                if (actName == "CompletePageTo")
                {
                    base.RdCnt = this.activity.GetDataListCnt(this.SqlCondition);
                }

                // int.Parse throws if pageIndex is not numeric.
                if (false == this.LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                else
                {
                    // On success result holds the repeater's rendered HTML.
                    this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                    return;
                }
            }

            #endregion

            // customArg must have the form "ids$shopCode" with ids separated by commas;
            // "12,15$000" gives ids "12,15". Without a '$' the index [1] throws.
            string ids = customArg.Split('$')[0];
            string shopCode = customArg.Split('$')[1];
            // The "ERROR|" prefix marks the failure, and Response.End stops the request here.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idlist = ids.Split(',');

            if (actName == "Del")
            {
                // Deletion is refused for every id; nothing is changed.
                result = "营销活动不允许删除！";
            }
            else if (actName == "Enable")
            {
                // Each id adds exactly one to actCount or to errCount, so the two always sum to
                // idlist.Length in the message.
                int actCount = 0;
                int errCount = 0;
                foreach (string id in idlist)
                {
                    // An activity outside the current scope counts as a failure. Any exception,
                    // such as one from a lookup that finds nothing, also counts as a failure
                    // instead of aborting the loop.
                    try
                    {
                        // 只能变更当前列表范围（本店或全局）的活动
                        if (this.activity.GetEntity(id).Shop_Code != this.hfShopCode.Value)
                        {
                            errCount++;
                            continue;
                        }
                        // The status is passed as the decimal string of DictDataStatus.Enabled.
                        bool ok = this.activity.UpdateStatus(id, ((int)DictDataStatus.Enabled).ToString("d"));
                        if (!ok)
                        {
                            errCount++;
                        }
                        else
                        {
                            actCount++;
                        }
                    }
                    catch (Exception)
                    {
                        errCount++;
                    }
                }

                result = "操作完毕！共选中 " + idlist.Length.ToString() + " 条记录，更新成功 " + actCount.ToString() + " 条，失败 " + errCount.ToString() + " 条！";
            }
            else if (actName == "Disable")
            {
                int actCount = 0;
                int errCount = 0;
                // Same per-id scope check and counting as Enable, only with the disabled status.
                foreach (string id in idlist)
                {
                    try
                    {
                        // 只能变更当前列表范围（本店或全局）的活动
                        if (this.activity.GetEntity(id).Shop_Code != this.hfShopCode.Value)
                        {
                            errCount++;
                            continue;
                        }
                        // The status is passed as the decimal string of DictDataStatus.Disabled.
                        bool ok = this.activity.UpdateStatus(id, ((int)DictDataStatus.Disabled).ToString("d"));
                        if (!ok)
                        {
                            errCount++;
                        }
                        else
                        {
                            actCount++;
                        }
                    }
                    catch (Exception)
                    {
                        errCount++;
                    }
                }

                result = "操作完毕！共选中 " + idlist.Length.ToString() + " 条记录，更新成功 " + actCount.ToString() + " 条，失败 " + errCount.ToString() + " 条！";
            }

        }

        #region 事件模型

        public void btnSearch_Click(object sender, EventArgs e)
        {
            string bizType = this.ddlBizType.SelectedValue;
            string isValid = this.ddlIsValid.SelectedValue;
            // Placeholder text is sent as an empty keyword.
            string keywords = (txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim());
            string status = this.ddlStatus.SelectedValue;

            // Only keywords is URL-encoded; the other values come from dropdown item values built
            // from enum numbers or the empty prompt item.
            string qs = "biztype=" + bizType + "&isvalid=" + isValid + "&keywords=" + System.Web.HttpUtility.UrlEncode(keywords) + "&status=" + status;
            //加上pagesize参数
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                // pagesize is carried over only if the current request already has it.
                qs += "&pagesize=" + Request.QueryString["pagesize"];
            }

            // Passing true ends the current response, so the filters take effect on the new GET
            // through Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qs, true);
        }

        protected void ddlBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change in any dropdown runs the same redirect as the search button, with all three
            // dropdowns read at once.
            this.btnSearch_Click(sender, e);
        }

        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }

        protected void ddlIsValid_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnSearch_Click(sender, e);
        }
        #endregion



        /// <summary>
        /// 加载活动类型下拉列表项
        /// </summary>
        public void LoadBizTypeItems()
        {
            this.ddlBizType.Items.Clear();
            // The empty-valued prompt item lets the user select "no filter" for this field.
            this.ddlBizType.Items.Add(new ListItem("活动类型", ""));
            var lst = Enum.GetValues(typeof(BizType));
            ListItem lstItem;
            // Item values are the enum's numeric strings, the same form Page_Load looks up with
            // FindByValue when it reselects the filter.
            foreach (int type in lst)
            {
                lstItem = new ListItem(Membershop.Core.Enums.SaleActivityConverter.BizTypeConverter.Convert_Value_ToText(type.ToString()), type.ToString());
                this.ddlBizType.Items.Add(lstItem);
            }
        }

        /// <summary>
        /// 加载活动状态下拉列表项
        /// </summary>
        public void LoadStatusItems()
        {
            this.ddlStatus.Items.Clear();
            this.ddlStatus.Items.Add(new ListItem("活动状态", ""));
            // Same pattern as LoadBizTypeItems, over StrategyStatus.
            var lst = Enum.GetValues(typeof(StrategyStatus));
            ListItem lstItem;
            foreach (int type in lst)
            {
                lstItem = new ListItem(Membershop.Core.Enums.SaleActivityConverter.StrategyStatusConverter.Convert_Value_ToText(type.ToString()), type.ToString());
                this.ddlStatus.Items.Add(lstItem);
            }
        }

        protected string ShowActIcon(string key, string status)
        {
            // Only the Enabled status gets the disable link; every other status gets the enable
            // link, which calls senable with the same key.
            if (status == ((int)StrategyStatus.Enabled).ToString("d"))
            {
                return "<a href=\"#\" onclick=\"javascript:sdisable('" + key + "');\"><img src=\"/admin/icons/disable.png\" alt=\"停用\"/>  </a>";
            }
            else
            {
                return "<a href=\"#\" onclick=\"javascript:senable('" + key + "');\"><img src=\"/admin/icons/enable.png\" alt=\"启用\"/>  </a>";
            }
        }

        protected override Repeater RpMainData
        {
            // Gives the base pager class the repeater it binds and renders.
            get { return this.rpMain; }
        }
    }
}
