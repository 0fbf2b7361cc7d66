namespace PRINENOR.Modules.Portal.Admin.basic
{
    public partial class productimage_config
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::PRINENOR.Controls.TextBox txtProductImageSSize;
        protected global::PRINENOR.Controls.TextBox txtProductImageMSize;
        protected global::PRINENOR.Controls.TextBox txtProductImageLSize;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductImageWatermarkEnabled;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductImageWatermarkType;
        protected global::PRINENOR.Controls.TextBox txtProductImageWatermarkText;
        protected global::PRINENOR.Controls.TextBox txtProductImageWatermarkSrcImage;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductImageWatermarkTextSize;
        protected global::PRINENOR.Controls.TextBox txtProductImageWatermarkTextColor;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductImageWatermarkFontFamily;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductImageWatermarkPosition;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductImageWatermarkOpacity;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
