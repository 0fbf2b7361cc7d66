/*
 * Thin business wrapper over the data-access Setting class. Update and GetEntity each forward to
 * the settingObj built in the constructor. Any failure is rethrown with "Core.Setting." and the
 * method name placed in front of the data layer's message.
 */
#region Imports
using System;
using System;

using PRINENOR.FX.Core;
using PRINENOR.Utils;


using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess;
#endregion
namespace PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.Business
{
    public class Setting
    {
        #region 构造方法和属性
        private const string CODE_PATH = "Core.Setting.";
        private PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess.Setting settingObj;
        public Setting()
        {
            settingObj = new PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary.DataAccess.Setting();
        }
        #endregion

        #region 操作方法

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">扩展参数</param>
        /// <returns></returns>
        public bool Update(SettingInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is null on every return; errors come back as exceptions.
            errorMsg = null;
            try
            {
                return settingObj.Update(entity);
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Setting.Update(...):" + e.Message);
            }
        }



        /// <summary>
        /// 根据对象Key获取对象实例
        /// </summary>
        /// <returns></returns>
        public SettingInfo GetEntity()
        {
            try
            {
                // Takes no key because the data layer reads a single settings row; an absent row
                // yields an empty SettingInfo, not null.
                return settingObj.GetEntity();
            }
            catch (Exception e)
            {
                throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + e.Message);
            }
        }
        #endregion
    }
}
