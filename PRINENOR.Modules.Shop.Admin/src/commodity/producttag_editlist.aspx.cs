/*
 * Backs an admin list of product tags that the base list page drives through Act callbacks. Paging
 * actions reload the rows ordered by Tag_ID and return the repeater's rendered HTML in result. A
 * Del action deletes one tag whose ID arrives in customArg. On the first request SqlCondition is
 * set to match every row, and that condition feeds both the row query and the count.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Shop.WebBase;
using PRINENOR.Modules.Shop.Core.Business.Commodity;
using System.Data;

namespace PRINENOR.Modules.Shop.Admin.commodity
{
    public partial class producttag_editlist : PRINENOR.Modules.Shop.WebBase.BasePage_EditList_NoFresh
    {
        ProductTag tag = new ProductTag();

        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // 1>0 is always true, so the list starts unfiltered.
                this.SqlCondition = "1>0";
                this.IfSearch = false;
            }
        }

        /// <summary>
        /// 加载列表数据。
        /// </summary>
        /// <returns>true为成功，false为失败。</returns>
        private bool LoadMainData()
        {
            try
            {
                string sqlOrderBy = "Tag_ID ASC";
                DataTable dt = tag.GetDataList(this.SqlCondition, sqlOrderBy);
                this.BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                // After a failure Act returns without rendering, so the caller receives this error
                // text in place of the list HTML.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #region Override

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // Only CompletePageTo refreshes the total RdCnt; PageTo keeps the count already
                // held.
                if (actName == "CompletePageTo") this.RdCnt = tag.GetDataListCnt(this.SqlCondition);

                if (!(this.LoadMainData())) return;
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }

            // customArg holds comma-separated IDs before the first $; for example "12,15$x" gives
            // IDs 12 and 15, which Del then rejects as more than one.
            string strRdIDs = customArg.Split('$')[0];
            if (strRdIDs.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrID = strRdIDs.Split(',');

            if (actName == "Del")
            {
                if (arrID.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string dbErrMsg = null;
                    // Parsing the whole ID text works because only one ID remains here; a
                    // non-numeric ID throws and is reported as a delete failure.
                    bool retVal = tag.Delete(Int32.Parse(strRdIDs), ref dbErrMsg);
                    if (!retVal)
                    {
                        result = "删除失败：" + dbErrMsg;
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
        }

        protected override Repeater RpMainData
        {
            get
            {
                return this.rpMain;
            }
        }

        #endregion
    }
}
