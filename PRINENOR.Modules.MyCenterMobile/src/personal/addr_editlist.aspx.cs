/*
 * Lists the current member's shipping addresses with paging and answers requests chosen by the act
 * query parameter. PageTo returns a rendered page of rows. Del removes one address after checking
 * that it belongs to the current member. Both write a reply and end the response. Without act, the
 * first load builds a MemberID filter, counts the matching rows and stores the filter, row count,
 * page count and page size in hidden fields. LoadMainData supplies the rendered repeater HTML for
 * a given page.
 */
using System;
using System.Data;
using PRINENOR.Modules.MyCenterMobile.WebBase;
using PRINENOR.FX.Core;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Utils;

namespace PRINENOR.Modules.MyCenterMobile.personal
{
    public partial class addr_editlist : BasePage_EditList_Pager_NoFresh_Model1
    {
        private string memberID;
        private void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool isOk = false;
                string errInfo = null;
                string rs = string.Empty;
                switch (act)
                {
                    case "PageTo":
                        rs = PageTo();
                        Response.Write(rs);
                        Response.End();
                        return;
                    case "Del":
                        // The reply carries only a 1 or 0 status prefix and a fixed message, and
                        // the detailed errInfo is not included.
                        isOk = Delete(out errInfo);
                        if (isOk)
                        {
                            Response.Write("1|删除成功！");
                            Response.End();
                        }
                        else
                        {
                            Response.Write("0|删除失败！");
                            Response.End();
                        }
                        break;
                    default:
                        errInfo = "未知的参数值：act=" + act;
                        break;
                }
                // Response.End in the other branches stops the request, so in practice only an
                // unknown act reaches this point, with isOk false.
                if (isOk)
                {
                    ResponseOk();
                }
                else
                {
                    ResponseError(errInfo);
                }
                return;
            }

            memberID = MemberID;
            // Response.End stops the request here, so no listing is built without a member ID.
            if (string.IsNullOrEmpty(memberID))
            {
                Response.Write("参数[memberid]的值无效！");
                Response.End();
            }
            if (!Page.IsPostBack)
            {
                SaveCurrentPageIndex(hfCurrPage);

                IfSearch = false;
                // Single quotes are doubled so the member ID stays inside the SQL string literal,
                // and the same condition is kept in hfSQLCondition.
                SqlCondition = "MemberID='" + memberID.Replace("'", "''") + "'";
                RdCnt = Member.GetShippingAddressDataListCnt(SqlCondition);
                PageCnt = GetPageCount(RdCnt, PageSize);

                hfSQLCondition.Value = SqlCondition;
                hfRdCnt.Value = RdCnt.ToString();
                hfPageCnt.Value = PageCnt.ToString();
                hfPageSize.Value = PageSize.ToString();
            }
        }

        #region LoadMainData
        /// <summary>
        /// 加载数据到前端显示列表内容
        /// </summary>
        protected override bool LoadMainData(int currPage, int pageSize, string sqlCondition, out string result)
        {
            result = null;
            try
            {
                // On SQL 2000, RID is cast so the descending order is numeric: 10 comes before 9,
                // where text order would put "9" first.
                string sortExpr = PRINENOR.FX.Core.Config.DBConfig.DBVersion == PRINENOR.FX.Core.Config.DBVersion.SQL2000 ? "cast(RID as int) DESC" : "RID DESC";
                // This uses the page's PageSize and SqlCondition properties, and the pageSize and
                // sqlCondition arguments are not used.
                DataTable dataList = Member.GetShippingAddressDataList(currPage, PageSize, SqlCondition, sortExpr);
                BindDataAndPager(currPage, dataList);

                result = new PRINENOR.Utils.Control().RenderControl(rpMain);
                return true;
            }
            catch (Exception dbex)
            {
                // On failure, result holds the exception message instead of HTML.
                result = dbex.Message;
                return false;
            }
        }
        #endregion

        #region Delete
        private bool Delete(out string errorInfo)
        {
            errorInfo = string.Empty;
            string keyValue = Request["keyValue"];
            string customArg = Request["customArg"];

            #region 删除操作
            try
            {
                string resultInfo = null;
                // A missing or non-numeric keyValue makes int.Parse throw, and the catch reports
                // the exception message.
                int addressRID = int.Parse(keyValue);
                // Both MemberID and RID must match, so an RID belonging to another member counts 0
                // and nothing is deleted.
                string ownerCondition = "MemberID='" + MemberID.Replace("'", "''") + "' AND RID='" + addressRID.ToString() + "'";
                if (Member.GetShippingAddressDataListCnt(ownerCondition) <= 0)
                {
                    errorInfo = "收货地址不存在或已经删除！";
                    return false;
                }
                // Only the RID is passed, so the ownership check above is the only member
                // restriction.
                if (Member.DeleteShippingAddress(addressRID, out resultInfo))
                {
                    return true;
                }
                else
                {
                    errorInfo = resultInfo;
                    return false;
                }
            }
            catch (Exception dex)
            {
                errorInfo = "执行处理时发生异常：" + dex.Message;
                return false;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Gives the base class access to the rpMain repeater.
        /// </summary>
        protected override System.Web.UI.WebControls.Repeater RpMainData { get { return rpMain; } }
    }
}
