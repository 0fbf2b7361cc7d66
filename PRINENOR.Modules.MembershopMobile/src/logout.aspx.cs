/*
 * Signs the user out through the Passport API and sends the browser to login.aspx, so the page
 * renders no content of its own.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.Modules.MembershopMobile.WebBase;
using Dalrora.UPMS.API;

namespace PRINENOR.Modules.MembershopMobile
{
    public partial class logout : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Dalrora.UPMS.API.Passport.Logout();
            // Passing true ends the response, so no later page processing runs after the logout.
            Response.Redirect("login.aspx", true);
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
        }
        #endregion
    }
}
