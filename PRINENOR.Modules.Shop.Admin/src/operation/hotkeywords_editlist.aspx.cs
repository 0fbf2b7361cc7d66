/*
 * Serves a paged list of hot keywords with bulk delete. The first GET stores an unfiltered
 * condition and the total count. Act then answers page requests by rendering the repeater, and
 * handles Del by deleting each selected ID and reporting the counts.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Operation;

namespace PRINENOR.Modules.Shop.Admin.operation
{
    public class hotkeywords_editlist : WebBase.BasePage_EditList_Pager_NoFresh
    {
        HotKeywords hotKeyewords = new HotKeywords();

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfCurrPage;

        /// <summary>
        /// Page_Load
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                base.SaveCurrentPageIndex(this.hfCurrPage);

                this.IfSearch = false;

                // This condition is always true, and nothing appends to it, so the list is never
                // filtered.
                this.SqlCondition = "1>0";

                this.RdCnt = hotKeyewords.GetDataListCnt(this.SqlCondition);
            }
        }

        private bool LoadMainData(int currPage)
        {
            try
            {
                // Most-searched keywords come first, and among ties the higher RID comes first.
                string order = "Keywords_SearchCnt DESC,RID DESC";

                //获取数据列表
                DataTable dt = hotKeyewords.GetDataList(currPage, PageSize, this.SqlCondition, order);

                //绑定并绘制分页代码
                base.BindDataAndPager(currPage, dt);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// PageTo and CompletePageTo return the repeater HTML for pageIndex, with CompletePageTo
        /// refreshing the count first. For Del, customArg is "ids$rdCnt", for example "3,8$20", and
        /// it must contain '$' or the [1] access throws.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = hotKeyewords.GetDataListCnt(this.SqlCondition);
                }

                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }

            string rdCnt = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                // Response.End stops the request when nothing was selected.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] idArr = ids.Split(',');

            // Del is the only other action handled. Any other action name leaves this method
            // without setting result.
            if (actName == "Del")
            {
                int successCnt = 0;//成功删除数
                int failCnt = 0;//删除失败数

                string optCode = this.EmployeeID;
                string optName = this.EmployeeName;
                DateTime now = DateTime.Now;

                // The same errorMsg variable is reused by every delete, and it is not included in
                // the summary.
                string errorMsg = null;
                foreach (string id in idArr)
                {
                    try
                    {
                        // A non-numeric ID throws in int.Parse and is counted as a failure, and
                        // the loop continues with the rest.
                        bool deleted = hotKeyewords.Delete(int.Parse(id), ref errorMsg);
                        if (deleted == false)
                        {
                            failCnt++;
                        }
                        else
                        {
                            successCnt++;
                        }
                    }
                    catch (Exception ex)
                    {
                        failCnt++;
                    }
                }
                // Unlike the activity list, several keywords can be deleted at once. For example,
                // "3,x,9" with 3 and 9 deleted reports 3 selected, 2 deleted and 1 failed.
                this.result = "操作完毕！共选中 " + idArr.Length + " 条记录，删除成功 " + successCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条！";
            }
        }

        #region [Override]

        /// <summary>
        /// 页面主数据实体名称
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        #endregion
    }
}
