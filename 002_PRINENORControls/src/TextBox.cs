namespace PRINENOR.Controls
{
	/// <summary>
	/// 页面使用的文本框控件。
	/// </summary>
	public class TextBox : System.Web.UI.WebControls.TextBox
	{
	}
}
