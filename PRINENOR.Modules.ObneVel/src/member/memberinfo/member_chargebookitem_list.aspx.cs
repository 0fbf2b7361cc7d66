/*
 * Shows, without paging, the charge items that belong to one master record, chosen by the masterid
 * query value. Page_Load reads masterid on every request, postbacks included, so Act can use it.
 * LoadMainData fetches the items through ChargeMaster.GetChargeItemDataList and binds them with
 * BindData.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;

using PRINENOR.Modules.ObneVel.Core.Business.Consume;


namespace PRINENOR.Modules.ObneVel.member.memberinfo
{
    /// <summary>
    /// 项目列表
    /// </summary>
    public class member_chargebookitem_list : BasePage_EditList_NoFresh
    {
        private int masterID;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected Repeater myRepeater;

        /// <summary>
        /// 字段chargemaster对象
        /// </summary>
        private ChargeMaster chargeBookItemObj = new ChargeMaster();

        private void Page_Load(object sender, EventArgs e)
        {
            // The code treats -1 as a missing or invalid masterid. The response ends with a
            // message before any data is loaded.
            masterID = context.GetIntFromQueryString("masterid");
            if (masterID == -1)
            {
                Response.Write("参数masterid的值无效！");
                Response.End();
            }


            if (!this.Page.IsPostBack)
            {
                // SqlCondition stays empty because the rows are selected by masterID alone.
                base.SqlCondition = "";
                base.IfSearch = true;
            }
        }

        #region 数据绑定相关

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private bool LoadMainData()
        {
            try
            {
                DataTable dt = chargeBookItemObj.GetChargeItemDataList(masterID);

                base.BindData(dt);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// 一定要覆盖Repeater，以便在业务层基页面可以找到控件
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.myRepeater; }
        }

        #endregion 数据绑定相关

        /// <summary>
        /// 处理自定义行为
        /// </summary>
        /// <param name="actName"></param>
        /// <param name="customArg"></param>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //处理翻页
            if (actName == "PageTo")
            {
                // PageTo ignores pageIndex and reloads the whole list for masterID, since this
                // page has no paging.
                if (!LoadMainData())
                {
                    return;
                }
                this.result = new PRINENOR.Utils.Control().RenderControl(myRepeater);
                return;
            }

            // customArg is "ids$extra". Without a '$', the index 1 lookup throws before the id
            // check runs.
            string extraArg = customArg.Split('$')[1];//对应该行的备注

            string ids = customArg.Split('$')[0]; //获取所有选中行的billCode.用逗号分隔

            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idsArray = ids.Split(',');
        }

    }
}
