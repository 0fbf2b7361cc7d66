/*
 * Lists payment methods with paging, and handles sort-order updates and single deletes. Page_Load
 * answers act=updateOrderIndex AJAX posts directly. On a first normal load it builds SqlCondition
 * from an optional keywords query value and stores the total row count in RdCnt. Paging and delete
 * requests arrive through the Act override of the pager base page, which loads one page of rows
 * ordered by Order_Index and renders rpMain into result. btnSearch_Click redirects with the
 * keywords in the query string, so the filter is rebuilt by a fresh first load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.BizComponents.SystemBasic;
using PRINENOR.BizComponents.CommonEntities;

using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;

namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class payment_editlist : PRINENOR.Modules.Shop.WebBase.BasePage_EditList_Pager_NoFresh
    {
        private PRINENOR.Modules.Shop.Core.Business.Sale.Payment payment = new PRINENOR.Modules.Shop.Core.Business.Sale.Payment();

        private void Page_Load(object sender, EventArgs e)
        {
            #region AJAX CALL

            string act_name = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act_name))
            {
                bool if_success = false;
                string error_info = null;

                string helper_name = act_name;
                switch (helper_name)
                {
                    //处理修改排序请求
                    case "updateOrderIndex":
                        {
                            if_success = this.UpdateOrderIndex(out error_info);
                            break;
                        }
                    default:
                        break;
                }

                //返回状态
                if (if_success) { this.ResponseOk(); return; }
                else
                {
                    if (string.IsNullOrEmpty(error_info)) { error_info = "未知的参数值：act=" + act_name; }
                    this.ResponseError(error_info);
                    return;
                }
            }

            #endregion

            if (!this.Page.IsPostBack)
            {
                this.SaveCurrentPageIndex(this.hfCurrPage);
                this.IfSearch = false;
                // 1>0 is an always-true base, so filters can be appended with AND; any single
                // quote left after the filter is doubled before it goes into the LIKE pattern.
                this.SqlCondition = "1>0";
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                if (!string.IsNullOrEmpty(keywords)) { this.SqlCondition = this.SqlCondition + " AND PayType_Name LIKE '%" + keywords.Replace("'", "''") + "%'"; this.txtKeyWords.Text = keywords; this.IfSearch = true; }
                // The total count is taken here and again in Act for CompletePageTo; plain PageTo
                // reuses the stored RdCnt.
                this.RdCnt = this.payment.GetDataListCnt(this.SqlCondition);
            }
        }

        #region 绑定数据

        /// <summary>
        /// 绑定主数据
        /// </summary>
        private bool LoadMainData(int currPage)
        {
            // On failure the message is written into result and false is returned, so Act skips
            // rendering and the caller gets the error text instead of the list.
            try
            {
                string order = "Order_Index ASC";
                DataTable dt = this.payment.GetDataList(currPage, this.PageSize, this.SqlCondition, order);
                this.BindDataAndPager(currPage, dt);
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
            // Paging actions return early; every other action expects customArg as ids$extra, e.g.
            // 3$x gives ids 3 and extraArg x, and an argument without $ makes Split('$')[1] throw.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo") { this.RdCnt = this.payment.GetDataListCnt(this.SqlCondition); }
                if (this.LoadMainData(int.Parse(pageIndex)))
                {
                    result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                }
                return;
            }

            string extraArg = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];

            // An empty id list is answered with an ERROR| line, and Response.End ends the request.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] id = ids.Split(',');

            #region 执行删除

            if (actName == "Del")
            {
                // ids may hold a comma-separated list, but deletion accepts only one item; e.g.
                // 3,5 is refused, while 3 is passed as a string to payment.Delete.
                if (id.Length > 1) { result = "每次只能选中一项进行删除！"; return; }
                try
                {
                    string error_info = null;
                    if (!this.payment.Delete(ids, ref error_info)) { result = "删除失败：" + error_info; return; }

                    result = "删除成功！";
                    return;
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                    return;
                }
            }

            #endregion
        }

        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                // Both fields are comma lists matched by position; e.g. codes 1,2,3 with indexes
                // 10,20 give code 3 the index 0, because a missing index falls back to 0. A
                // non-numeric index makes int.Parse throw, which ends the loop after earlier rows
                // were already updated.
                string txtPayTypeCode = Request.Form["txtPayTypeCode"];
                string txtOrderIndex = Request.Form["txtOrderIndex"];

                string[] payTypeCodes = txtPayTypeCode.Split(',');
                string[] orderIndexes = txtOrderIndex.Split(',');

                if (payTypeCodes.Length > 0)
                {
                    for (int i = 0; i < payTypeCodes.Length; i++)
                    {
                        string payTypeCode = payTypeCodes[i];
                        string orderIndex = "0";
                        try { orderIndex = orderIndexes[i]; }
                        catch { }

                        this.payment.UpdateOrderIndex(payTypeCode, int.Parse(orderIndex));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                // Gives the pager base class the repeater it binds and renders.
                return this.rpMain;
            }
        }

        #endregion

        #region 事件

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to keywords_ToolTip is treated as no keywords; pagesize is carried over
            // so the redirected list keeps the same page size.
            string _keywords = this.txtKeyWords.Text.Trim() == this.keywords_ToolTip ? "" : this.txtKeyWords.Text.Trim();
            string qsKeywords = "keywords=" + Server.UrlEncode(_keywords) + "&issearch=1";
            if (!string.IsNullOrEmpty(Request.QueryString["pagesize"])) { qsKeywords = qsKeywords + "&pagesize=" + Request.QueryString["pagesize"]; }
            // Passing true ends the current request; the new GET rebuilds the filter in Page_Load.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + qsKeywords, true);
        }

        #endregion
    }
}
