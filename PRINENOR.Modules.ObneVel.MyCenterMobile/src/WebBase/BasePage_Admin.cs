/*
 * Base page for member pages. Before any page initialisation runs, it reads the logged-in member
 * from session and exposes that member's ID and name to subclasses.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Web.Util;
using System.Xml.Serialization;

using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Controls.Pager;

namespace PRINENOR.Modules.ObneVel.MyCenterMobile.WebBase
{
    /// <summary>
    /// 项目管理后台页面基类.使用此页面基类实现页面权限控制
    /// </summary>
    public class BasePage_Admin : BasePage
    {
        #region 变量,属性
        /// <summary>
        /// 变量:登录帐号
        /// </summary>
        private string memberID = "";
        protected string MemberID
        {
            get { return memberID; }
        }

        /// <summary>
        /// 变量:登录帐号名称
        /// </summary>
        private string memberName = "";
        protected string MemberName
        {
            get { return memberName; }
        }

        #endregion

        #region 重载基类方法
        protected override void OnInit(EventArgs e)
        {
            // Without a session member, the redirect to the login page ends the request, so
            // base.OnInit and all later page code never run; the stored object must be a
            // MemberBasicInfo or the cast throws.
            if (Session["MemberInfo"] == null)
            {
                // 登录已失效
                Response.Redirect("/modules/mycentermobile/login.aspx", true);
                return;
            }

            MemberBasicInfo MemberInfo = (MemberBasicInfo)Session["MemberInfo"];

            memberID = MemberInfo.MemberID;
            memberName = MemberInfo.MemberName;
            base.OnInit(e);
        }

        #endregion
    }
}
