/*
 * Points the module's pages at the mobile membershop root path and otherwise defers to the
 * framework BasePage.
 */
using System;

namespace PRINENOR.Modules.MembershopMobile.WebBase
{
    public class BasePage : PRINENOR.FX.WebBase.BasePage
    {
        protected override string RootPath
        {
            get { return "/modules/membershop/mobile"; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }
    }
}
