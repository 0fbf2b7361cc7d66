/*
 * Reads and writes SMS notification templates in SMS_Notification_Templates, keyed by
 * Template_Key, through TableDAO helpers: it updates one column, lists all templates in key order,
 * and fetches one template's text.
 */
using System.Data;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess.Notification
{
    /// <summary>
    /// [DAL] 短信通知模板 SMS_Notification_Templates
    /// </summary>
    public class SMSTemplate : TableDAO<object>
    {
        /// <summary>
        /// Template_Key serves as both the key column and the second column argument.
        /// </summary>
        public SMSTemplate() : base("SMS_Notification_Templates", "Template_Key", "Template_Key") { }

        public bool UpdateTemplate(string templateKey, string templateValue)
        {
            // Writes Template_Value on the row keyed by templateKey and passes SetColumn's result
            // back.
            return SetColumn(templateKey, "Template_Value", templateValue, null);
        }

        public DataTable GetAllTemplateDataList()
        {
            return GetDataList(null, "Template_Key ASC");
        }

        /// <summary>取模板内容；没有该模板时返回false</summary>
        public bool GetTemplateContent(string templateKey, out string templateValue)
        {
            object storedValue = Scalar("SELECT Template_Value FROM " + TableName + " WHERE Template_Key=@Template_Key", null, Param("Template_Key", templateKey));
            // A row whose Template_Value is NULL yields DBNull, so templateValue becomes empty yet
            // the method still returns true; only a null scalar returns false.
            templateValue = storedValue == null || storedValue == System.DBNull.Value ? string.Empty : storedValue.ToString();
            return storedValue != null;
        }
    }
}
