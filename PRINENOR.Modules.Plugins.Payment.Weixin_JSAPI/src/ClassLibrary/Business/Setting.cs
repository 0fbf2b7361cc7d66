/*
 * Gives callers one place to save or read the payment settings record. Each call goes straight to
 * the data-access Setting object. Any failure is rethrown as a plain Exception whose message
 * starts with the class path and the method name.
 */
using System;
using PRINENOR.FX.Core;
using PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_JSAPI.ClassLibrary.Business
{
	public class Setting
	{
		#region 初始化业务类及以及类内变量

		// 核心模块路径，用于写入异常信息
		private const string CODE_PATH = "Core.Setting.";

		private DataAccess.Setting settingObj;
		/// <summary>
		/// 构造器。
		/// </summary>
		public Setting()
		{
			settingObj = new DataAccess.Setting();
		}

		#endregion

		/// <summary>
		/// 更新。
		/// </summary>
		/// <returns>bool。</returns>
		public bool Update(SettingInfo entity, out string errorMsg, params object[] args)
		{
			// errorMsg is null on every return, because failure is reported by an exception and
			// not through this parameter.
			errorMsg = null;

			try
			{
				return settingObj.Update(entity);
			}
			catch (Exception ex)
			{
				// The new exception keeps only the message text, for example
				// "Core.Setting.Setting.Update(...):" followed by the original message.
				throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
			}
		}

		/// <summary>
		/// 获取实体。
		/// </summary>
		/// <returns>SettingInfo。</returns>
		public SettingInfo GetEntity()
		{
			try
			{
				return settingObj.GetEntity();
			}
			catch (Exception ex)
			{
				throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + ex.Message);
			}
		}

	}
}
