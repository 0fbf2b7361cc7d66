namespace PRINENOR.Modules.Shop.Templates.standard
{
    public partial class help
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::PRINENOR.Modules.Shop.Templates.standard.usercontrols.biz.shop_help shop_help1;
        protected global::PRINENOR.Modules.Shop.Templates.standard.usercontrols.library.ControlBase.Article_Info article_info1;
    }
}
