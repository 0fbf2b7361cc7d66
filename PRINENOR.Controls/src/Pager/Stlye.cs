namespace PRINENOR.Controls.Pager
{
	/// <summary>
	/// 分页条样式，Creator/AjaxCreator/AjaxCreator2 按此选择输出的 HTML。
	/// </summary>
	public enum Stlye
	{
		NORMAL,
		SIMPLE,
		NUMERIC,
		BAIDUSTYLE,
		GOOGLESTYLE,
		HYFBL
	}
}
