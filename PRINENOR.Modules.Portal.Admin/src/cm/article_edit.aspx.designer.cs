namespace PRINENOR.Modules.Portal.Admin.cm
{
    public partial class article_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.Label lblFormTitle;
        protected global::System.Web.UI.WebControls.DropDownList ddlCategories;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::PRINENOR.Controls.TextBox txtTitle;
        protected global::PRINENOR.Controls.TextBox txtTitleLinkURL;
        protected global::PRINENOR.Controls.TextBox txtArticleImage;
        protected global::System.Web.UI.WebControls.CheckBox ckbShowInView;
        protected global::System.Web.UI.WebControls.CheckBox ckbIsHighlight;
        protected global::System.Web.UI.WebControls.CheckBox ckbIsSetTop;
        protected global::System.Web.UI.WebControls.CheckBox ckbIsHeadline;
        protected global::PRINENOR.Controls.TextBox txtSummary;
        protected global::System.Web.UI.WebControls.Label lblContentLength;
        protected global::PRINENOR.Controls.TextBox txtArticleAuthor;
        protected global::PRINENOR.Controls.TextBox txtArticleFrom;
        protected global::PRINENOR.Controls.TextBox txtAttachment;
        protected global::PRINENOR.Controls.TextBox txtSEOTitle;
        protected global::PRINENOR.Controls.TextBox txtSEOKeywords;
        protected global::PRINENOR.Controls.TextBox txtSEODescription;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trRelease;
        protected global::System.Web.UI.WebControls.RadioButtonList rblStatus;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
    }
}
