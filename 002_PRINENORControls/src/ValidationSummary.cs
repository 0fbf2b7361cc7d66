namespace PRINENOR.Controls
{
	/// <summary>
	/// 页面使用的校验汇总控件。
	/// </summary>
	public class ValidationSummary : System.Web.UI.WebControls.ValidationSummary
	{
	}
}
