/*
 * Lists gift categories and carries out the list page's AJAX actions. Page_Load sets an
 * always-true filter on the first load. The base class then calls Act with an action name and a
 * customArg of the form "ids$rest". Paging actions rebind the Repeater and return its rendered
 * HTML, while Del, Enable and Disable work on the selected category codes. Every outcome is
 * reported through the inherited result field.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Gift;
using PRINENOR.Modules.ObneVel.Core.Model.Basic;

namespace PRINENOR.Modules.ObneVel.gift
{
    public partial class gift_category_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_NoFresh
    {
        #region 实例化相应的业务对象

        /// <summary>
        /// Business object used for counting, listing, deleting and status changes.
        /// </summary>
        private PRINENOR.Modules.ObneVel.Core.Business.Gift.GiftCategoryDict categoryObj = new PRINENOR.Modules.ObneVel.Core.Business.Gift.GiftCategoryDict();

        #endregion

        #region 属性

        /// <summary>
        /// 显示列表信息的Repeater控件
        /// </summary>
        protected override Repeater RpMainData
        {
            // The base class reaches the list's Repeater through this property.
            get { return myRepeater; }
        }

        #endregion


        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // An always-true condition, so the first load lists every category, without a
                // filter.
                this.SqlCondition = "1>0";
                IfSearch = false;//初始化是否进行了检索
            }
            //End if not Postback
        }

        /// <summary>
        /// 从后台获取数据，实际数据加载
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                // Categories are listed in ascending order of category code.
                string orderby = DBTable.Gift_Category_Dict.Field.Category_Code + " ASC";

                DataTable dtbl = this.categoryObj.GetDataList(base.SqlCondition, orderby);
                this.BindData(dtbl);　//绑定数据
                return true;
            }
            catch (Exception ex)
            {
                // The failure text goes into result; Act then returns without rendering the
                // Repeater.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //判断是否处于Page操作
            if (actName == "PageTo" || actName == "CompletePageTo")
            {
                // Only CompletePageTo recounts the total rows; PageTo keeps the existing RdCnt.
                if (actName == "CompletePageTo") RdCnt = this.categoryObj.GetDataListCnt(base.SqlCondition);　//获取总记录数
                if (!LoadMainData()) return;    //传输当前页到下一个页面，执行相应操作
                // The rendered Repeater markup becomes the response text for the paging call.
                result = new PRINENOR.Utils.Control().RenderControl(myRepeater);  //加载无数据时，分页控件是否显示，需要注意
                return;
            }
            // customArg must contain a '$'. For example, "12,15$3" gives pageBackInfo "3" and _ids
            // "12,15".
            string pageBackInfo = customArg.Split('$')[1];
            string _ids = customArg.Split('$')[0];//【重要】必须在每一个分支都存在字符串_ids
            // An empty id list ends the response at once with an error line.
            if (_ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }
            string[] ids = _ids.Split(',');

            if (actName == "Del")
            {
                // Deletion is limited to one selected category per request.
                if (ids.Length > 1)
                {
                    this.result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string deleteError = null;
                    // The raw _ids string is passed; at this point it holds exactly one code.
                    if (!this.categoryObj.Delete(_ids, out deleteError))
                    {
                        this.result = "删除失败：" + deleteError;
                    }
                    else
                    {
                        this.result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    this.result = "删除失败：" + ex.Message;
                    return;
                }
            }
            else if (actName == "Enable")
            {
                // Each code is handled on its own, so a false return or an exception counts as one
                // failure and the loop continues with the next code.
                int countForSucc = 0;
                int countForFail = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        if (!this.categoryObj.UpdateStatus(id, ((int)PRINENOR.Modules.ObneVel.Core.Enums.GiftCategoryStatus.Enabled).ToString("d")))
                        {
                            countForFail++;
                        }
                        else
                        {
                            countForSucc++;
                        }
                    }
                    catch (Exception ex)
                    {
                        countForFail++;
                    }
                }//end foreach
                // For example, 3 selected codes where one update fails gives a summary of 3
                // selected, 2 succeeded and 1 failed.
                this.result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + countForSucc + " 条，失败 " + countForFail + " 条！";
            }
            else if (actName == "Disable")
            {
                int countForSucc = 0;
                int countForFail = 0;
                foreach (string id in ids)
                {
                    try
                    {
                        // Mirrors Enable, but sets the Disabled status value.
                        if (!this.categoryObj.UpdateStatus(id, ((int)PRINENOR.Modules.ObneVel.Core.Enums.GiftCategoryStatus.Disabled).ToString("d")))
                        {
                            countForFail++;
                        }
                        else
                        {
                            countForSucc++;
                        }
                    }
                    catch (Exception ex)
                    {
                        countForFail++;
                    }
                }//end foreach
                this.result = "操作完毕！共选中 " + ids.Length + " 条记录，更新成功 " + countForSucc + " 条，失败 " + countForFail + " 条！";
            }
        }  
    }
}
