/*
 * Business layer for the plugin's settings. Update and GetEntity forward to one DataAccess.Setting
 * instance made in the constructor, and any exception is rethrown as a new Exception whose message
 * starts with CODE_PATH and the method name, such as "Core.Setting.Setting.Update(...):".
 */
using System;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Models;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun.ClassLibrary.Business
{
    public class Setting
    {
        private const string CODE_PATH = "Core.Setting.";

        private DataAccess.Setting settingObj;

        public Setting()
        {
            settingObj = new DataAccess.Setting();
        }
        /// <summary>
        /// 更新设置
        /// </summary>
        /// <param name="entity">对象实体</param>
        /// <param name="errorMsg">执行错误时返回错误信息;如果执行正确,则返回null</param>
        /// <param name="args">参数列表(可选)</param>
        /// <returns>true:保存成功;false:保存不成功</returns>
        public bool Update(SettingInfo entity, out string errorMsg,params object[] args)
        {
            // errorMsg is only cleared here; failures surface through the throw below, not through
            // this output.
            errorMsg = null;

            try
            {
                return this.settingObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取设置对象
        /// </summary>
        public SettingInfo GetEntity()
        {
            try
            {
                // Takes no key, so the data layer decides which settings record is returned.
                return this.settingObj.GetEntity();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + ex.Message);
            }
        }
    }
}
