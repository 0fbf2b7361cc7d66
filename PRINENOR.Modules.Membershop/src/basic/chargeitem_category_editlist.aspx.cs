/*
 * Shows the charge item categories as a tree in a repeater and handles the list actions on them.
 * Paging requests arrive through the Act override from the base page. For these, the rows matching
 * SqlCondition are read in Order_Index order, rearranged depth-first so each category is followed
 * by its descendants, bound, and rendered to HTML for the result. Delete, enable and disable also
 * come through Act, with the selected codes in customArg. Saving sort numbers arrives as an AJAX
 * post with act=updateorderindex, which Page_Load routes to UpdateOrderIndex. ShowEditIcon and
 * ShowDeleteIcon build the per-row action links and return nothing for system-defined rows.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Enums;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 收费项目分类编辑列表
    /// </summary>
    public partial class chargeitem_category_editlist : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Filled by BuildCategoryTreeTable in tree order; LoadMainData recreates it from the
        /// source schema on each load, so no rows carry over between loads.
        /// </summary>
        private DataTable dtbTarget;   // 目标数据
        ChargeItemCategory categoryObj = new ChargeItemCategory();

        #region Page_Load
        /// <summary>
        /// 页面加载
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            #region AJAX 直接返回处理
            // 获取操作
            string act = Request.QueryString["act"];

            // 同时页面使用了AJAX提交的方式，则提交的时候需要传递act参数名称，其他情况则为空
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so the act value matches case-insensitively; any other value leaves
                // doRet false and reaches ResponseError.
                act = act.ToLower();
                bool doRet = false;
                string errorInfo = null;

                switch (act)
                {
                    case "updateorderindex":
                        doRet = UpdateOrderIndex(out errorInfo);
                        break;
                    default:              // 未知参数
                        break;
                }

                if (doRet)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                        errorInfo = "未知的参数值：act=" + act;

                    ResponseError(errorInfo);
                }

                return;
            }
            #endregion

            if (!Page.IsPostBack)
            {
                // On the first request, the condition "1>0" matches every row and the search flag
                // is off, so the list starts unfiltered.
                SqlCondition = "1>0";
                IfSearch = false;
            }
        }

        #endregion Page_Load

        #region LoadMainData
        /// <summary>
        /// 加载主数据记录集
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                string orderBy = "Order_Index ASC";
                DataTable dtbSrc = categoryObj.GetDataList(SqlCondition, orderBy);
                // Clone copies only the columns, giving an empty table with the source schema that
                // the tree walk appends rows to in display order.
                dtbTarget = dtbSrc.Clone();

                // The walk starts from the empty parent code, which is the value Add on the edit
                // page gives to new categories.
                BuildCategoryTreeTable("", dtbSrc);

                // 绑定记录集
                BindData(dtbTarget);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion LoadMainData

        #region private void BuildCategoryTreeTable()
        /// <summary>
        /// 找出当前分类的所有下级分类，及孙级分类
        /// </summary>
        /// <param name="parentCode">分类ID</param>
        private void BuildCategoryTreeTable(string parentCode, DataTable dtbSrc)
        {
            // Selects the children of parentCode, sorted by Order_Index; the filter is a DataTable
            // expression that places the code inside a quoted literal.
            DataRow[] lstRows = dtbSrc.Select("Parent_Code='" + parentCode + "'", "Order_Index ASC");

            if (lstRows == null || lstRows.Length == 0)
                return;

            DataTable dtb = lstRows.CopyToDataTable();
            int cnt = dtb.Rows.Count;

            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    // Each row is added before its children are visited, giving pre-order. For
                    // example, with roots A and B (order 1 and 2) and A1 under A, the result is A,
                    // A1, B. A row whose parent code matches no reached row is never added.
                    dtbTarget.Rows.Add(dtb.Rows[i].ItemArray);
                    string thisParentCode = dtb.Rows[i]["Category_Code"].ToString();

                    BuildCategoryTreeTable(thisParentCode, dtbSrc);
                }
            }
        }
        #endregion

        #region 本页面的特殊方法
        /// <summary>
        /// 执行额外的操作
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            switch (actName)
            {
                case "PageTo":               // 翻页
                case "CompletePageTo":       // 完全翻页（不用缓存中的记录数 ，真正的记录总数，慢）

                    // CompletePageTo first recounts RdCnt from the data source, while PageTo keeps
                    // the stored count.
                    if (actName == "CompletePageTo")
                        RdCnt = categoryObj.GetDataListCnt(SqlCondition);

                    if (!LoadMainData()) return;

                    // 生成html，主要用于页面展示
                    result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                    return;

                default:
                    break;
            }

            // 自定义的操作
            string actArgs = customArg.Split('$')[0];
            // customArg has the form ids$orderIndex, where ids is a comma-separated list of
            // category codes.
            string orderIndex = customArg.Split('$')[1];

            // An empty id list ends the response with an ERROR| message.
            if (actArgs.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] arrStr = actArgs.Split(',');
            switch (actName)
            {
                case "Del":
                    {
                        #region 删除记录
                        // Deletion accepts a single code, so the whole actArgs string is then that
                        // code.
                        if (arrStr.Length > 1)
                        {
                            result = "每次只能选中一项进行删除！";
                            return;
                        }
                        else
                        {
                            try
                            {
                                string categoryCode = actArgs;

                                // 调用实体删除方法
                                string errorInfo = null;
                                bool doRet = categoryObj.Delete(categoryCode, out errorInfo);

                                if (!doRet)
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

                            break;
                        }

                        #endregion 删除记录
                    }
                case "Enable":
                    {
                        #region 启用记录
                        int okCnt = 0;  //成功数
                        int errCnt = 0;  //失败数

                        // Each code is updated on its own, and a false return or an exception
                        // counts as one failure. For example, three selected with one failing
                        // reports 2 succeeded and 1 failed.
                        foreach (string id in arrStr)
                        {
                            try
                            {
                                // 调用实体更新启用状态方法
                                bool doRet = categoryObj.UpdateStatus(id, DictDataStatus.Enabled.ToString("d"));

                                if (!doRet)
                                    errCnt++;
                                else
                                    okCnt++;
                            }
                            catch (Exception)
                            {
                                errCnt++;
                            }
                        }

                        // 给用户的提示
                        result = "操作完毕！共选中 " + arrStr.Length.ToString() + " 条记录，更新成功 " + okCnt.ToString() + " 条，失败 " + errCnt.ToString() + " 条！";
                        break;
                        #endregion 启用记录
                    }
                case "Disable":
                    {
                        #region 禁用记录

                        int okCnt = 0;
                        int errCnt = 0;

                        // 执行操作
                        if (arrStr.Length > 0)
                        {
                            // Same counting as Enable, but with the Disabled status value.
                            foreach (string id in arrStr)
                            {
                                try
                                {
                                    // 调用实体更新启用状态方法（禁用）
                                    bool doRet = categoryObj.UpdateStatus(id, DictDataStatus.Disabled.ToString("d"));

                                    if (!doRet)
                                        errCnt++;
                                    else
                                        okCnt++;
                                }
                                catch (Exception)
                                {
                                    errCnt++;
                                }
                            }
                        }

                        // 给用户的提示
                        result = "操作完毕！共选中 " + arrStr.Length.ToString() + " 条记录，更新成功 " + okCnt.ToString() + " 条，失败 " + errCnt.ToString() + " 条！";
                        break;

                        #endregion 禁用记录
                    }
                default:
                    break;
            }
        }
        #endregion 本页面的特殊方法

        #region UpdateOrderIndex
        /// <summary>
        /// 执行排序字段的修改
        /// </summary>
        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = String.Empty;

            try
            {
                // Both fields are comma-joined with one entry per row and are paired by position.
                // For example, codes "A,B,C" with values "5,9" give A 5, B 9, and C the default
                // "0".
                string sCategoryCodes = Request.Form["hfCategoryCode"];
                string sVals = Request.Form["txtOrderIndex"];

                string[] arrCategoryCode = sCategoryCodes.Split(',');
                string[] arrVal = sVals.Split(',');

                if (arrCategoryCode.Length > 0)
                {
                    for (int i = 0; i < arrCategoryCode.Length; i++)
                    {
                        string strCategoryCode = arrCategoryCode[i];
                        string strVal = "0";

                        try
                        {
                            // A missing value at this index leaves strVal at "0" instead of
                            // failing.
                            strVal = arrVal[i];
                        }
                        catch
                        {
                        }

                        // A non-numeric value makes int.Parse throw, which ends the loop and
                        // returns false; rows updated before it keep their new order.
                        categoryObj.UpdateOrderIndex(strCategoryCode, int.Parse(strVal));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行处理时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion UpdateOrderIndex

        #region 生成 ShowEditIcon
        /// <summary>
        /// Builds the edit link for one row: categoryLevel 0 calls smodify, and deeper levels call
        /// smodifyChildCategory.
        /// </summary>
        public string ShowEditIcon(string key, string isSysDefine,int categoryLevel)
        {
            // 系统内置的记录不能编辑
            if (isSysDefine == DictDataIsSysDefine.Yes.ToString("d"))
                return "";

            if (categoryLevel == 0)
            {
                // The key is first escaped for the JavaScript string literal and then for the HTML
                // attribute, because the browser undoes the attribute encoding before it runs the
                // script.
                string strRet = "<a href=\"#\" onclick=\"javascript:smodify('" + System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(key)) + "');\"><img src=\"/admin/icons/edit.png\" alt=\"修改\"/></a>";
                return strRet;  
            }
            else
            {
                string strRet = "<a href=\"#\" onclick=\"javascript:smodifyChildCategory('" + System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(key)) + "');\"><img src=\"/admin/icons/edit.png\" alt=\"修改\"/></a>";
                return strRet;
            }
        }
        #endregion

        #region 生成 ShowDeleteIcon
        /// <summary>
        /// Applies the same rule as ShowEditIcon: system-defined rows get no delete link, and other
        /// rows call sdel with the key encoded the same two ways.
        /// </summary>
        public string ShowDeleteIcon(string key, string isSysDefine)
        {
            // 系统内置的记录不能删除
            if (isSysDefine == DictDataIsSysDefine.Yes.ToString("d"))
                return "";

            string strRet = "<a href=\"#\" onclick=\"javascript:sdel('" + System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(key)) + "');\"><img src=\"/admin/icons/delete.png\" alt=\"修改\"/></a>";
            return strRet;
        }
        #endregion

        /// <summary>
        /// Exposes this page's repeater to the base page through this override.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }

    }
}
