namespace PRINENOR.Modules.Shop.Admin.basic
{


	public partial class articleimage_config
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
		/// txtArticleImageSSize 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.TextBox txtArticleImageSSize;

		/// <summary>
		/// txtArticleImageMSize 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.TextBox txtArticleImageMSize;

		/// <summary>
		/// txtArticleImageLSize 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.TextBox txtArticleImageLSize;

		/// <summary>
		/// ddlArticleImageWatermarkEnabled 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkEnabled;

		/// <summary>
		/// ddlArticleImageWatermarkType 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkType;

		/// <summary>
		/// txtArticleImageWatermarkText 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.TextBox txtArticleImageWatermarkText;

		/// <summary>
		/// txtArticleImageWatermarkSrcImage 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.TextBox txtArticleImageWatermarkSrcImage;

		/// <summary>
		/// ddlArticleImageWatermarkTextSize 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkTextSize;

		/// <summary>
		/// txtArticleImageWatermarkTextColor 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::PRINENOR.Controls.TextBox txtArticleImageWatermarkTextColor;

		/// <summary>
		/// ddlArticleImageWatermarkFontFamily 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkFontFamily;

		/// <summary>
		/// ddlArticleImageWatermarkPosition 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkPosition;

		/// <summary>
		/// ddlArticleImageWatermarkOpacity 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.DropDownList ddlArticleImageWatermarkOpacity;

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
