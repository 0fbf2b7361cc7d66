/*
 * Backs a page whose load handler is empty, so its output comes only from its markup and the
 * BasePage_Edit base.
 */
using System;
using PRINENOR.Modules.MyCenterMobile.WebBase;

namespace PRINENOR.Modules.MyCenterMobile.giftshop
{
    public partial class settle_suc : BasePage_Edit
    {
        #region webform method

        #region Page_Load

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #endregion

        #endregion
    }
}
