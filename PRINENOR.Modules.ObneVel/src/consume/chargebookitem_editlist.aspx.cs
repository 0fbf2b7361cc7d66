/*
 * Lists the charge item rows that belong to one master charge record, whose ID comes from the
 * masterid query string. Page_Load reads and checks that ID on every request and, on the first
 * load, sets the search flag with an empty condition. Later asynchronous calls reach Act. A
 * "PageTo" action runs LoadMainData, which fetches all items for masterID through ChargeMaster and
 * binds them, and the repeater is then rendered into result.
 */
using System;
using System.Web.UI.WebControls;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;
using PRINENOR.Utils;
using System.Data;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class chargebookitem_editlist : PRINENOR.Modules.ObneVel.WebBase.BasePage_EditList_NoFresh
    {
        /// <summary>
        /// 消费收银明细单业务类对象
        /// </summary>
        ChargeMaster chargeBookItemObj = new ChargeMaster();

        /// <summary>
        /// 主收银单RID
        /// </summary>
        int masterID;

        /// <summary>
        /// 页面载入
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            //获取masterid
            masterID = context.GetIntFromQueryString("masterid");
            // -1 is the value treated as a missing or invalid masterid. Response.End stops the
            // request so no later step runs with it.
            if (masterID == -1)
            {
                Response.Write("参数bookid的值无效！");
                Response.End();
            }

            //首次加载
            if (!this.Page.IsPostBack)
            {
                #region 构造查询条件

                //是否查询标记
                this.IfSearch = true;
                // An empty condition is enough because LoadMainData filters by masterID alone and
                // does not use SqlCondition.
                this.SqlCondition = "";
                #endregion

            }
        }

        /// <summary>
        /// 载入数据
        /// </summary>
        private bool LoadMainData()
        {
            try
            {
                DataTable dt = chargeBookItemObj.GetChargeItemDataList(masterID);
                this.BindData(dt);

                return true;
            }
            catch (Exception ex)
            {
                // On failure the message is put in result, and false makes Act return before the
                // repeater is rendered.
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 响应异步局部提交
        /// </summary>
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //翻页
            if (actName == "PageTo")
            {
                if (!LoadMainData()) { return; }

                result = new PRINENOR.Utils.Control().RenderControl(this.myRepeater);

                return;
            }
            else
            {
                // customArg is expected as "ids$text": the part before the first '$' is the
                // selection and the part after it the input text. A customArg without '$' makes
                // the index 1 lookup throw.
                string inputText = customArg.Split('$')[1];
                string selVal = customArg.Split('$')[0];
                if (selVal.Length == 0)
                {
                    Response.Write("ERROR|参数[ids]的长度为0!");
                    Response.End();
                }
                string[] selValArray = selVal.Split(',');
            }
        }

        protected override System.Web.UI.WebControls.Repeater RpMainData
        {
            get
            {
                return myRepeater;
            }
        }
    }
}
