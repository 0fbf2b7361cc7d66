/*
 * Lists charge items of product or material type as a paged Repeater for picking an item, with an
 * optional keyword search. The items must belong to the current shop or to shop code '000', and
 * three fixed item codes are left out. The first GET builds the condition, counts matches through
 * ChargeItem.GetDataListCnt and stores the condition and counts in hidden fields. For act=PageTo,
 * the inherited PageTo uses LoadMainData, which fetches one page sorted by input code and renders
 * rpMain.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.FX.WebBase;
using memberObj = PRINENOR.BizComponents.Member.API;
using shopObj = PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Utils;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using PRINENOR.Modules.Shop.Core.Business;
using System.Web;
using PRINENOR.Controls;
using PRINENOR.Modules.Membershop.Core.Business.Query;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class chargeitem_supplysource_selectitem : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        private void Page_Load(object sender, EventArgs e)
        {
            // Only "PageTo" writes a result. Any other non-empty act reaches ResponseError with
            // the unknown-parameter message, because isSuccess stays false.
            string action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(action))
            {
                bool isSuccess = false;
                string errMsg = null;
                string result = string.Empty;
                switch (action)
                {
                    case "PageTo":
                        result = PageTo();
                        Response.Write(result);
                        Response.End();
                        return;
                    default:
                        errMsg = "未知的参数值：act=" + action;
                        break;
                }
                if (isSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errMsg);
                }
                return;
            }

            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);
                IfSearch = true;
                // ToString("d") writes the numeric values of the Product and Meterials enum
                // members, so Item_Type is compared with those numbers as text. The two shop codes
                // are joined with OR, so items from either shop are listed.
                SqlCondition = "Item_Code<>'00000' AND Item_Code<>'00001' AND Item_Code<>'00002' AND (Item_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Product.ToString("d") + "' OR Item_Type='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemType.Meterials.ToString("d") + "') AND (Shop_Code='000' OR Shop_Code='" + ShopCode + "') ";

                #region 搜索条件
                if (Request.QueryString["issearch"] != null)
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        // One keyword is matched as a substring against item name, item code and
                        // input code, and it is put back into txtKeywords.
                        SqlCondition += " AND (Item_Name LIKE '%" + keywords + "%' OR Item_Code LIKE '%" + keywords + "%' OR Input_Code LIKE '%" + keywords + "%')";
                        this.txtKeywords.Text = keywords;
                        IfSearch = true;
                    }
                }
                #endregion

                // The count uses the same condition as the page queries, so PageCnt matches the
                // rows that LoadMainData can return.
                RdCnt = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetDataListCnt(SqlCondition);
                PageCnt = GetPageCount(RdCnt, PageSize);
                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }

        #region 第三步：加载主数据
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // The sort order is fixed, and nothing in the request changes it. On any
                // exception, result holds the exception message and the method returns false.
                string customArgs = "Input_Code ASC";

                DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.ChargeItem.GetDataList(currPage, pageSize, SqlCondition, customArgs);

                BindDataAndPager(currPage, dt);

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;


            }
            catch (Exception ex)
            {
                result = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 返回主数据的Repeater控件。该控件将调用RenderControl生成Html代码
        /// </summary>
        protected override Repeater RpMainData//用Litter 有问题
        {
            get { return this.rpMain; }
        }
        #endregion
    }
}
