/*
 * Gives the mobile membershop admin pages a fixed root path, while OnInit only forwards to
 * BasePage_Admin_Mobile, which supplies all other behaviour.
 */
namespace PRINENOR.Modules.MembershopMobile.WebBase
{
    using System;
    using System.Runtime.CompilerServices;
    using PRINENOR.FX.WebBase;

    public class BasePage_Admin : BasePage_Admin_Mobile
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override string RootPath
        {
            get
            {
                return "/modules/membershop/mobile";
            }
        }
    }
}
