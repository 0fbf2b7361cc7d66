namespace PRINENOR.Controls
{
	/// <summary>
	/// 页面使用的验证摘要控件。
	/// </summary>
	public class ValidationSummary : System.Web.UI.WebControls.ValidationSummary
	{
	}
}
