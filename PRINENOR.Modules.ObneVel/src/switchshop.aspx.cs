/*
 * Switches the signed-in operator to another shop, or otherwise lists the shops the user may
 * enter. With act=switchshop and a known shop code, it first writes a login-log entry. It then
 * stores that log's id and the shop code in cookies and redirects to the main frame. Any failure
 * writes a message and ends the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using PRINENOR.FX.WebBase;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel
{
    public partial class switchshop : BasePage_Edit
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            #region 动作指令
            string _Action = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(_Action))
            {
                // Lower-casing makes the act value case-insensitive.
                _Action = _Action.ToLower();//转为小写

                switch (_Action)
                {
                    #region 切换门店指令
                    case "switchshop":

                        #region 切换门店
                        //获取门店代码
                        string _ShopCode = Request.QueryString["shopcode"];

                        //获取门店
                        Core.Business.Basic.ShopDict _ShopDict = new Core.Business.Basic.ShopDict();
                        // The shop is confirmed to exist before GetEntity is called, so Shop_Name
                        // is read only for a known code.
                        if (_ShopDict.ExistsByID(_ShopCode))
                        {
                            //获取门店名
                            string _ShopName = new Core.Business.Basic.ShopDict().GetEntity(_ShopCode).Shop_Name;

                            #region 填充登录日志
                            int OperatorLogID = 0;
                            string TrackNo;
                            // The log must be written before the cookies are set, because its out
                            // parameter OperatorLogID becomes the LoginID cookie value.
                            bool isLogSuccess = FX.Log.OperatorLoginLog.Add(new FX.Log.Model.OperatorLoginLogInfo()
                            {
                                Login_Shop_Code = _ShopCode,
                                Login_Shop_Name = _ShopName,
                                Login_System = "主系统",
                                Login_IP = PRINENOR.Utils.Net.GetClientIP(),
                                Login_DateTime = DateTime.Now,
                                Operator_Code = this.EmployeeID,
                                Operator_Name = this.EmployeeName
                            }, out OperatorLogID, out TrackNo
                            );
                            if (!isLogSuccess)
                            {
                                Response.Write("记录登录日志失败！");
                                // Ending here means no cookies are issued when the log write
                                // fails.
                                Response.End();
                            }
                            #endregion

                            #region 登录系统

                            #region 设置日志ID到Cookie
                            HttpCookie _CookieTmp1;
                            // No expiry is set on either cookie, so both last only for the browser
                            // session.
                            _CookieTmp1 = new HttpCookie("LoginID", OperatorLogID.ToString());
                            Response.AppendCookie(_CookieTmp1);
                            #endregion

                            #region 设置门店代码到Cookie
                            HttpCookie _CookieTmp2;
                            _CookieTmp2 = new HttpCookie("LoginShopCode", _ShopCode);
                            Response.AppendCookie(_CookieTmp2);
                            #endregion

                            // The redirect ends the request, so the shop list below is never bound
                            // after a successful switch.
                            Response.Redirect("/entry/frame_s_v2.aspx", true);
                            #endregion

                        }
                        else
                        {
                            // The shop code is echoed HTML-encoded, because it comes straight from
                            // the query string.
                            Response.Write("代码为 " + HttpUtility.HtmlEncode(_ShopCode) + " 的门店不存在！");
                            Response.End();
                        }

                        #endregion

                        #endregion

                        break;
                    // An unknown act is ignored and the page loads its list normally.
                    default:

                        break;
                }

            }
            #endregion

            //加载页面数据
            if (!Page.IsPostBack)
            {
                // Only the shops returned for this user are bound, and only on the first GET.
                DataTable _Dt = Dalrora.UPMS.API.User.GetUserCanLoginShops(this.UserID);

                myRepeater.DataSource = _Dt;
                myRepeater.DataBind();
            }
        }
    }
}
