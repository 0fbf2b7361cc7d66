/*
 * Serves the admin list of article categories, shown as a tree. A request with an "act" query
 * value is handled as a command (only reordering is known) and answered with ResponseOk or
 * ResponseError, without rendering the page. A plain first request loads every category and binds
 * it. LoadMainData and BuildCategoryTreeTable share dtbTarget: the first creates its empty schema,
 * and the second fills it depth-first from the roots, so that each category is followed by its
 * children. Act handles paging, which re-renders the repeater into result, as well as delete and
 * enable/disable requests whose ids arrive in customArg.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Portal.WebBase;
using PRINENOR.Modules.Portal.Core.Business;
using PRINENOR.Modules.Portal.Core.Business.CM;
using PRINENOR.Modules.Portal.Core.Models.CM;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public class articlecategory_editlist : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Business object that serves every read, count, delete and order update on this page.
        /// </summary>
        private ArticleCategory category = new ArticleCategory();
        /// <summary>
        /// Flattened tree that BuildCategoryTreeTable fills. It is null until LoadMainData clones
        /// the source schema into it, so the recursion must not run before that clone.
        /// </summary>
        private DataTable dtbTarget = null;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Repeater rpMain;

        private void Page_Load(object sender, System.EventArgs e)
        {
            // A non-empty act marks a command request. The page is not rendered for it, because
            // both result branches return.
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))//act不为空
            {
                // Lower-cased so the match is case-insensitive; for example "UpdateOrderIndex"
                // reaches the reorder case.
                act = act.ToLower();
                bool result = false;
                string msg = null;

                switch (act)
                {
                    case "updateorderindex":
                        result = UpdateOrderIndex(out msg);
                        break;
                    // An unknown act leaves result false, so the request falls through to
                    // ResponseError with this message.
                    default:
                        msg = "未知的参数值：act=" + act;
                        break;
                }

                if (result)
                {
                    ResponseOk();
                    return;
                }

                ResponseError(msg);
                return;
            }

            if (!this.Page.IsPostBack)
            {
                // "1>0" is true for every row, so the list starts unfiltered; Act reuses the same
                // condition for its counts and reloads.
                this.SqlCondition = "1>0";

                this.IfSearch = false;
                LoadMainData();
            }
        }

        /// <summary>
        /// 载入数据
        /// </summary>
        /// <returns>是否载入成功</returns>
        private bool LoadMainData()
        {
            try
            {
                string strOrderBy = "Order_Index ASC";
                DataTable dtb = category.GetDataList(this.SqlCondition,
                    strOrderBy);

                // Clone copies the columns but no rows. This lets the ItemArray of each source row
                // be added to dtbTarget with matching column positions.
                dtbTarget = dtb.Clone();
                //查询根节点
                int parentID = 0;
                // Parent_ID 0 marks a root category, so the walk starts from all roots.
                BuildCategoryTreeTable(parentID, dtb);

                base.BindData(dtbTarget);

                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        private void BuildCategoryTreeTable(int parentID, DataTable dtbSrc)
        {
            // Children are picked in Order_Index order. For example, with A(id 1, parent 0, order
            // 1), B(id 2, parent 1) and C(id 3, parent 0, order 2), the output is A, B, C. A row
            // whose parent chain never reaches 0 is never added.
            DataRow[] rows = dtbSrc.Select("Parent_ID=" + parentID.ToString(), "Order_Index ASC");
            // Stops the recursion at leaves. It also keeps CopyToDataTable from being called on an
            // empty array, which throws.
            if (rows == null || rows.Length == 0)
            {
                return;
            }

            DataTable dtbCategory = rows.CopyToDataTable();
            int rowCnt = dtbCategory.Rows.Count;

            if (rowCnt > 0)
            {
                for (int i = 0; i < rowCnt; i++)
                {
                    // The parent is appended before its subtree is walked, which produces a
                    // pre-order listing.
                    dtbTarget.Rows.Add(dtbCategory.Rows[i].ItemArray);
                    // The cast requires Category_ID to be an int column; any other type throws
                    // InvalidCastException, which LoadMainData catches.
                    int pID = (int)dtbCategory.Rows[i]["Category_ID"];
                    BuildCategoryTreeTable(pID, dtbSrc);
                }
            }
        }
        /// <summary>
        /// Handles the named action. For row actions, customArg holds the comma-separated ids and a
        /// client index separated by '$'.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Only CompletePageTo recounts RdCnt; PageTo keeps the count it already has.
                    this.RdCnt = category.GetDataListCnt(this.SqlCondition);
                }

                if (!LoadMainData())
                {
                    return;
                }

                // The repeater is rendered to an HTML string and returned through result instead
                // of through a page render.
                PRINENOR.Utils.Control web = new PRINENOR.Utils.Control();
                this.result = web.RenderControl(rpMain);

                return;
            }

            // 获取主键和要进行操作的客户端索引
            string clientIndex = customArg.Split('$')[1];
            string idStr = customArg.Split('$')[0];

            if (idStr.Length == 0)
            {
                // An empty id list writes an ERROR reply and ends the request.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] ids = idStr.Split(',');//获取id集合

            if (actName == "Del")
            {
                // 判断是否一次选中了多个记录！
                if (ids.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }
                else
                {
                    try
                    {
                        string outMsg = null;
                        // A non-numeric id throws in int.Parse, and the catch below reports it as
                        // a delete failure.
                        if (!category.Delete(int.Parse(ids[0]), ref outMsg))
                        {
                            this.result = "删除失败：" + outMsg;
                        }
                        else
                        {
                            this.result = "删除成功！";
                        }
                    }
                    catch (Exception e)
                    {
                        this.result = "删除失败：" + e.Message;
                    }
                }
            }
            else if (actName == "Enable")
            {
                int successCnt = 0, errCnt = 0;

                this.result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + errCnt.ToString() + " 条！";
                return;
            }
            else if (actName == "Disable")
            {
                int successCnt = 0, errCnt = 0;

                this.result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + successCnt.ToString() + " 条，失败 " + errCnt.ToString() + " 条！";
            }
        }

        /// <summary>
        /// 更新排序
        /// </summary>
        /// <param name="errorInfo">[out]错误消息</param>
        /// <returns>是否更新成功</returns>
        private bool UpdateOrderIndex(out string errorInfo)
        {
            // Empty on success; it is set only when the method returns false.
            errorInfo = string.Empty;

            try
            {
                // The two fields are parallel comma-separated lists matched by position.
                string idStr = Request.Form["txtCategoryID"];
                string orderStr = Request.Form["txtOrderIndex"];
                string[] ids = idStr.Split(',');
                string[] orders = orderStr.Split(',');
                if (ids.Length > 0)
                {
                    for (int i = 0; i < ids.Length; i++)
                    {
                        string id = ids[i];
                        string order = "0";
                        // A missing order entry falls back to "0". For example, ids "5,7" with
                        // orders "2" give 5→2 and 7→0.
                        try { order = orders[i]; }
                        catch { }

                        // A blank or non-numeric id, such as one left by a trailing comma, throws.
                        // The method then returns false, and updates already made earlier in the
                        // loop are not undone here.
                        category.UpdateOrderIndex(int.Parse(id), int.Parse(order));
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

        /// <summary>
        /// 数据库的输出控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // Supplies the repeater that base.BindData fills and that Act renders after paging.
            get { return rpMain; }
        }
    }
}
