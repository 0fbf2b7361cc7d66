/*
 * Business-layer access to the SMS interface setting entity. Both methods forward to one
 * data-access object created in the constructor. Any exception is rethrown as a plain Exception
 * whose message starts with the code path and the method name.
 */
using System;
using System.Configuration;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.DataAccess;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Business
{
	public class Setting
	{
        private const string CODE_PATH = "Core.Setting.";
        /// <summary>
        /// Created once per instance in the constructor and shared by Update and GetEntity.
        /// </summary>
        private PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.DataAccess.Setting settingObj;
		
		#region 构造函数

        public Setting()
		{
			settingObj = new PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.DataAccess.Setting();
		}
		#endregion

		
		#region 公共方法
        /// <summary>
        /// 更新短信接口配置信息实体
        /// </summary>
        /// <param name="entity">配置信息实体</param>
        /// <param name="errorMsg">异常消息</param> 
        /// <returns>是否更新成功</returns>
        public bool Update(SettingInfo entity, out string errorMsg, params object[] args)
        {
            // Always null here, because failures surface as exceptions rather than through
            // errorMsg.
            errorMsg = null;
            try
            {
                return settingObj.Update(entity);
            }
            catch (Exception ex)
            {
                // The message becomes "Core.Setting.Setting.Update(...):" followed by the inner
                // message, and the inner exception itself is not attached.
                throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获取短信接口配置信息实体
        /// </summary>
        /// <returns>配置信息实体</returns>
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
		#endregion
	}
}
