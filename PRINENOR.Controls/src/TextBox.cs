namespace PRINENOR.Controls
{
	/// <summary>
	/// 页面使用的文本框控件。
	/// </summary>
	public class TextBox : System.Web.UI.WebControls.TextBox
	{
		/// <summary>
		/// 给输入框加一个客户端属性（如 onfocus 脚本、readonly）。
		/// </summary>
		public void AddAttributes(string key, string value)
		{
			Attributes.Add(key, value);
		}
	}
}
