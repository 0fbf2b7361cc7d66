namespace PRINENOR.Modules.Shop.Admin.basic
{


	public partial class navmenuitem_edit
	{
		/// <summary>
		/// Form1 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;

		/// <summary>
		/// lblFormTitle 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.Label lblFormTitle;

		/// <summary>
		/// ddlItemType 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlItemType;

		/// <summary>
		/// RequiredFieldValidator2 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;

		/// <summary>
		/// txtMenuItemName 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.TextBox txtMenuItemName;

		/// <summary>
		/// txtMenuItemLink 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.TextBox txtMenuItemLink;

		/// <summary>
		/// ddlOpenType 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlOpenType;

		/// <summary>
		/// RequiredFieldValidator1 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;

		/// <summary>
		/// hfKey 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.HiddenField hfKey;

		/// <summary>
		/// Hint1 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.Hint Hint1;

		/// <summary>
		/// ValidationSummary1 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.ValidationSummary ValidationSummary1;
	}
}
