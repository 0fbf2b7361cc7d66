/*
 * Lists sale strategies within one scope, with filtering, paging, and bulk enabling or disabling.
 * Page_Load picks the scope from the range query, either the current shop or global code "000",
 * where global scope requires the global-data privilege, and stores it in hfShopCode. On the first
 * request it also builds SqlCondition from the query-string filters and counts the matches into
 * RdCnt. Later paging and bulk requests arrive through the Act override, which reuses SqlCondition
 * and renders myRepeater after LoadMainData binds a page. The filter controls never query
 * directly: btnSearch_Click and the dropdown handlers turn their values into a query string and
 * redirect, so filters always come from the URL.
 */
using System;
using System.Globalization;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy;
using Dalrora.UPMS.API;
using PRINENOR.Modules.ObneVel.Core.Enums;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategyConverter;
using PRINENOR.Modules.ObneVel.WebBase;
using System.Web.UI.WebControls;
using static PRINENOR.Modules.ObneVel.Core.Enums.SaleStrategy;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using PRINENOR.FX.WebBase;

using PRINENOR.Controls;

using SaleStrategy = PRINENOR.Modules.ObneVel.Core.Business.Sale.Strategy.SaleStrategy;
namespace PRINENOR.Modules.ObneVel.sale
{
    public partial class salestrategy_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Hint text for the keyword box; btnSearch_Click compares against it so the hint is never
        /// searched for.
        /// </summary>
        public string keywords_ToolTip = "在此输入营销策略名称关键词";
        SaleStrategy strategy = new SaleStrategy();

        private void Page_Load(object sender, EventArgs e)
        {
            // range=1 selects current-shop scope with no privilege check. Any other value, or
            // none, falls through to global scope.
            string range = Request.QueryString["range"];
            if (!string.IsNullOrEmpty(range) && range.ToLower() == "1")
            {
                //--不需特定权限
                //--当前门店级    
                hfShopCode.Value = ShopCode;
            }
            else
            {
                //--默认为全局级
                hfShopCode.Value = "000";

                //-- 判断当前操作人员是否有管理 全局营销策略 的权限
                if (!Privilege.HasGlobalDataPrivs(UserID))
                {
                    //--没有管理全局营销策略的权限
                    Response.Write("您没有管理全局营销策略的权限！");
                    // Users without the global privilege are stopped here, so none of the list
                    // setup runs for them.
                    Response.End();
                }                
            }

            // Filters and the row count are built only on the first request; postbacks keep the
            // values set then.
            if (!Page.IsPostBack)
            {
                LoadBizTypeItems();
                LoadStatusItems();

                //读取当前页码
                
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;


                #region 构建查询条件

                //-- 构建查询条件
                SqlCondition = "Shop_Code='" + hfShopCode.Value + "'";


                //构建关键词查询条件
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keyWords))
                {
                    SqlCondition += " AND Strategy_Name LIKE '%" + ToSqlStringLiteralContent(keyWords) + "%'";
                    txtKeyWords.Text = keyWords;
                    IfSearch = true;
                }

                //-- 状态
                int status = context.GetIntFromQueryString("status");
                // -1 is treated as no filter. The matching dropdown item is reselected so the form
                // mirrors the URL, and a value with no item leaves the list cleared through the
                // empty catch.
                if (status != -1)
                {
                    SqlCondition += " AND Status='" + status.ToString() + "'";
                    IfSearch = true;
                    try
                    {
                        this.ddlStatus.ClearSelection();
                        this.ddlStatus.Items.FindByValue(status.ToString()).Selected = true;
                    }
                    catch { }
                }


                //-- 营销策略类型
                int bizType = context.GetIntFromQueryString("biztype");
                if (bizType != -1)
                {
                    // Biz_Type is compared as a bare number, while Status is compared as quoted
                    // text.
                    SqlCondition += " AND Biz_Type=" + bizType.ToString();
                    IfSearch = true;
                    try
                    {
                        this.ddlBizType.ClearSelection();
                        this.ddlBizType.Items.FindByValue(bizType.ToString()).Selected = true;
                    }
                    catch { }
                }

                //-- 是否有效
                int isValid = context.GetIntFromQueryString("isvalid");
                if (isValid != -1)
                {
                    // Today's date as invariant yyyy-MM-dd text is compared with Begin_Date and
                    // End_Date. Value 1 keeps strategies whose range includes today; value 2 keeps
                    // those starting after or ending before today. Any other value adds no clause
                    // but still sets IfSearch.
                    string dateNow = DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    //--有效
                    if (isValid == 1)
                    {
                        SqlCondition += " AND (Begin_Date<='" + dateNow + "' AND End_Date>='" + dateNow + "')";
                    }
                    else if (isValid == 2)//--无效
                    {
                        SqlCondition += " AND (Begin_Date>'" + dateNow + "' OR End_Date<'" + dateNow + "')";
                    }

                    IfSearch = true;
                    try
                    {
                        this.ddlIsValid.ClearSelection();
                        this.ddlIsValid.Items.FindByValue(isValid.ToString()).Selected = true;
                    }
                    catch { }
                }

                #endregion


                // RdCnt holds the number of rows matching the final condition, for the pager.
                RdCnt = strategy.GetDataListCnt(SqlCondition);
            }
        }

        /// <summary>
        /// 加载当前页的数据
        /// </summary>
        /// <param name="currPage">当前页从1开始</param>        
        private bool LoadMainData(int currPage)
        {
            #region--获取参数

            try
            {
                // Casting the code to int sorts numerically, so in this descending order code 10
                // comes before 9, whereas a text sort would put 9 first.
                string sortColumn = "cast(Strategy_Code as int) DESC";

                // currPage starts at 1; BindDataAndPager binds the rows and sets up paging. On an
                // exception the message goes into result and false is returned.
                DataTable dtData = strategy.GetDataList(currPage , PageSize, SqlCondition, sortColumn);
                BindDataAndPager(currPage, dtData);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }

        #region--按页号读取数据

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // PageTo reuses the existing row count, while CompletePageTo recounts first so the
            // pager reflects rows changed since the last count.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    RdCnt = strategy.GetDataListCnt(SqlCondition);
                }

                if (LoadMainData(int.Parse(pageIndex)) == false)
                {
                    return;
                }
                // The reply is the repeater's rendered HTML, which is produced only after
                // LoadMainData has bound the requested page.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }
            else
            {
                //-- 获取ID数组
                string ids = customArg.Split('$')[0];

                //--字符串判空
                if (ids.Length == 0)
                {
                    // An empty ID list ends the response with an ERROR|-prefixed message.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                //--切割为数组
                string[] idArray = ids.Split(',');

                //--判断操作类型 并执行相应操作
                if (actName == "Del")
                {
                    // Del requests change nothing and only return this message.
                    result = "营销策略不允许删除！";
                    return;
                }
                else if (actName == "Enable")
                {
                    int successCount = 0;
                    int failCount = 0;
                    foreach (string recordID in idArray)
                    {
                        try
                        {
                            // Each ID is updated separately, with the numeric text of
                            // GiftStatus.Enabled as the status. A false return or an exception
                            // counts as a failure, so one bad ID does not stop the rest.
                            if (strategy.UpdateStatus(recordID, GiftStatus.Enabled.ToString("d"))==false)
                                failCount++;
                            else
                                successCount++;
                        }
                        catch (Exception)
                        {
                            failCount++;
                        }
                    }
                    // With three IDs selected and one failing, the summary reports 3 selected, 2
                    // updated and 1 failed.
                    result = "操作完毕！共选中 " + idArray.Length.ToString() + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                }
                else if (actName == "Disable")
                {

                    int successCount = 0;
                    int failCount = 0;
                    foreach (string recordID in idArray)
                    {
                        try
                        {
                            // Same per-ID loop as Enable, passing the numeric text of
                            // GiftStatus.Disabled.
                            if (strategy.UpdateStatus(recordID, GiftStatus.Disabled.ToString("d")) == false)
                                failCount++;
                            else
                                successCount++;
                        }
                        catch (Exception)
                        {
                            failCount++;
                        }
                    }

                    result = "操作完毕！共选中 " + idArray.Length.ToString() + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                }                
            }
        }

        #endregion


        public void btnSearch_Click(object sender, EventArgs e)
        {
            string bizType = this.ddlBizType.SelectedValue;
            string isValid = this.ddlIsValid.SelectedValue;

            string strKeyWords = this.txtKeyWords.Text.Trim();
            // A box still showing the hint text counts as no keyword.
            if (strKeyWords == this.keywords_ToolTip)
                strKeyWords = "";

            string status = this.ddlStatus.SelectedValue;

            // The keys match those Page_Load reads on the first request; only the keyword needs
            // URL encoding, because the other values come from dropdown items.
            string queryString = "biztype=" + bizType
                + "&isvalid=" + isValid
                + "&keywords=" + Server.UrlEncode(strKeyWords)
                + "&status=" + status;

            // pagesize is carried over so a chosen page size survives a new search.
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"]))
            {
                queryString += "&pagesize=" + Request.QueryString["pagesize"];
            }

                        // endResponse true stops the current request here, and the redirected GET
                        // rebuilds SqlCondition from the new query string.
                        Response.Redirect(Request.CurrentExecutionFilePath + "?" + queryString, true);
        }

        /// <summary>
        /// All three dropdowns apply their new value at once by running the same redirect as the
        /// search button.
        /// </summary>
        protected void ddlBizType_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }
        protected void ddlIsValid_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(sender, e);
        }

        /// <summary>
        /// 绑定营销策略类型
        /// </summary>
        public void LoadBizTypeItems()
        {
            this.ddlBizType.Items.Clear();
            // A prompt item with an empty value comes first. Each enum value then becomes an item
            // whose value is its numeric text and whose label comes from BizTypeConverter.
            this.ddlBizType.Items.Add(new ListItem("策略类型", ""));

            Array items = Enum.GetValues(typeof(BizType));
            // foreach unboxes each enum value straight to int, which relies on the enum's
            // underlying type being int.
            foreach (int n in items)
            {
                ListItem item = new ListItem(BizTypeConverter.Convert_Value_ToText(n.ToString()), n.ToString());
                this.ddlBizType.Items.Add(item);
            }
        }

        /// <summary>
        /// 绑定营销策略状态
        /// </summary>
        public void LoadStatusItems()
        {
            this.ddlStatus.Items.Clear();
            this.ddlStatus.Items.Add(new ListItem("策略状态", ""));

            Array items = Enum.GetValues(typeof(StrategyStatus));
            // Same pattern as LoadBizTypeItems, with labels from StrategyStatusConverter.
            foreach (int n in items)
            {
                ListItem item = new ListItem(StrategyStatusConverter.Convert_Value_ToText(n.ToString()), n.ToString());
                this.ddlStatus.Items.Add(item);
            }
        }

        /// <summary>
        /// 返回动作图标
        /// </summary>
        protected string ShowActIcon(string key, string status)
        {
            // An Enabled strategy gets a link calling sdisable; any other status gets one calling
            // senable. key is inserted into the script call as is.
            if (status == ((int)StrategyStatus.Enabled).ToString("d"))
            {
                return "<a href=\"#\" onclick=\"javascript:sdisable('" + key + "');\"><img src=\"/admin/icons/disable.png\" alt=\"停用\"/>  </a>";
            }
            else
            {
                return "<a href=\"#\" onclick=\"javascript:senable('" + key + "');\"><img src=\"/admin/icons/enable.png\" alt=\"启用\"/>  </a>";
            }
        }

        /// <summary>
        /// Supplies myRepeater to the base pager class.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get { return myRepeater; }
        }

        /// <summary>
        /// 转义字符串字面量中的单引号
        /// </summary>
        private static string ToSqlStringLiteralContent(string value)
        {
            // Doubling each single quote keeps the value inside its quoted SQL literal.
            return value.Replace("'", "''");
        }

    }
}
