namespace PRINENOR.Modules.Shop.Admin.basic
{


	public partial class microshop_qrcode_config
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
		/// upFileObj 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.HtmlControls.HtmlInputFile upFileObj;

		/// <summary>
		/// Button1 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.Button Button1;

		/// <summary>
		/// lblUploadInfo 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.WebControls.Label lblUploadInfo;
	}
}
