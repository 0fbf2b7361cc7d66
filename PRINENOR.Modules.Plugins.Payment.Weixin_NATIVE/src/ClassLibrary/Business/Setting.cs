/*
 * Wraps the data-access Setting so callers can load and save the single SettingInfo record. Each
 * call goes straight to one DataAccess.Setting instance created in the constructor. Any failure is
 * rethrown as a plain Exception whose message names the failing method.
 */
using System;

using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Model;
using PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.DataAccess;

namespace PRINENOR.Modules.Plugins.Payment.Weixin_NATIVE.ClassLibrary.Business
{
    public class Setting
    {

        #region 定义变量

        /// <summary>
        /// Prefix for rethrown messages; a failing GetEntity yields
        /// "Core.Setting.Setting.GetEntity(...):" followed by the inner exception's message.
        /// </summary>
        private const string CODE_PATH = "Core.Setting.";

        /// <summary>
        /// 数据访问对象
        /// </summary>
        private DataAccess.Setting settingObj;

        #endregion

        #region 构造函数

        public Setting()
        {
            settingObj = new DataAccess.Setting();
        }

        #endregion

        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(SettingInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // The data layer's result is returned as is, and errorMsg is null whenever the
                // method returns normally.
                return settingObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
            }
        }


        /// <summary>
        /// 获取实体对象
        /// </summary>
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
