/*
 * Base class for template user controls. It exposes the shop root and, during OnInit, fills the
 * application's virtual and physical paths from ContextHelper.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Shop.Core;
using PRINENOR.Modules.Shop.Templates.standard.ClassLibrary;

namespace PRINENOR.Modules.Shop.Templates.standard.usercontrols
{
    /// <summary>
    /// 模板页用户控件UI类。
    /// </summary>
    public partial class UserControlBase : System.Web.UI.UserControl
    {
        public PRINENOR.Utils.ContextHelper context = new PRINENOR.Utils.ContextHelper();

        /// <summary>
        /// 商城根虚拟路径
        /// </summary>
        protected string ShopRoot { get { return Config.ShopRoot; } }

        /// <summary>
        /// 应用虚拟路径
        /// </summary>
        public string ApplicationPath;

        /// <summary>
        /// 应用物理路径
        /// </summary>
        public string PhysicalApplicationPath;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The paths are assigned only here, so they stay null until Init has run. Derived
            // controls should read them from Load onward.
            ApplicationPath = context.GetAppPath();
            PhysicalApplicationPath = context.GetAppPhyPath();
         }


    }
}
