/*
 * Checks during page init whether the current admin user may open the page, and exposes the
 * outcome to derived pages. The check runs only in the Released run mode. In other modes
 * IsAdministrator and IsCommonPage stay false, while CanAccessThisPage is set once OnInit gets
 * past the check.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.FX.Core;
using PRINENOR.FX.Core.Config;
using PRINENOR.BizComponents.CommonEntities.Models;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;
using Dalrora.UPMS.API;

namespace PRINENOR.FX.WebBase
{
    public class BasePage_Admin : BasePage_Admin_Root
    {
        /// <summary>
        /// 是否管理员
        /// </summary>
        private bool isAdministrator = false;

        private bool canAccessThisPage = false;
        /// <summary>
        /// 是否公共页面
        /// </summary>
        private bool isCommonPage = false;

        protected bool IsCommonPage
        {
            get
            {
                return this.isCommonPage;
            }
        }
        protected bool CanAccessThisPage
        {
            get
            {
                return this.canAccessThisPage;
            }
        }
        protected bool IsAdministrator
        {
            get
            {
                return this.isAdministrator;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            //权限验证
            if (PRINENOR.FX.WebBase.RunMode.CurrentRunMode == RunMode.Released)
            {
                //开发模式下不验证权限
                //验证权限系统权限
                bool hasRight = Dalrora.UPMS.API.Privilege.HasAccessPrivilege(Passport.AuthType.Admin, this.UserID, ref this.isAdministrator, ref this.isCommonPage);
                // The privilege call fills isAdministrator and isCommonPage through its ref
                // arguments, so these flags carry meaning only in the Released mode.
                if (!hasRight)
                {
                    PreventAccess();
                }
            }

            this.canAccessThisPage = true;
        }

        public void Page_PreRender(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 阻止访问
        /// </summary>
        protected virtual void PreventAccess()
        {
            // The requested URL is HTML-encoded before it is written, and then the response ends,
            // so none of the page renders. Subclasses can override this to respond differently.
            Response.Write("权限不足（页面地址：" + HttpUtility.HtmlEncode(Request.Url.ToString()) + "）！");
            Response.End();
        }
    }
}
