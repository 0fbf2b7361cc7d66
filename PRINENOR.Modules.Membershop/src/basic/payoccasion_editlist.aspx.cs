/*
 * Lists pay occasion records page by page, ordered by PayOccasion_Code. The first GET saves the
 * current page index from hfCurrPage, sets the condition 1>0 so every row matches, and counts the
 * rows into RdCnt. Paging requests then arrive through the Act override. CompletePageTo recounts
 * before loading, while PageTo reuses the stored count. The rendered rpMain markup is passed back
 * through result.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class payoccasion_editlist : BasePage_EditList_Pager_NoFresh
    {
        /// <summary>
        /// Shared by Page_Load and Act for both counting and fetching rows.
        /// </summary>
        private PayOccasion payOccasion = new PayOccasion();
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = false;
                SqlCondition = "1>0";
                RdCnt = this.payOccasion.GetDataListCnt(SqlCondition);
            }
        }

        #region 取得主列表数据
        /// <summary>
        /// 取得主列表数据
        /// </summary>
        /// <param name="currPage"></param>
        /// <returns></returns>
        private bool LoadMainData(int currPage)
        {
            try
            {
                string sqlOrderBy = "PayOccasion_Code ASC";

                // Fetches only the rows for currPage, PageSize at a time, under the saved
                // condition, and binds them together with the pager. Any exception is put into
                // result and reported as false.
                DataTable dtbData = this.payOccasion.GetDataList(currPage, PageSize, SqlCondition, sqlOrderBy);
                this.BindDataAndPager(currPage, dtbData);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 列表功能
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                //CompletePageTo：全量换页--需更新分页总条数，PageTo换页不需更新
                if (actName == "CompletePageTo")
                {
                    // Recounting keeps the pager total in step with rows added or removed since
                    // the count was last taken.
                    RdCnt = this.payOccasion.GetDataListCnt(SqlCondition);
                }
                //加载数据
                if (!LoadMainData(int.Parse(pageIndex)))
                {
                    return;
                }

                //成功
                result = new Utils.Control().RenderControl(rpMain);
                return;
            }

            // customArg holds the ids and the entity type joined by $: for 3,7$PayOccasion,
            // idField is 3,7 and entityName is PayOccasion. If there is no $, the [1] index
            // throws.
            string entityName = customArg.Split('$')[1]; //操作的实体类型
            string idField = customArg.Split('$')[0];

            //判断ID是否为空
            if (idField.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End stops the request here, so an empty id list never reaches the split
                // below.
                Response.End();
            }
            string[] arr_ids = idField.Split(',');
            string errorInfo = string.Empty;

        }
        #endregion

        protected override Repeater RpMainData
        {
            get
            {
                // Exposes rpMain as the repeater the base page type works with.
                return rpMain;
            }
        }
    }
}
