/*
 * Page for reordering a shop's charge groups. Page_Load routes on the "act" query value: "save"
 * pairs posted group ids with sort indexes and writes each one, then answers through the inherited
 * response helpers. With no act, the first request builds SqlCondition from the shop code and an
 * optional keyword. Later AJAX paging calls reach Act, which reloads the list under that inherited
 * SqlCondition and renders rpMain into result. btnSearch_Click redirects with the keyword, so
 * Page_Load builds the filter again.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Utils;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.consume
{
    /// <summary>
    /// charge_group_sort 的摘要说明
    /// </summary>
    public partial class charge_group_sort : PRINENOR.Modules.Membershop.WebBase.BasePage_EditList_NoFresh
    {
        #region 自定义变量
        /// <summary>
        /// One ChargeGroup instance, shared by LoadMainData for reads and by Save for sort updates.
        /// </summary>
        ChargeGroup group = new ChargeGroup();
        #endregion

        #region 页面加载事件
        private void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that "Save" and "SAVE" both match the case label.
                act = act.ToLower();
                bool isOk = false;
                string errorInfo = null;
                switch (act)
                {
                    //新增记录
                    case "save":
                        isOk = Save(out errorInfo);
                        break;
                    default:
                        break;
                }
                if (isOk)
                {
                    ResponseOk();
                }
                if (string.IsNullOrEmpty(act))
                {
                    errorInfo = "未知的参数值：act=" + act;
                }
                ResponseError(errorInfo);

            }

            else
            {
                // Only the first request builds the filter, and postbacks leave SqlCondition
                // unchanged.
                if (!Page.IsPostBack)
                {
                    this.IfSearch = false;
                    SqlCondition = "Shop_Code='" + this.ShopCode + "'";

                    // The keyword is filtered before it goes into the LIKE pattern, and it is
                    // echoed into the text box so the box shows the active search.
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        SqlCondition += " AND Group_Name LIKE '%" + keywords + "%' ";

                        txtKeyWords.Text = keywords;
                        this.IfSearch = true;
                    }
                }
            }
        }
        #endregion

        #region 执行一个异步刷新请求后重新加载主列表数据
        private bool LoadMainData()
        {
            try
            {
                // Uses the same ascending Sort_Index order as the save, so the list shows the
                // order as stored.
                string sortExpression = "Sort_Index ASC";
                DataTable dtData = group.GetDataList(SqlCondition, sortExpression);
                
                BindData(dtData);

                return true;
            }
            catch (Exception ex)
            {
                // The message goes to the inherited result field, and returning false makes Act
                // skip rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行一个显式的AJAX请求
        /// <summary>
        /// "PageTo" and "CompletePageTo" re-render the list. Any other action expects customArg as
        /// "ids$rid", e.g. "3,5,8$12" gives ids "3,5,8" and rid "12".
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }

                PRINENOR.Utils.Control ctl = new PRINENOR.Utils.Control();
                // The repeater's rendered HTML becomes the AJAX reply in result.
                result = ctl.RenderControl(this.rpMain);
            }
            else
            {
                string[] customArgs = customArg.Split('$');
                string rid = customArgs[1];
                string ids = customArgs[0];
                if (ids.Length == 0)
                {
                    // The reply starts with "ERROR|", and Response.End stops the request by
                    // throwing ThreadAbortException.
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] idArr = ids.Split(',');
            }
        }
        #endregion

        #region 搜索
        /// <summary>
        /// Text equal to the keywords_ToolTip placeholder counts as an empty search. The UrlEncoded
        /// keyword is sent back through the query string.
        /// </summary>
        public void btnSearch_Click(object sender, EventArgs e)
        {
            //Redirect
            string tmpKeywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string query = "keywords=" + Server.UrlEncode(tmpKeywords);
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + query);
        }
        #endregion

        #region 绑定数据
        /// <summary>
        /// Gives the base page access to this page's repeater.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return rpMain;
            }
        }
        #endregion

        #region 添加记录
        /// <summary>
        /// 添加记录
        /// </summary>
        /// <returns></returns>
        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;
            //一、收集数据
            try
            {
                // txtRID and txtSortIndex are parallel comma lists: "4,7,9" with "1,2,3" gives
                // group 4 index 1, group 7 index 2 and group 9 index 3.
                string rids = Request.Form["txtRID"];
                string sortIndexs = Request.Form["txtSortIndex"];
                // A missing form field makes Split throw on null, and the outer catch then returns
                // false.
                string[] ridArr = rids.Split(',');
                string[] sortIndexArr = sortIndexs.Split(',');

                if (ridArr.Length > 0)
                {
                    for (int i = 0; i < ridArr.Length; i++)
                    {
                        string rid = ridArr[i];
                        // If the index list is shorter, the out-of-range read is swallowed and "0"
                        // is used: "4,7,9" with "1,2" gives group 9 index 0.
                        string sortIndex = "0";
                        try
                        {
                            sortIndex = sortIndexArr[i];
                        }
                        catch
                        {}
                        //Update
                        group.UpdateSortIndex(int.Parse(rid), int.Parse(sortIndex));

                    }
                }


                // A non-numeric value throws in int.Parse, and pairs that were already written
                // keep their new index.
                return true;
            }
            catch (Exception ex)
            {
                // The message is handed back through errorInfo for Page_Load to send.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

    }
}
