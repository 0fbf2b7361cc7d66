/*
 * Lists every member level without paging and changes levels through Act. Page_Load clears
 * SqlCondition on first load, so LoadMainData reads all levels ordered by Level_Value. The base
 * page calls Act to render the list into result, delete one level, or enable or disable a set of
 * levels. Non-paging actions take customArg as "ids$parameter" with comma-separated level codes,
 * as the employee list does.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.basic
{
    /// <summary>
    /// 会员等级列表
    /// </summary>
    public partial class memberlevel_editlist : BasePage_EditList_NoFresh
    {
        private void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // An empty condition applies no filter, so every level is listed.
                this.SqlCondition = string.Empty;
                this.IfSearch = false;
            }
        }

        /// <summary>
        /// The same instance serves both LoadMainData and every branch of Act.
        /// </summary>
        private MemberLevelDict levelObj = new MemberLevelDict();
        private bool LoadMainData()
        {
            try
            {
                string orderSql = "Level_Value ASC";
                // Every matching row is bound in a single call with no page size, unlike the paged
                // employee list.
                DataTable dataList = this.levelObj.GetDataList(this.SqlCondition, orderSql);
                BindData(dataList);

                return true;
            }
            catch (Exception ex)
            {
               
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                if (actName == "CompletePageTo")
                {
                    // The record count is refreshed only for CompletePageTo; PageTo keeps the
                    // earlier RdCnt.
                    this.RdCnt = this.levelObj.GetDataListCnt(this.SqlCondition);
                }
                if (!this.LoadMainData())
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }


            string parameter = customArg.Split(new char[]
			{
				'$'
			})[1];
            string ids = customArg.Split(new char[]
			{
				'$'
			})[0];
            if (ids.Length == 0)
            {
                this.Response.Write("ERROR|参数[ids]的长度为0!");
                this.Response.End();
            }
            string[] idarr = ids.Split(new char[]
			{
				','
			});
            if (actName == "Del")
            {
                // Delete accepts exactly one level; when several are selected nothing is deleted.
                if (idarr.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }

                try
                {
                    string errorInfo = null;

                    // Because only one id is allowed, the whole ids string is that single code.
                    if (!levelObj.Delete(ids, out errorInfo))
                    {
                        this.result = "删除失败：" + errorInfo;
                        return;
                    }

                    this.result = "删除成功！";
                    return;
                }
                catch (Exception ex) { this.result = "删除失败：" + ex.Message; return; }
            }
            if (actName == "Enable")
            {
                int successCount = 0;
                int failCount = 0;
                // Each level is updated on its own, and an exception counts as one failure, so the
                // totals always add up to the number of selected codes.
                for (int i = 0; i < idarr.Length; i++)
                {
                    string levelCode = idarr[i];
                    try
                    {
                        // Status is stored as the enum's numeric value in text form.
                        if (!levelObj.UpdateStatus(levelCode, MemberLevel.Status.Enabled.ToString("d")))
                        {
                            failCount++;
                        }
                        else
                        {
                            successCount++;
                        }
                    }
                    catch (Exception)
                    {
                        failCount++;
                    }
                }
                this.result = "操作完毕！共选中 " + idarr.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
                return;
            }
            // Any action name not handled above leaves result unchanged.
            if (actName == "Disable")
            {
                int successCount = 0;
                int failCount = 0;
                for (int i = 0; i < idarr.Length; i++)
                {
                    string levelCode = idarr[i];
                    try
                    {
                        if (!levelObj.UpdateStatus(levelCode, MemberLevel.Status.Disabled.ToString("d")))
                        {
                            failCount++;
                        }
                        else
                        {
                            successCount++;
                        }
                    }
                    catch (Exception)
                    {
                        failCount++;
                    }
                }
                this.result = "操作完毕！共选中 " + idarr.Length.ToString() + " 条记录，更新成功 " + successCount.ToString() + " 条，失败 " + failCount.ToString() + " 条！";
            }
        }
        /// <summary>
        /// The base page reaches the level repeater through this property.
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                return this.myRepeater;
            }
        }
    }
}
