/*
 * Lists gift categories and answers list actions posted back to it. On the first GET, Page_Load
 * sets the base class's SqlCondition to "1>0", which matches every row, and clears IfSearch. Later
 * requests reach the Act override. "PageTo" and "CompletePageTo" reload the table into rpMain and
 * return its rendered markup in the shared result field. Every other action reads record ids from
 * customArg and then deletes one category or changes the status of each selected one. Each outcome
 * is reported through result as a message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.CommonEntities;

namespace PRINENOR.Modules.Membershop.gift
{
    /// <summary>
    /// 说明：礼品分类修改-列表页
    /// 创建时间：2013-4-8
    /// </summary>
    public partial class gift_category_editlist : BasePage_EditList_NoFresh
    {
        #region 声明变量
        /// <summary>
        /// One business object per page instance, shared by LoadMainData and every branch of Act.
        /// </summary>
        GiftCategory categoryObj = new GiftCategory();
        #endregion

        #region Page_Load
        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //拼接查询条件
                SqlCondition = "1>0";//此处设置初始的查询条件
                // The list starts unfiltered; nothing on this page sets IfSearch to true.
                IfSearch = false;
            }
        }
        #endregion

        #region LoadMainData
        /// <summary>
        /// Returns false after putting the error text into result. Act must then stop at once, or
        /// the rendered markup would overwrite that message.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                string orderBy = "Category_Code ASC";
                // The whole matching set is fetched in Category_Code order. No page index is
                // passed, so this list is not paged.
                DataTable dt = categoryObj.GetDataList(SqlCondition, orderBy);
                BindData(dt);
                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region Act
        /// <summary>
        /// The pageIndex argument is never read here, because LoadMainData always binds the full
        /// list.
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // Only "CompletePageTo" recomputes RdCnt from the current condition. Plain
                    // "PageTo" keeps the count that is already stored.
                    RdCnt = categoryObj.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData())
                {
                    return;
                }

                // The rendered rpMain markup becomes the response text in result.
                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
            }
            else
            {
                // customArg has the form "ids$other". For example, "4,7$" gives recrd_id "4,7". A
                // customArg with no '$' makes index [1] throw before any check runs.
                string[] ids = customArg.Split(new Char[] { '$' })[1].Split(new Char[] { ',' });
                string recrd_id = customArg.Split(new Char[] { '$' })[0];

                // An empty id part writes an "ERROR|" prefixed message and ends the response.
                if (recrd_id.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }

                string[] _ids = recrd_id.Split(new Char[] { ',' });

                //删除
                if (actName == "Del")
                {
                    // Delete takes exactly one id. "4,7" splits into two entries and is rejected
                    // before any database call.
                    if (_ids.Length > 1)
                    {
                        result = "每次只能选中一项进行删除！";
                        return;
                    }
                    try
                    {
                        string errorInfo = null;
                        // Delete reports its refusal reason through errorInfo. An exception is
                        // turned into the same failure prefix.
                        if (!categoryObj.Delete(recrd_id, out errorInfo))
                            result = "删除失败：" + errorInfo;
                        else
                            result = "删除成功！";
                    }
                    catch (Exception ex)
                    {
                        result = "删除失败：" + ex.Message;
                    }
                }
                else if (actName == "Enable")
                {
                    int successCount = 0;
                    int failCount = 0;

                    // Each id is updated on its own, so one failure does not stop the rest. The
                    // continue skips failCount, so exceptions and false returns both count as
                    // failures.
                    foreach (string id in _ids)
                    {
                        try
                        {
                            // The Enabled enum member is cast to int and formatted as a numeric
                            // string for UpdateStatus.
                            bool success = categoryObj.UpdateStatus(id, ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled).ToString("d"));
                            if (success)
                            {
                                successCount++;
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                        }

                        failCount++;
                    }

                    // successCount plus failCount always equals _ids.Length. For example, 3
                    // selected with 1 failure reports 2 succeeded and 1 failed.
                    result = "操作完毕！共选中 " + _ids.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                }
                else if (actName == "Disable")
                {
                    int successCount = 0;
                    int failCount = 0;

                    foreach (string id in _ids)
                    {
                        try
                        {
                            // Same loop as Enable, but it writes the Disabled value.
                            bool success = categoryObj.UpdateStatus(id, ((int)PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Disabled).ToString("d"));
                            if (success)
                            {
                                successCount++;
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                        }

                        failCount++;
                    }

                    result = "操作完毕！共选中 " + _ids.Length + " 条记录，更新成功 " + successCount + " 条，失败 " + failCount + " 条！";
                }
            }
        }
        #endregion

        #region RpMainData
        /// <summary>
        /// Hands rpMain to the base class as the repeater it binds and renders.
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        #endregion
    }
}
