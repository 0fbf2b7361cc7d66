namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class articleimage_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

        protected global::PRINENOR.Controls.TextBox txtArticleImageSSize;

        protected global::PRINENOR.Controls.TextBox txtArticleImageMSize;

        protected global::PRINENOR.Controls.TextBox txtArticleImageLSize;

        protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkEnabled;

        protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkType;

        protected global::PRINENOR.Controls.TextBox txtArticleImageWatermarkText;

        protected global::PRINENOR.Controls.TextBox txtArticleImageWatermarkSrcImage;

        protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkTextSize;

        protected global::PRINENOR.Controls.TextBox txtArticleImageWatermarkTextColor;

        protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkFontFamily;

        protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkPosition;

        protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkOpacity;

        protected global::System.Web.UI.WebControls.HiddenField hfKey;

        protected global::PRINENOR.Controls.Hint Hint1;

        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
