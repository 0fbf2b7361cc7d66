/*
 * Business-layer access to the single configuration record: GetEntity takes no key and Update
 * takes the whole entity, and both forward to one DataAccess.Setting object made in the
 * constructor. Any failure is rethrown as a new Exception carrying
 * "Core.Setting.Setting.<method>(...):" plus the original message. errorMsg is always null.
 */
using System;
using PRINENOR.Utils;
using PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.SMS.Chuanglan.ClassLibrary.Business
{
    public class Setting
    {
        /// <summary>
        /// 代码路径名(消息消息打印用)
        /// </summary>
        const string CODE_PATH = "Core.Setting.";

        /// <summary>
        /// The link to the DataAccess SettingInfo table
        /// </summary>
        private DataAccess.Setting settingObj;

        /// <summary>
        /// 构造器
        /// </summary>
        public Setting()
        {
            this.settingObj = new DataAccess.Setting();
        }

        /// <summary>
        /// 更新一条记录
        /// </summary>
        /// <param name="entity">实体对象</param>
        /// <param name="errorMsg">错误消息</param>
        /// <param name="args">其它参数</param>
        public bool Update(SettingInfo entity, out string errorMsg, params object[] args)
        {
            errorMsg = null;
            try
            {
                // args is not passed on; only the entity reaches the data layer.
                return this.settingObj.Update(entity);
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Setting.Update(...):" + ex.Message);
            }
        }

        /// <summary>
        /// 获得配置信息
        /// </summary>
        public SettingInfo GetEntity()
        {
            try
            {
                return this.settingObj.GetEntity();
            }
            catch (Exception ex)
            {
                throw new Exception(CODE_PATH + "Setting.GetEntity(...):" + ex.Message);
            }
        }

    }
}
