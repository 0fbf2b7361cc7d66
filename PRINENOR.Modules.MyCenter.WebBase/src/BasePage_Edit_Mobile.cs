using PRINENOR.FX.WebBase;

namespace PRINENOR.Modules.MyCenter.WebBase
{
	/// <summary>
	/// 会员中心编辑页面的基类,用于手机页面使用,不带支持系统管理菜单，用于主页和登录
	/// </summary>
	public class BasePage_Edit_Mobile : BasePage_Mobile
	{
		
	}
}
