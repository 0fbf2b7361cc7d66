namespace PRINENOR.Modules.Shop.Admin.basic
{


	public partial class member_agreement
	{
		/// <summary>
		/// Form1 控件
		/// </summary>
		/// <remarks>
		/// 自动生成的字段。
		/// 若要进行修改，请将字段声明从设计器文件移到代码文件。
		/// </remarks>
		protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
	}
}
