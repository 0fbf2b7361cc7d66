/*
 * Lists friend-link categories for the admin and deletes them one at a time, driven by the base
 * page's Act callback. Paging actions reload the rows sorted by ID and render the repeater to HTML
 * in result, and CompletePageTo also recounts the rows first. Delete actions take their IDs from
 * the custom argument. All output and messages travel back through the inherited result field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Business.CM;
using System.Data;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class friendlinkcategory_editlist : BasePage_EditList_NoFresh
    {
        FriendlinkCategory category = new FriendlinkCategory();

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // "1>0" is always true, so the list starts unfiltered.
                this.SqlCondition = "1>0";
                this.IfSearch = false;
            }
        }

        // 装载列表数据
        private bool LoadMainData()
        {
            try
            {
                string sortExpression = "Category_ID ASC";
                DataTable sourceTable = category.GetDataList(this.SqlCondition, sortExpression);
                this.BindData(sourceTable);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        // 自定义操作
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Only CompletePageTo recounts the rows; plain PageTo reuses the existing
                    // RdCnt.
                    this.RdCnt = category.GetDataListCnt(this.SqlCondition);
                }

                if (!LoadMainData())
                {
                    // On a bind failure LoadMainData has already put the error into result, so
                    // nothing is rendered.
                    return;
                }

                result = new Utils.Control().RenderControl(rpMain);
                return;
            }

            #region 删除

            //参数格式：ids$imgdir
            string ids = customArg.Split('$')[0];
            // customArg must contain '$', otherwise this [1] index throws.
            string imgdir = customArg.Split('$')[1];

            //检查参数
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                // Response.End stops the page here, so an empty ID list goes no further.
                Response.End();
            }

            string[] keyIds = ids.Split(',');
            if (actName == "Del")
            {
                // A list such as "3,5" has two entries and is refused, so the int.Parse below only
                // ever sees a single ID.
                if (keyIds.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;
                    if (!category.Delete(int.Parse(ids), ref errorInfo))
                    {
                        result = "删除失败：" + errorInfo;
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
        }

        /// <summary>
        /// Hands the repeater to the base page, which binds and renders through it.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
    }
}
