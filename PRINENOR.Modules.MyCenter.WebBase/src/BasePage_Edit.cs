using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using PRINENOR.FX.WebBase;

using static PRINENOR.FX.Core.SystemInfo ;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.Utils ;

namespace PRINENOR.Modules.MyCenter.WebBase
{
	/// <summary>
	/// 编辑页的基础页
	/// 版本：1.0
	/// 日期：2014-2-25
	/// </summary>
	public class BasePage_Edit : BasePage
	{

		/// <summary>
		/// 获取通用成功消息
		/// </summary>
		/// <param name="operationType">参数1:新建/参数2:更新/参数3:删除</param>
		/// <param name="objName">操作对象名称</param>
		/// <returns></returns>
		protected string GetSudMsg(int operationType, string objName)
		{
			return string.Empty;
		}

		/// <summary>
		/// 获取通用成功消息
		/// </summary>
		/// <param name="operationType">参数1:新建/参数2:更新/参数3:删除</param>
		/// <param name="objName">操作对象名称</param>
		/// <param name="manageText">管理按钮文本</param>
		/// <param name="manageURL">管理URL路径</param>
		/// <returns></returns>
		protected string GetSudMsg(int operationType, string objName, string manageText, string manageURL)
		{
			return string.Empty;
		}

		/// <summary>
		/// 获取通用失败消息
		/// </summary>
		/// <param name="operationType">参数1:新建/参数2:更新/参数3:删除</param>
		/// <param name="objName">操作对象名称</param>
		/// <returns></returns>
		protected string GetErrorMsg(int operationType, string objName)
		{
			return string.Empty;
		}

		/// <summary>
		/// 返回Ok结果
		/// </summary>
		protected void ResponseOk()
		{
			Response.Write("ok");
			Response.End();
		}

		/// <summary>
		/// 返回错误提示
		/// </summary>
		/// <param name="errorInfo">返回信息</param>
		protected void ResponseError(string errorInfo)
		{
			Response.Write(errorInfo);
			Response.End();
		}

		/// <summary>
		/// 返回错误提示
		/// </summary>
		protected void ResponseError()
		{
			Response.Write("error");
			Response.End();
		}

	}
}
