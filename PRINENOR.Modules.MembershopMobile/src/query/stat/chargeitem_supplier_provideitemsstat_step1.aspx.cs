/*
 * Lists the current shop's suppliers in normal status as a paged Repeater, with an optional
 * keyword filter. The first GET builds the SQL condition, counts the matching suppliers and stores
 * the condition, record count, page count and page size in hidden fields. A request carrying
 * act=PageTo returns the HTML produced by the inherited PageTo instead. LoadMainData fetches one
 * page sorted by supplier code and renders rpMain to a string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.MembershopMobile.WebBase;
using PRINENOR.Controls;
using PRINENOR.Utils;
using PRINENOR.BizComponents.CommonEntities.Enums;

namespace PRINENOR.Modules.MembershopMobile.query.stat
{
    public partial class chargeitem_supplier_provideitemsstat_step1 : PRINENOR.Modules.MembershopMobile.WebBase.BasePage_EditList_Pager_NoFresh_Model1
    {
        private void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act replaces normal rendering. Only "PageTo" writes a result; any
            // other value reaches ResponseError with the unknown-parameter message, because
            // isSuccess stays false.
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
                // ToString("d") writes the enum's numeric value, so Status is compared with that
                // number as text.
                SqlCondition = "Status='" + DictDataStatus.Normal.ToString("d") + "' AND Shop_Code='" + ShopCode + "'";

                #region 搜索条件
                if (Request.QueryString["issearch"] != null)
                {
                    string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(Request.QueryString["keywords"]);
                    if (!string.IsNullOrEmpty(keywords))
                    {
                        // The filtered keyword matches supplier name or supplier code as a
                        // substring and is put back into txtKeywords.
                        SqlCondition += " AND (Supplier_Name LIKE '%" + keywords + "%' OR Supplier_Code LIKE '%" + keywords + "%')";
                        this.txtKeywords.Text = keywords;
                        IfSearch = true;
                    }
                }
                #endregion

                RdCnt = PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.GetDataListCnt(SqlCondition);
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
                // The sort order is fixed and nothing in the request changes it. On any exception,
                // result carries the exception message and the method returns false.
                string customArgs = "Supplier_Code ASC";
                DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.Supplier.GetDataList(currPage, pageSize, SqlCondition, customArgs);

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
