/*
 * Backs a page that lists one shop's favourite items and saves their display order. Page_Load
 * takes one of two paths: with an "act" query value it runs that action and replies through
 * ResponseOk or ResponseError, and otherwise, on first load, it builds SqlCondition from the shop
 * code and an optional keyword. The base page calls Act for paging, which loads rows ordered by
 * Sort_Index and renders rpMain into result, and for SaveSortIndex, which stores each id's
 * position as its sort index. Save instead takes paired id and index lists from posted form
 * fields.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;
using PRINENOR.FX.Core.Config;

using PRINENOR.Utils;

using PRINENOR.BizComponents.SystemBasic.Entities.Enums;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class favitem_sort : BasePage_EditList_NoFresh
    {
        /// <summary>
        /// Shared by LoadMainData, Act and Save during the same request.
        /// </summary>
        FavItem favItem = new FavItem();

        private void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];

            //如果存在传递参数，则不加载页面，只执行动作
            if (!string.IsNullOrEmpty(act))
            {
                // Lowercased so that "Save" or "SAVE" also match the case below.
                act = act.ToLower();

                bool isOK = false;
                string errorInfo = null;

                switch (act)
                {
                    case "save":
                        isOK = Save(out errorInfo);
                        break;
                }

                // Any act other than "save" leaves isOK false and errorInfo null, so act=Delete is
                // answered with the unknown-parameter message ending in "act=delete".
                if (isOK)
                {
                    ResponseOk();
                    return;
                }
                else
                {
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }

                    ResponseError(errorInfo);

                    return;
                }
            }

            //加载页面
            if (!Page.IsPostBack)
            {

                //**生成基础查询条件  
                IfSearch = false;
                // The base filter keeps the list to the current shop; any keyword condition is
                // appended to it.
                SqlCondition = "f.Shop_Code='" + ShopCode + "'";

                //查询条件加载
                string keyWords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);

                if (!string.IsNullOrEmpty(keyWords))
                {
                    // The keyword may appear anywhere in Item_Name, and the box is refilled so the
                    // search stays visible.
                    SqlCondition += " AND Item_Name LIKE '%" + keyWords + "%' ";
                    txtKeyWords.Text = keyWords;

                    IfSearch = true;
                }
            }
        }

        #region 加载数据

        /// <summary>
        /// 加载收藏项目数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                // Ascending Sort_Index shows the items in their saved order.
                string orderBy = "Sort_Index ASC";
                DataTable data = favItem.GetDataList(SqlCondition, orderBy);

                //绑定数据
                BindData(data);

                return true;
            }
            catch (Exception ex)
            {
                // The message is left in result and false makes Act return before rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        #endregion

        #region 动作实现

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both paging actions reload the rows and send the repeater's rendered markup back as
            // result.
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (!LoadMainData())
                {
                    return;
                }

                PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();
                result = control.RenderControl(rpMain);

                return;
            }

            // customArg is split on '$' and the part before it holds comma-separated record ids,
            // so "12,7,3$x" yields ids "12,7,3".
            string ridAndCode = customArg.Split('$')[1];
            string ids = customArg.Split('$')[0];
            if (ids.Length == 0)
            {
                // An empty id list is answered with an "ERROR|" text reply and the response is
                // ended.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] arrIDs = ids.Split(',');

            if (actName == "SaveSortIndex")
            {
                int cnt_save_ok = 0;
                int cnt_save_fail = 0;
                // The ids come in their new order, and each one's place in it is its sort index.
                foreach (string rid in arrIDs)
                {
                    try
                    {
                        // For ids "12,7,3" this stores 12→0, 7→1 and 3→2; a false return or a
                        // parse error counts as one failure and the loop goes on.
                        if (!favItem.UpdateSortIndex(int.Parse(rid), Array.IndexOf(arrIDs, rid)))
                        {
                            cnt_save_fail++;
                        }
                        else
                        {
                            cnt_save_ok++;
                        }
                    }
                    catch (Exception)
                    {
                        cnt_save_fail++;
                    }
                }
                // Reports the selected, saved and failed counts.
                result = "操作完毕！共选中 " + arrIDs.Length.ToString() + " 条记录，成功保存 " + cnt_save_ok.ToString() + " 条，失败 " + cnt_save_fail.ToString() + " 条！";
            }
        }

        #endregion

        #region 查询功能

        public void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Text equal to the tooltip placeholder counts as no keyword.
            string keywords = txtKeyWords.Text.Trim() == keywords_ToolTip ? "" : txtKeyWords.Text.Trim();

            string urlString = "keywords=" + Server.UrlEncode(keywords);

            // The redirect starts a new request, where Page_Load reads keywords and rebuilds the
            // filter.
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + urlString, true);
        }

        #endregion

        /// <summary>
        /// 绑定列表数据的Repeater
        /// </summary>
        protected override Repeater RpMainData
        {
            // Gives the base page the repeater that holds the list rows.
            get { return rpMain; }
        }

        #region AJAX方式

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="errorInfo"></param>
        /// <returns></returns>
        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;

            try
            {
                // txtRID and txtSortIndex are parallel comma lists, paired by position.
                string[] arr_rid = Request.Form["txtRID"].Split(',');
                string[] arr_sortIndex = Request.Form["txtSortIndex"].Split(',');

                if (arr_rid.Length > 0)
                {
                    for (int i = 0; i < arr_rid.Length; i++)
                    {
                        string rid = arr_rid[i];
                        // If the index list is shorter, the out-of-range read is caught and the id
                        // gets "0": rids "5,6" with indexes "1" give 5→1 and 6→0.
                        string sortIndex = "0";
                        try
                        {
                            sortIndex = arr_sortIndex[i];
                        }
                        catch
                        {
                        }

                        // The return value is not checked; only an exception, such as a
                        // non-numeric value, ends the loop, and updates already made stay saved.
                        favItem.UpdateSortIndex(int.Parse(rid), int.Parse(sortIndex));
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

        #endregion
    }
}
