/*
 * Lists and deletes the signed-in member's shipping addresses. On the first load, Page_Load saves
 * the page index field, limits every query to the member's own rows and stores the total count.
 * Later actions reach Act, which handles two cases. It either binds one page through LoadMainData
 * and returns the rendered repeater HTML in result, or deletes a single address and returns a
 * message built by CreateServerActResult. The properties at the end give the base class the
 * repeater and the unit and entity names it uses.
 */
using System;
using PRINENOR.Modules.MyCenter.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.FX.Core.Config;
using PRINENOR.Utils;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Entities.Models;
using System.Data;

namespace PRINENOR.Modules.MyCenter.personal
{
    public partial class addr_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the initial request, so the filter and total count are set before any
            // action is posted back.
            if (!this.Page.IsPostBack)
            {
                SaveCurrentPageIndex(this.hfCurrPage);

                base.IfSearch = false;

                // This filter limits both the count and the list queries to the current member's
                // addresses.
                this.SqlCondition = "MemberID='" + this.MemberID + "'";

                RdCnt = Member.GetShippingAddressDataListCnt(this.SqlCondition);
            }
        }

        /// <summary>
        /// 装载主体数据
        /// </summary>
        /// <param name="currPage">当前页码（从1开始的自然数）</param>
        /// <returns>操作是否成功的布尔值</returns>
        private bool LoadMainData(int currPage)
        {
            try
            {

                // On SQL Server 2000, RID is cast to int before sorting; otherwise it sorts
                // directly. Either way, the highest RID comes first.
                string orderBy = FX.Core.Config.DBConfig.DBVersion == FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                DataTable srcObj = Member.GetShippingAddressDataList(currPage, PageSize, SqlCondition, orderBy);
                
                // currPage is 1-based, so page 1 holds the first PageSize rows of the sorted list.
                BindDataAndPager(currPage, srcObj);
                
                return true;
            }
            catch (Exception ex)
            {
                // The error text goes into result and false is returned, so Act returns without
                // rendering the repeater.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 根据用户执行的操作分类切换执行的代码
            switch (actName)
            {
                case "PageTo"://不获取总数，页码跳转
                // PageTo reuses the stored RdCnt. CompletePageTo recounts first, so the pager
                // shows rows added or removed since the last count, for example after a delete.
                case "CompletePageTo"://获取总数，完整页码跳转
                    {
                        if (actName == "CompletePageTo")
                        {
                            RdCnt = Member.GetShippingAddressDataListCnt(SqlCondition);
                        }

                        if (this.LoadMainData(int.Parse(pageIndex)))
                        {
                            // The rendered repeater HTML becomes the action's response text.
                            this.result = new Utils.Control().RenderControl(rpMain);
                        }
                        else
                        {
                            return;
                        }

                        break;
                    }
                default:
                    {
                        /*
                         * 这是是一个参数，在后台js函数中通过$作为分割符进行了拼接和分割
                         * 为保持通用性，本示例并没有用，如有需要可将操作和值进行拼接然后再回发即可
                         */
                        string arg = customArg.Split('$')[1];//参数暂不用
                        // customArg has the form "ids$arg". For example, "15$x" gives ids "15";
                        // the part after $ is read but not used.
                        string ids = customArg.Split('$')[0];

                        // An empty id list ends the response with a message starting with
                        // "ERROR|".
                        if (ids.Length == 0)
                        {
                            Response.Write("ERROR|参数[ids]的长度为0!");
                            Response.End();
                        }
                        string[] rids = ids.Split(',');

                        switch (actName)
                        {                                                   
                            case "Del":
                                #region 删除
                                // Only one selection is accepted. "3,7" splits into two ids and is
                                // rejected.
                                if (rids.Length > 1)
                                {
                                    /*返回操作错误信息*/
                                    this.result = this.CreateServerActResult("每次只能选中一项进行处理！", false);
                                    break;
                                }

                                try
                                {
                                    // A non-numeric id makes int.Parse throw, and the catch below
                                    // reports it as a delete failure.
                                    int addrRID = int.Parse(rids[0]);
                                    MemberShippingAddressInfo addrInfo = Member.GetShippingAddressEntity(addrRID);
                                    // The address must exist (RID not 0) and belong to the current
                                    // member. Otherwise it is reported as missing or already
                                    // deleted.
                                    if (addrInfo == null || addrInfo.RID == 0 || addrInfo.MemberID != this.MemberID)
                                    {
                                        /*返回操作错误信息*/
                                        this.result = this.CreateServerActResult("删除失败：该地址不存在或已经删除！", false);
                                        break;
                                    }

                                    string errorInfo_Detail = null;//获取一个用于返回错误信息的变量
                                    // When DeleteShippingAddress returns false, errorInfo_Detail
                                    // carries its reason into the message.
                                    if (!Member.DeleteShippingAddress(addrRID, out errorInfo_Detail))
                                    {
                                        /*返回操作错误信息*/
                                        this.result = this.CreateServerActResult("删除失败：" + errorInfo_Detail, false);
                                        break;
                                    }
                                    /*返回操作成功信息*/
                                    this.result = this.CreateServerActResult("删除成功！", true);
                                    break;
                                   
                                }
                                catch (Exception ex)
                                {
                                    /*返回操作错误信息*/
                                    this.result = this.CreateServerActResult("删除失败：" + ex.Message, false);
                                }

                                #endregion
                                break;
                        }
                    }
                    break;
            }

            #endregion
        }
        #region 抽象成员，有所不同的子类需要重载
        /// <summary>
        /// 获取承载主体数据的Web控件对象
        /// </summary>
        protected override Repeater RpMainData
        {
            // This is the repeater that paging binds and renders.
            get { return this.rpMain; }
        }
        /// <summary>
        /// 获取记录单位名称
        /// </summary>
        protected override string DataUnitName
        {
            get
            {
                // This is the counting word used with the record total, paired with DataEntityName
                // below.
                return "个";
            }
        }

        /// <summary>
        /// 获取被编辑的实体记录名称
        /// </summary>
        protected override string DataEntityName
        {
            get
            {
                return "地址";
            }
        }
        #endregion
    }
}
