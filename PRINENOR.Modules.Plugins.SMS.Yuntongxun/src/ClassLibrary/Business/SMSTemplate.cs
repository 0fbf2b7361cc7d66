/*
 * Wraps the data-access template lookup: it passes the key straight through and rethrows any
 * failure as a new Exception whose message starts with
 * Core.SMSTemplate.SMSTemplate.GetEntity(...):.
 */
using System;
using PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Model;

namespace PRINENOR.Modules.Plugins.SMS.Yuntongxun.ClassLibrary.Business
{
    /// <summary>
    /// 短信模板（容联云通讯的模板编号与内容）：written from the pages' calls, on DataAccess.SMSTemplate.
    /// </summary>
    public class SMSTemplate
    {
        private const string CODE_PATH = "Core.SMSTemplate.";
        private DataAccess.SMSTemplate sMSTemplateObj;

        public SMSTemplate()
        {
            this.sMSTemplateObj = new DataAccess.SMSTemplate();
        }

        /// <summary>
        /// 根据模板Key获取模板
        /// </summary>
        public SMSTemplateInfo GetEntity(string template_Key)
        {
            try
            {
                return this.sMSTemplateObj.GetEntity(template_Key);
            }
            catch (Exception e)
            {
                // Only the message text is carried over; the caught exception is not attached as
                // the inner exception.
                throw new Exception(CODE_PATH + "SMSTemplate.GetEntity(...):" + e.Message);
            }
        }
    }
}
