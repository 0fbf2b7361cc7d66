/*
 * Lists product categories as an indented tree and handles list actions. On first load it fetches
 * every category and reorders the rows into depth-first tree order. It then binds the rows to
 * rpMain through the base class, which reaches the repeater via RpMainData. The base class calls
 * Act for paging and per-row commands; paging reloads and renders the repeater into result. A
 * separate "act=updateorderindex" request posts parallel lists of IDs and sort indexes, which
 * UpdateOrderIndex saves one by one. SqlCondition and RdCnt are base-class state that the loads
 * and counts here read and set.
 */
using System;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Portal.Core.Business.Commodity;
using PRINENOR.Modules.Portal.Core.Models.Commodity;
using PRINENOR.Modules.Portal.Core.Config;
using PRINENOR.Modules.Portal.WebBase;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Portal.Admin.commodity
{
    public class productcategory_editlist : PRINENOR.Modules.Portal.WebBase.BasePage_EditList_NoFresh
    {
        #region "成员声明"
        ProductCategory category = new ProductCategory();
        /// <summary>
        /// Rebuilt by each LoadMainData call as an empty clone of the source schema, then filled in
        /// tree order.
        /// </summary>
        DataTable dtbTarget;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected Repeater rpMain;

        #endregion

        /// <summary>
        /// Gives the base class access to the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

        private void Page_Load(object sender, EventArgs e)
        {
            //执行操作方法
            string actName = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(actName))
            {
                // Lower-cased, so "UpdateOrderIndex" and "updateorderindex" both match the case
                // below.
                actName = actName.ToLower();
                bool result = false;
                string errorInfo = null;

                switch (actName)
                {
                    case "updateorderindex":
                        result = this.UpdateOrderIndex(out errorInfo);
                        break;
                    default:
                        errorInfo = "未知的参数值：act=" + actName;
                        break;
                }

                if (result)
                {
                    this.ResponseOk();
                }
                else
                {
                    this.ResponseError(errorInfo);
                }
                return;
            }

            if (!this.Page.IsPostBack)
            {
                // An always-true condition, so the first load fetches all categories with no
                // search filter.
                SqlCondition = "1>0";
                IfSearch = false;
                LoadMainData();
            }
        }

        #region "加载获取主数据 LoadMainData()"

        /// <summary>
        /// 加载获取主数据
        /// </summary>
        private bool LoadMainData()
        {

            try
            {
                //排序
                string sqlOrderby = "Order_Index ASC";

                DataTable dtbSrc = category.GetDataList(SqlCondition, sqlOrderby);

                //整理出树形结构数据表--------------
                dtbTarget = dtbSrc.Clone();
                // Recursion starts at Parent_ID 0, the root value the edit page's dropdown
                // assigns.
                int parentId = 0;
                BuildCategoryTreeTable(parentId, dtbSrc);

                //整理出树形结构数据表--------------

                //绑定数据
                base.BindData(dtbTarget);

                return true;
            }
            catch (Exception exp)
            {
                // The error text goes into result, the field the base class reads for its reply.
                this.result = "绑定数据时发生异常：" + exp.Message;
                return false;
            }

        }
        #endregion

        /// <summary>
        /// 构造主体控件树型结构数据表dtbTarget
        /// </summary>
        private void BuildCategoryTreeTable(int parentID, DataTable dtbSrc)
        {
            //获取当前层级数据
            DataRow[] rowArr = dtbSrc.Select("Parent_ID=" + parentID.ToString(), "Order_Index ASC");
            // Adds each child of parentID in Order_Index order, each followed at once by its own
            // subtree. Example: A(id 1, parent 0, order 1), B(id 2, parent 0, order 0) and C(id 3,
            // parent 1) give B, A, C. Rows whose parent chain never reaches 0 are never added.
            if (rowArr == null || rowArr.Length == 0)
            {
                return;
            }
            DataTable tbThisLev = rowArr.CopyToDataTable();
            int thisLevRowCnt = tbThisLev.Rows.Count;

            if (thisLevRowCnt > 0)
            {
                //递归构造是源数据表
                for (int i = 0; i < thisLevRowCnt; i++)
                {
                    // ItemArray copies the values, because a DataRow cannot be added to a second
                    // table.
                    this.dtbTarget.Rows.Add(tbThisLev.Rows[i].ItemArray);

                    // The cast requires Category_ID to be an int column.
                    int targetID = (int)tbThisLev.Rows[i]["Category_ID"];
                    BuildCategoryTreeTable(targetID, dtbSrc);
                }
            }
        }

        //执行操作
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //翻页
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // CompletePageTo also recounts the matching rows so the total stays current before
                // the page reloads.
                if (actName == "CompletePageTo")
                {
                    RdCnt = category.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData()) { return; }//加载主数据  
                //结果
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return;
            }

            //声明参数(如果需要)
            string act = customArg.Split('$')[1];//操作方式：如果需要区分更加详细的操作，可以使用      

            //获取选中记录的编号
            string ID = customArg.Split('$')[0];
            // customArg has the form "ids$action", for example "3,7$x": the part before '$' is a
            // comma-separated list of IDs.
            if (ID.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] id_Array = ID.Split(',');

            //action验证
            //删除 
            if (actName == "Del")
            {
                // Deletion takes exactly one ID; for example, "3,7" splits into two entries and is
                // rejected.
                if (id_Array.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }

                //执行删除操作
                try
                {
                    string errorInfo = null;
                    // A non-numeric ID makes int.Parse throw, and the catch below reports it as a
                    // delete failure.
                    bool bResult = category.Delete(int.Parse(ID), out errorInfo);
                    if (!bResult)
                    {
                        this.result = "删除失败：" + errorInfo;
                    }
                    else
                    {
                        this.result = "删除成功！";
                    }

                }
                catch (Exception exp)
                {
                    this.result = "删除失败：" + exp.Message;
                }
                return;
            }

            //启用
            if (actName == "Enable")
            {
                int succCnt = 0, errorCnt = 0;
                foreach (var oId in id_Array)
                {
                }
                this.result = "操作完毕！共选中 " + id_Array.Length + " 条记录，更新成功 " + succCnt + " 条，失败 " + errorCnt + " 条！";
            }
            //禁用
            if (actName == "Disable")
            {
                int succCnt = 0, errorCnt = 0;
                foreach (var oId in id_Array)
                {
                }
                this.result = "操作完毕！共选中 " + id_Array.Length + " 条记录，更新成功 " + succCnt + " 条，失败 " + errorCnt + " 条！";
            }
        }

        //重置排序
        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;
            try
            {

                // Repeated inputs with the same name post as one comma-joined string, so position
                // i in both lists belongs to the same row. For example, IDs "4,9" with orders
                // "2,1" give category 4 index 2 and category 9 index 1.
                string txtCategoryID_Arr = Request.Form["txtCategoryID"];
                string txtOrderIndex_Arr = Request.Form["txtOrderIndex"];

                string[] idArr=txtCategoryID_Arr.Split(',');
                string[] orderIndexArr=txtOrderIndex_Arr.Split(',');

                if (idArr.Length > 0)
                {
                    for (int i = 0; i < idArr.Length; i++)
                    {
                        string nodeId = idArr[i];
                        string nodeOrderIndex = "0";
                        try
                        {
                            // A missing order entry at this position leaves the default "0".
                            nodeOrderIndex = orderIndexArr[i];
                        }
                        catch {}

                        // Updates are applied one at a time, so a bad ID stops the loop through
                        // the outer catch and leaves earlier rows already changed.
                        category.UpdateOrderIndex(int.Parse(nodeId), int.Parse(nodeOrderIndex));
                        
                    }
                }

                return true;
            }
            catch (Exception exp)
            {
                errorInfo = "执行处理时发生异常：" + exp.Message;
                return false;
            }
        }
    }
}
