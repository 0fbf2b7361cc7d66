/*
 * Lists the gift items of one donation, identified by the "rid" query string, in the rpMain
 * repeater. Page_Load checks the id and, on first load only, clears SqlCondition and sets
 * IfSearch. The "PageTo" action then queries the items ordered by RID, binds them and returns the
 * repeater's rendered markup in result; query errors come back as text in result instead of being
 * thrown.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Sale;
using PRINENOR.Modules.Membershop.Core.Models.Sale;

namespace PRINENOR.Modules.Membershop.gift
{
    public partial class gift_donate_detail : BasePage_EditList_NoFresh
    {
        int RID;
        public GiftDonateInfo donateInfo = new GiftDonateInfo();//业务信息对象

        GiftDonate giftDonate = new GiftDonate();//礼品赠送逻辑组件

        private void Page_Load(object sender, EventArgs e)
        {
            //获取参数
            this.RID = context.GetIntFromQueryString("rid");
            // -1 counts as invalid, so the response ends here before any data is loaded.
            if (this.RID == -1)//无效的参数值
            {
                this.Response.Write("参数bookid的值无效！");
                this.Response.End();
            }

            //show the first load form
            if (!this.Page.IsPostBack)
            { 
                //绑定主数据列表
                this.SqlCondition = "";
                this.IfSearch = true;
            }
        }

       
        /// <summary>
        /// 为主数据DataList控件载入数据内容
        /// </summary>
        private bool LoadMainData()
        {
            //build OrderBy string
            string _orderBy = "RID ASC";


            //qurey data-set
            DataTable dtData = null;
            try
            {
                // With SqlCondition left empty on first load, every item of this RID is fetched.
                dtData = this.giftDonate.GetDonateGiftItems(RID, SqlCondition, _orderBy);
                this.BindData(dtData);
                return true;
            }
            catch (Exception ex)
            {
                // Returning false makes Act skip rendering, so result keeps this error text.
                this.result = "绑定数据时发生异常：" + ex.Message;
                return false;
            }

        }

        #region Act操作及其辅助方法
        protected override void Act(string actName, string customArg, string pageIndex)
        {
            if (actName == "PageTo")
            {
                bool isSuccess = this.LoadMainData();
                if (!isSuccess)
                {
                    return;
                }
                //应用界面 
                this.result = new Control().RenderControl(this.rpMain);
            }
            else
            {
                // customArg is split on '$': the part before it holds ids and the part after it
                // holds a value; with no '$' at all, index 1 throws.
                string tempIDValue = customArg.Split('$')[1];
                string ids = customArg.Split('$')[0];
                if (ids.Length == 0)
                {
                    this.Response.Write("ERROR|参数[ids]的长度为0!");
                    this.Response.End();
                }
            }
        }

        /// <summary>
        /// 为主数据DataList控件Repeater控件载入数据内容
        /// </summary>
        protected override Repeater RpMainData
        {
            get { return this.rpMain; }
        }
        #endregion
    }
}
