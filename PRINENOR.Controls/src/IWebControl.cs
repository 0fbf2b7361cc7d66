namespace PRINENOR.Controls
{
	/// <summary>
	/// 带提示层(Hint)属性的 Web 控件接口，由 WebControl 实现。
	/// </summary>
	public interface IWebControl
	{
		string HintTitle { get; set; }
		string HintInfo { get; set; }
		int HintLeftOffSet { get; set; }
		int HintTopOffSet { get; set; }
		string HintShowType { get; set; }
		int HintHeight { get; set; }
	}
}
