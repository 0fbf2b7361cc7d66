/*
 * Lists ad zone categories in a repeater and handles paging and deletion through the base list
 * page's Act callback. Paging actions query rows by SqlCondition in Category_ID order, bind them,
 * and return the repeater's rendered HTML in result; CompletePageTo also recounts the rows first.
 * Any other action carries a customArg of ids and extra data separated by '$'. Del removes one
 * category at a time and reports the outcome in result.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using PRINENOR.Utils;

using PRINENOR.Modules.Portal.Core.Config;

using PRINENOR.Modules.Portal.Core.Business.CM;

namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class adzonecategory_editlist : PRINENOR.Modules.Portal.WebBase.BasePage_EditList_NoFresh
    {
        private AdZoneCategory category = new AdZoneCategory();

        #region PageLoad

        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // 1>0 is always true, so the first load lists every category with no search
                // active.
                SqlCondition = "1>0";
                IfSearch = false;
            }
        }

        #endregion

        /// <summary>
        /// 装载数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                string orderField = "Category_ID ASC";

                DataTable dtb = category.GetDataList(SqlCondition, orderField);

                BindData(dtb);

                return true;
            }
            catch (Exception ex)
            {
                // Failure is reported through result, and the false return stops Act before
                // rendering.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="actName">操作名</param>
        /// <param name="customArg">操作参数</param>
        /// <param name="pageIndex">当前页</param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if ((actName == "PageTo") || (actName == "CompletePageTo"))
            {
                if (actName.Equals("CompletePageTo"))
                {
                    // Only a full refresh recounts RdCnt; a plain PageTo reuses the existing
                    // count.
                    this.RdCnt = category.GetDataListCnt(SqlCondition);
                }
                if (!LoadMainData())
                    return;

                PRINENOR.Utils.Control control = new PRINENOR.Utils.Control();

                result = control.RenderControl(rpMain);

                return;
            }

            // A customArg of "12$a,b" gives ids "12" and data {"a","b"}. Without a '$', the [1]
            // index throws.
            string[] dictData = customArg.Split('$')[1].Split(',');

            string ids = customArg.Split('$')[0];

            if (ids.Length == 0)
            {
                // Response.End stops the request here, so an empty id list never reaches Del.
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idS = ids.Split(',');

            if (actName == "Del")
            {
                // Only one id is accepted, so "3,5" is refused, since int.Parse below takes the
                // whole ids string.
                if (idS.Length > 1)
                {
                    result = "每次只能选中一项进行删除！";
                    return;
                }
                try
                {
                    string errDesc = null;
                    bool isSucess = category.Delete(int.Parse(ids), ref errDesc);
                    if (!isSucess)
                    {
                        result = "删除失败：" + errDesc;
                        return;
                    }
                    else
                    {
                        result = "删除成功！";
                    }
                }
                catch (Exception ex)
                {
                    result = "删除失败：" + ex.Message;
                    return;
                }
            }
        }

        /// <summary>
        /// 列表数据债对象
        /// </summary>
        protected override Repeater RpMainData
        {
            // Hands rpMain to the base class as the repeater it binds.
            get { return rpMain; }
        }
    }
}
