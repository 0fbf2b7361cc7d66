/*
 * Base page for this module's admin pages. It adds no behaviour: OnInit only forwards to
 * PRINENOR.FX.WebBase.BasePage_Admin, so derived pages get that base's initialization unchanged.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.Core.DataAccess;
using PRINENOR.BizComponents.Member.Entities;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Enums;
using PRINENOR.Utils;

namespace PRINENOR.BizComponents.Member.ClassLibrary
{
    /// <summary>
    /// 基页面类
    /// </summary>
    public class BasePage : PRINENOR.FX.WebBase.BasePage_Admin
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }
    }
}
