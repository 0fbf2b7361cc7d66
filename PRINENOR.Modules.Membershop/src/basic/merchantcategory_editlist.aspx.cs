/*
 * Serves two kinds of request. When the query string carries act=updateorderindex, it saves posted
 * sort indexes for merchant categories and answers through ResponseOk or ResponseError. Otherwise,
 * on first load, it lists every category as a tree flattened into display order. LoadMainData
 * fetches the rows and clones their schema into dtbTarget. BuildCategoryTreeTable then walks the
 * rows from the root and appends them depth-first, and the result is bound to rpMain. Act handles
 * list refreshes, which render the repeater's HTML into result. It also handles Del, Enable and
 * Disable on keys passed in customArg as "keys$value".
 */
using System;

using System.Linq;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.CommonEntities;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// 商户分类编辑列表页
    /// </summary>
    public partial class merchantcategory_editlist : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Business object behind every read, delete, status change and order update on this page.
        /// </summary>
        PRINENOR.Modules.Membershop.Core.Business.Basic.MerchantCategory categoryObj = new PRINENOR.Modules.Membershop.Core.Business.Basic.MerchantCategory();

        /// <summary>
        /// Flattened output table. LoadMainData must recreate it from the source schema before
        /// BuildCategoryTreeTable appends rows to it.
        /// </summary>
        private DataTable dtbTarget;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Repeater rpMain;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];  		//获取当前的操作状态值

            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased, so "UpdateOrderIndex" and "updateorderindex" are handled the same
                // way.
                act = act.ToLower();
                bool ifok = false;
                string errorInfo = null;
                // Only updateorderindex is handled. Any other value leaves ifok false, so
                // ResponseError is called with a null errorInfo.
                switch (act)
                {
                    case "updateorderindex":
                        ifok = UpdateOrderIndex(out errorInfo);
                        break;
                }

                if (ifok)
                {
                    ResponseOk();
                }
                else
                {
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
            }
            else
            {
                if (!Page.IsPostBack)
                {
                    //必须先设置查询条件
                    SqlCondition = "1>0";
                    IfSearch = false;
                    LoadMainData();
                }
            }

        }

        /// <summary>
        /// 绑定数据到表格控件
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                string strOrder = "Order_Index ASC";

                // 带层次关系的商品分类列表
                DataTable dtb = categoryObj.GetDataList(SqlCondition, strOrder);
                // Clone copies only the columns, not the rows, giving an empty table with the same
                // schema for the tree walk to fill.
                dtbTarget = dtb.Clone();
                // An empty parent code marks the top level. For example, A (parent "", order 1), B
                // (parent "", order 2) and A1 (parent A, order 1) come out as A, A1, B.
                BuildCategoryTreeTable("", dtb);
                
                BindData(dtbTarget);
            
                return true;
            }
            catch (Exception ex)
            {
                // On failure the message is left in result and false is returned, so callers such
                // as Act stop before rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// 构建带层次关系的分类列表
        /// </summary>
        /// <param name="parentCode"></param>
        /// <param name="dtbSrc"></param>
        private void BuildCategoryTreeTable(string parentCode, DataTable dtbSrc)
        {
            // Picks the direct children of parentCode, sorted by Order_Index, from the full source
            // table on each call.
            DataRow[] drList = dtbSrc.Select("Parent_Code='" + parentCode + "'", "Order_Index ASC");
            // A category with no children ends this branch of the recursion.
            if (drList == null || drList.Length == 0)
            {
                return;
            }

            // Rows whose Parent_Code matches no loaded category and is not empty are never
            // reached, so they do not appear. Parent codes must form a tree, because a cycle would
            // recurse without end.
            DataTable dtb = drList.CopyToDataTable();
            
            int count = dtb.Rows.Count; 
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Each row is appended before its children are visited, which gives the
                    // pre-order that places children directly under their parent.
                    dtbTarget.Rows.Add(dtb.Rows[i].ItemArray);
                    string _code = dtb.Rows[i]["Category_Code"].ToString();
                    BuildCategoryTreeTable(_code, dtbSrc);
                }
            }


        }


        /// <summary>
        /// Called by the base class with the action name, a "keys$value" argument and a page index.
        /// The page index is ignored here because this list is not paged.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //刷新页面
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // CompletePageTo also recounts the matching records before reloading. PageTo
                    // only reloads.
                    RdCnt = categoryObj.GetDataListCnt(this.SqlCondition);
                }

                if (!LoadMainData())
                {
                    return;
                }

                PRINENOR.Utils.Control ctl = new PRINENOR.Utils.Control();
                // The repeater's rendered HTML is returned through result, so the client can
                // replace the table without a full page reload.
                result = ctl.RenderControl(this.rpMain);
                return;
            }

            // customArg must contain a '$'. Without one, index 1 is out of range and this line
            // throws.
            string actValue = customArg.Split('$')[1];
            string actKey = customArg.Split('$')[0];

            if (actKey.Length == 0)
            {
                // An empty key list writes an error line and ends the response, so none of the
                // actions below run.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            // Keys are comma-separated. Del accepts one key, while Enable and Disable loop over
            // all of them.
            string[] ids = actKey.Split(',');

            //删除
            if (actName == "Del")
            {
                if (ids.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;

                    // Delete takes the category code as a string and reports the reason for any
                    // refusal through errorInfo.
                    if (!categoryObj.Delete(actKey, out errorInfo))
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

            else if (actName == "Enable")
            {
                // Each key is updated on its own, and a false return or an exception counts as a
                // failure without stopping the loop. For example, with three keys where one update
                // throws, the message reports 3 selected, 2 succeeded and 1 failed.
                int succ = 0;
                int fail = 0;
                foreach (string k in ids)
                {
                    try
                    {
                        // The status is stored as the integer value of DictDataStatus.Normal,
                        // written as a decimal string.
                        if (!(categoryObj.UpdateStatus(k, ((int)DictDataStatus.Normal).ToString("d"))))
                        {
                            fail++;
                            continue;
                        }
                        succ++;
                        continue;
                    }
                    catch (Exception)
                    {
                        fail++;
                        continue;
                    }

                }
                result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + succ.ToString() + " 条，失败 " + fail.ToString() + " 条！";
            }

            else if (actName == "Disable")
            {
                int succ = 0;
                int fail = 0;
                foreach (string k in ids)
                {
                    try
                    {
                        // Same loop as Enable, but it writes the integer value of
                        // DictDataStatus.Disabled.
                        if (!(categoryObj.UpdateStatus(k, ((int)DictDataStatus.Disabled).ToString("d"))))
                        {
                            fail++;
                            continue;
                        }
                        succ++;
                        continue;
                    }
                    catch (Exception)
                    {
                        fail++;
                        continue;
                    }

                }
                result = "操作完毕！共选中 " + ids.Length.ToString() + " 条记录，更新成功 " + succ.ToString() + " 条，失败 " + fail.ToString() + " 条！";
            }
        }


        /// <summary>
        /// 更新商品分类的排序码
        /// </summary>
        /// <returns></returns>
        private bool UpdateOrderIndex(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                //商品分类
                string codeArr = Request.Form["hfCategoryCode"];
                //排序码
                string indexArr = Request.Form["txtOrderIndex"];

                // The two posted fields are parallel comma lists, so the i-th code receives the
                // i-th index. If either field is missing, Split throws here and the outer catch
                // returns false.
                string[] code = codeArr.Split(',');
                string[] index = indexArr.Split(',');

                if (code.Length > 0)
                {
                    for (int i = 0; i < code.Length; i++)
                    {
                        string _key = code[i];
                        // Defaults to 0 when the index list is shorter. For example, codes "A,B,C"
                        // with indexes "5,7" give C an order index of 0.
                        string _val = "0";

                        try
                        {
                            _val = index[i];
                        }
                        catch
                        {
                        }

                        // A non-numeric index makes int.Parse throw, and the outer catch returns
                        // false. Updates already made for earlier codes in this loop are not
                        // undone.
                        categoryObj.UpdateOrderIndex(_key, int.Parse(_val));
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

        /// <summary>
        /// 显示编辑图标
        /// </summary>
        /// <param name="key"></param>
        /// <param name="isSysDefine"></param>
        /// <returns></returns>
        public string ShowEditIcon(string key, string isSysDefine, int categoryLevel)
        {
            // System-defined categories get no edit link, so they cannot be opened for editing
            // from the list.
            if (isSysDefine == ((int)DictDataIsSysDefine.Yes).ToString("d"))
            {
                return "";
            }

            if (categoryLevel == 0)
            {
                // The key is escaped for JavaScript first and then for an HTML attribute, because
                // it sits inside a JS string literal inside an onclick attribute. Reversing the
                // order would leave the wrong characters escaped.
                return "<a href=\"#\" onclick=\"javascript:smodify('" + System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(key)) + "');\"><img src=\"/admin/icons/edit.png\" alt=\"修改\"/></a>";
            }

            return "<a href=\"#\" onclick=\"javascript:smodify('" + System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(key)) + "');\"><img src=\"/admin/icons/edit.png\" alt=\"修改\"/></a>";
        }



        /// <summary>
        /// 显示删除图标
        /// </summary>
        /// <param name="key"></param>
        /// <param name="isSysDefine"></param>
        /// <returns></returns>
        public string ShowDeleteIcon(string key, string isSysDefine)
        {
            // System-defined categories get no delete link either.
            if (isSysDefine == ((int)DictDataIsSysDefine.Yes).ToString("d"))
            {
                return "";
            }
            // Uses the same two-step escaping as the edit link, so the key reaches sdel intact.
            return "<a href=\"#\" onclick=\"javascript:sdel('" + System.Web.HttpUtility.HtmlAttributeEncode(System.Web.HttpUtility.JavaScriptStringEncode(key)) + "');\"><img src=\"/admin/icons/delete.png\" alt=\"修改\"/></a>";
        }


        /// <summary>
        /// 主数据表格
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base class the repeater it binds and renders.
            get { return this.rpMain; }
        }
        
    }
}
