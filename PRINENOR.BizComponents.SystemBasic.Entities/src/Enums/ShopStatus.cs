namespace PRINENOR.BizComponents.SystemBasic.Entities.Enums
{
	/// <summary>
	/// 机构状态
	/// </summary>
	public enum ShopStatus
	{
		Enabled = 1,
		Disabled = 2,
	}
}
