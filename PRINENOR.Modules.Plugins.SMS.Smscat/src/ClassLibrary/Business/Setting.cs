/*
 * Business-layer wrapper over DataAccess.Setting. Each instance creates its own data-access object
 * in the constructor, and Update and GetEntity forward to it. Any exception they raise is rethrown
 * as a new Exception whose message starts with CODE_PATH and the method name.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.SMS.Smscat.ClassLibrary.Business
{
    /// <summary>
    /// 系统配置对象实体
    /// </summary>
    public class Setting
    {
        /// <summary>
        /// Prefix for rethrown messages: a failure in GetEntity reads
        /// "Core.Setting.Setting.GetEntity(...):" followed by the caught exception's message.
        /// </summary>
        private const string CODE_PATH = "Core.Setting.";

        DataAccess.Setting settingObj;
        public Setting()
        {
            settingObj = new DataAccess.Setting();
        }
        /// <summary>
        /// 更新记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Update(SettingInfo entity, out string errorMsg, params object[] args)
        {
            // errorMsg is only ever set to null; failures reach the caller as exceptions, not
            // through this value.
            errorMsg = null;
            try
            {
                return settingObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
            }
        }
        /// <summary>
        /// 获取系统配置对象实体类
        /// </summary>
        /// <returns></returns>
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
