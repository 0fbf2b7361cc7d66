namespace PRINENOR.Modules.Membershop.basic
{
    public partial class member_extendcolumns_edit
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.DropDownList ddlEntity;
        protected global::PRINENOR.Controls.TextBox txtColTitle;
        protected global::PRINENOR.Controls.TextBox txtColName;
        protected global::PRINENOR.Controls.TextBox txtColDesc;
        protected global::System.Web.UI.WebControls.DropDownList ddlColDataType;
        protected global::PRINENOR.Controls.TextBox txtColMaxCharacters;
        protected global::PRINENOR.Controls.TextBox txtColDefaultValue;
        protected global::PRINENOR.Controls.TextBox txtOptions;
        protected global::PRINENOR.Controls.TextBox txtColDataSourceSQL;
        protected global::System.Web.UI.WebControls.DropDownList ddlColCanBeNull;
        protected global::System.Web.UI.WebControls.DropDownList ddlColShowInList;
        protected global::PRINENOR.Controls.TextBox txtColWidth;
        protected global::System.Web.UI.WebControls.DropDownList ddlColDataTextAlign;
        protected global::System.Web.UI.WebControls.HiddenField hfKey;
        protected global::PRINENOR.Controls.Hint Hint1;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
