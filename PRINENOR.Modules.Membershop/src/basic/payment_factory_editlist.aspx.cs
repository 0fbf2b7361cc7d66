/*
 * Shows all payment factory records in one unpaged Repeater ordered by Factory_Code, using the
 * same Act protocol as the other list pages. Page_Load sets SqlCondition to the always-true "1>0"
 * on first load, and Act renders the Repeater for both paging action names.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Payonline.Core.Business;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.FX.Core.Config;

namespace PRINENOR.Modules.Membershop.basic
{
    public class payment_factory_editlist : BasePage_EditList_NoFresh
    {
        PaymentFactory paymentFactory = new PaymentFactory();
        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected Repeater rpMain;

        #region 页面初始化，显示搜索窗体
        private void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //是否搜索
                SqlCondition = "1>0";
                IfSearch = false;
            }
        }
        #endregion

        #region 加载主体数据
        private bool LoadMainData()
        {
            try
            {
                string orderBy = "Factory_Code ASC";
                // No page number or page size is passed, so every row matching SqlCondition is
                // loaded and bound.
                DataTable dtb = paymentFactory.GetDataList(SqlCondition, orderBy);

                // BindData is used instead of BindDataAndPager, so no pager is bound.
                this.BindData(dtb);

                return true;
            }
            catch (Exception ex)
            {
                result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion

        #region 执行操作
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            //执行分页操作
            if (actName == "PageTo" || actName == "CompletePageTo")
            {

                if (actName == "CompletePageTo")
                {
                    // RdCnt is refreshed only for CompletePageTo; LoadMainData loads every row
                    // either way.
                    RdCnt = paymentFactory.GetDataListCnt(SqlCondition);
                }

                if (!LoadMainData())
                    return;

                this.result = new PRINENOR.Utils.Control().RenderControl(this.rpMain);

                return;
            }

            // customArg has the form "ids$keyNo", as on the merchant list; an empty id list ends
            // the request through Response.End.
            string[] tempArr = customArg.Split(new char[] { '$' });
            string keyNo = tempArr[1];
            string ids = tempArr[0];
            if (ids.Length == 0)
            {
                Response.Write("ERROR|参数[ids]的长度为0!");
                Response.End();
            }

            string[] idArr = ids.Split(new char[] { ',' });
        }
        #endregion

        /// <summary>
        /// 主体数据邦定Repeater
        /// </summary>
        protected override Repeater RpMainData
        {
            get
            {
                // The base page gets the Repeater to bind through this override.
                return rpMain;
            }
        }
    }
}
