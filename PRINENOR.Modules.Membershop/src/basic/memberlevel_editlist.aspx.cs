/*
 * Lists all member levels in one unpaged table ordered by level value, and handles async requests
 * to reload the list, delete one level, or enable or disable the selected levels. Page_Load only
 * clears SqlCondition on the first load, so the list is unfiltered. Act uses that condition to
 * count, load and render rpMain, or applies changes through the shared MemberLevelDict object. The
 * outcome of each action is left as text in result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class memberlevel_editlist : BasePage_EditList_NoFresh
    {
        protected override Repeater RpMainData
        {
            get { return rpMain; }
        }
        private MemberLevelDict levelObj = new MemberLevelDict();

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // An empty condition means that every level is listed and counted.
                this.SqlCondition = string.Empty;
                this.IfSearch = false;
            }
        }

        #region 数据绑定
        /// <summary>
        /// Loads every row matching SqlCondition without paging, sorted by Level_Value ascending.
        /// On error the message goes to result, and the false return stops Act from rendering.
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                string sortCondition = "Level_Value ASC";

                DataTable dt = levelObj.GetDataList(this.SqlCondition, sortCondition);

                this.BindData(dt);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行动作（ajax获取）
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            #region 1.1执行翻页操作
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    this.RdCnt = levelObj.GetDataListCnt(this.SqlCondition);

                }

                // pageIndex is not used: both paging actions reload the whole list.
                bool blnFlag = this.LoadMainData();
                if (!blnFlag)
                {
                    return;
                }

                result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);
                return;
            }
            #endregion

            #region 1.2执行删除、启用、禁用操作
            // customArg has the form "ids$..." and must contain a '$', or indexing [1] throws.
            string className = customArg.Split(new char[] { '$' })[1];

            string ids = customArg.Split(new char[] { '$' })[0];

            // An empty id part writes an ERROR line and ends the response before any change is
            // made.
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idList = ids.Split(',');

            /*--删除--*/
            if (actName == "Del")
            {
                // Deletion takes only a single id. For example, "3,7$x" yields two ids and is
                // refused with a message, while "3$x" passes "3" to Delete.
                if (idList.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }
                else
                {
                    try
                    {
                        string errorMsg = null;
                        bool blnResult = levelObj.Delete(ids, out errorMsg);

                        if (!blnResult)
                        {
                            result = "删除失败：" + errorMsg;
                        }
                        else
                        {
                            result = "删除成功！";
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        result = "删除失败：" + ex.Message;
                        return;
                    }
                }

            }

            /*--启用--*/
            else if (actName == "Enable")
            {
                int succeedCount = 0;
                int errorCount = 0;

                foreach (string id in idList)
                {
                    try
                    {
                        // Each id is enabled separately, and a false return or an exception counts
                        // as a failure without stopping the loop.
                        bool blnResult = levelObj.UpdateStatus(id, ((int)DictDataStatus.Enabled).ToString());
                        if (!blnResult)
                        {
                            errorCount++;
                        }
                        else
                        {
                            succeedCount++;
                        }
                    }
                    catch (Exception)
                    {
                        errorCount++;
                    }
                }

                result = "操作完毕！共选中 " + idList.Length.ToString() + " 条记录，更新成功 " + succeedCount.ToString() + " 条，失败 " + errorCount.ToString() + " 条！";
                return;
            }

            /*--禁用--*/
            else if (actName == "Disable")
            {
                int succeedCount = 0;
                int errorCount = 0;

                foreach (string id in idList)
                {
                    try
                    {
                        // Same per-id counting with the disabled status; for example, 3 ids with
                        // one failure reports 3 selected, 2 succeeded and 1 failed.
                        bool blnResult = levelObj.UpdateStatus(id, ((int)DictDataStatus.Disabled).ToString());
                        if (!blnResult)
                        {
                            errorCount++;
                        }
                        else
                        {
                            succeedCount++;
                        }
                    }
                    catch (Exception)
                    {
                        errorCount++;
                    }
                }

                result = "操作完毕！共选中 " + idList.Length.ToString() + " 条记录，更新成功 " + succeedCount.ToString() + " 条，失败 " + errorCount.ToString() + " 条！";
                return;
            }
            #endregion

        }
        #endregion
    }
}
