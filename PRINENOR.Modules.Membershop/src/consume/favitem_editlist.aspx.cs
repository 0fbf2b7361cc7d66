/*
 * Lists the current shop's favourite items, optionally narrowed by a keyword on Item_Name, and
 * deletes selected items in bulk. Page_Load builds SqlCondition on the first request from the shop
 * code and the keywords query value; callbacks then reach Act, which reloads the whole unpaged
 * list through LoadMainData or runs deletes. The search button only redirects with the URL-encoded
 * keyword, so the filter is always rebuilt in Page_Load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using System.Data;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class favitem_editlist : BasePage_EditList_NoFresh
    {
        #region 页面级变量

        /// <summary>
        /// Shared by the list query and the deletes.
        /// </summary>
        FavItem favItem = new FavItem();

        #endregion

        #region 基本方法

        /// <summary>
        /// 页面初始化时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                IfSearch = false;
                this.SqlCondition = "f.Shop_Code='" + ShopCode + "'";

                string keywords = Request.QueryString["keywords"];
                if (!string.IsNullOrEmpty(keywords))
                {
                    // The keyword is escaped before being placed in the LIKE pattern, so its own %
                    // and _ match literally instead of acting as wildcards.
                    this.SqlCondition += " AND Item_Name LIKE '%" + EscapeLikeLiteral(keywords) + "%' ";
                    this.txtKeyWords.Text = keywords;
                    IfSearch = true;
                }
            }
        }

        /// <summary>
        /// 转义 LIKE 字符串常量中的特殊字符
        /// </summary>
        private static string EscapeLikeLiteral(string value)
        {
            // Doubles single quotes and wraps [, % and _ in brackets so each matches literally in
            // a T-SQL LIKE. '[' must be replaced first, or the brackets added for % and _ would be
            // escaped again. Example: 50%_a'b becomes 50[%][_]a''b.
            return value.Replace("'", "''")
                        .Replace("[", "[[]")
                        .Replace("%", "[%]")
                        .Replace("_", "[_]");
        }

        /// <summary>
        /// 加载主数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                // The list is never paged; all matching rows bind at once in Sort_Index order.
                string order_by = "Sort_Index ASC";
                DataTable dtResultData = favItem.GetDataList(this.SqlCondition, order_by);
                BindData(dtResultData);
                return true;
            }
            catch (Exception ex)
            {
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 当执行调用回调函数后将触发该事件
        /// </summary>
        /// <param name="actName">操作名称，前台回调的第一个参数</param>
        /// <param name="customArg">自定义参数，前台回调的第二个参数</param>
        /// <param name="pageIndex">当前页码，前台回调的第三个参数</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            // Both PageTo and CompletePageTo reload the full list and render it; pageIndex is not
            // used.
            if ("PageTo" == actName || "CompletePageTo" == actName)
            {
                if (!LoadMainData())
                {
                    return;
                }
                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);  //将绑定好的repeater，解析成html
            }
            else
            {
                // customArg must hold '<keys>$<rest>' with comma-separated keys before the first
                // '$'; without a '$' the [1] index throws.
                string ids = customArg.Split(new Char[] { '$' })[1];
                string pflags = customArg.Split(new Char[] { '$' })[0];
                if (pflags.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] arrayIDs = pflags.Split(new Char[] { ',' });
                string key = string.Empty;

                //删除操作
                if (actName == "Del")
                {
                    int nSuccess = 0;
                    int nFailure = 0;

                    // Each key is deleted on its own, so one failure does not stop the others; a
                    // key that fails int.Parse, such as the empty entry in '3,,5', counts as a
                    // failure.
                    foreach (string tempKey in arrayIDs)
                    {
                        try
                        {
                            if (!favItem.Delete(int.Parse(tempKey)))
                            {
                                nFailure++;
                            }
                            else
                            {
                                nSuccess++;
                            }
                        }
                        catch (Exception)
                        {
                            nFailure++;
                        }
                    }

                    // Example: keys '3,x,5' where 3 deletes and 5 returns false gives 3 selected,
                    // 1 deleted, 2 failed.
                    this.result = "操作完毕！共选中 " + arrayIDs.Length.ToString() + " 条记录，成功删除 " + nSuccess.ToString() + " 条，失败 " + nFailure.ToString() + " 条！";
                }
            }
        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            // Text equal to the box's tooltip placeholder is treated as empty, so no LIKE clause
            // is added after the redirect.
            string keywords = txtKeyWords.Text.Trim() == base.keywords_ToolTip ? "" : txtKeyWords.Text.Trim();
            string searchLink = "keywords=" + Server.UrlEncode(keywords);
            Response.Redirect(Request.CurrentExecutionFilePath + "?" + searchLink, true);
        }

        #endregion

        #region base 抽象方法的实现

        protected override Repeater RpMainData { get { return rpMain; } }

        #endregion
    }
}
