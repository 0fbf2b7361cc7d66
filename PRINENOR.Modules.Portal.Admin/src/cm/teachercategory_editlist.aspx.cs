/*
 * Lists all teacher categories without paging, ordered by Category_ID, and deletes one category at
 * a time. The first GET sets an always-true SqlCondition. Async requests come through Act, which
 * either renders rpMain or deletes the id found before the '$' in customArg.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core;

using PRINENOR.Modules.Portal.Core.Business.CM;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class teachercategory_editlist : BasePage_EditList_NoFresh
    {
        private TeacherCategory category = new TeacherCategory();

        #region [ Page_Load ]

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                SqlCondition = "1>0";
                IfSearch = false;
            }
        }

        #endregion


        #region [ LoadMainData ]

        /// <summary>
        /// Binds every matching row through BindData with no page size. Errors go to result and the
        /// method returns false.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                string orderCondition = "Category_ID ASC";
                DataTable dt = category.GetDataList(this.SqlCondition, orderCondition);
                BindData(dt);
                return true;
            }
            catch (Exception ex) { result = "绑定数据时发生异常：" + ex.Message; return false; }
        }

        #endregion


        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region [ 获取绑定父页控件的异步方式 ]

            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // CompletePageTo refreshes RdCnt before rendering; PageTo reuses the current
                    // count.
                    RdCnt = category.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData()) { return; }
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            #endregion

            // customArg has the form ids$sibling; a value without '$' throws at index 1.
            string siblingControlString = customArg.Split(new char[1] { '$' })[1];
            string values = customArg.Split(new char[1] { '$' })[0];
            if (values.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            string[] ids = values.Split(new char[1] { ',' });

            #region [ 删除 ]

            if (actName == "Del")
            {
                // Selecting several rows is refused: "5,6" splits into two entries and returns a
                // message without deleting anything.
                if (ids.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;
                    // With a single entry, values is the id itself, e.g. "5". A non-numeric value
                    // fails int.Parse and is reported as a deletion failure.
                    string delKeyID = values;
                    if (!category.Delete(int.Parse(delKeyID), ref errorInfo))
                    {
                        this.result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        this.result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    this.result = "删除失败：" + ex.Message;
                }
            }

            #endregion
        }

        /// <summary>
        /// Hands the base class the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData { get { return rpMain; } }
    }
}
