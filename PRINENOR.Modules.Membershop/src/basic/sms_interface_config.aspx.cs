/*
 * Chooses which active SMS interface the system uses. The first render lists interfaces whose
 * status equals the normal status value and loads the one named by the current SMS interface
 * setting into the public SMSInterfaceInfo. A request with act=save takes the chosen ID from the
 * hfInterfaceID form field, writes it to the SMS_INTERFACE_ID config item and then reloads the
 * system config.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.Membershop.Core.Business.SMS;
using PRINENOR.Modules.Membershop.Core.Models.SMS;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class sms_interface_config : BasePage_Edit
    {
        /// <summary>
        /// The field shares its type's name; calls through SMSInterface below use this instance.
        /// </summary>
        SMSInterface SMSInterface = new SMSInterface();
        public SMSInterfaceInfo SMSInterfaceInfo = new SMSInterfaceInfo();

        #region 页面加载
        protected void Page_Load(object sender, System.EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool IsSuccess = false;
                string errorInfo = null;
                switch (act)
                {
                    // Save is the only handled act; any other reaches ResponseError with errorInfo
                    // still null.
                    case "save":
                        IsSuccess = this.Save(out errorInfo);
                        break;
                    default:
                        break;
                }

                if (IsSuccess)
                {
                    ResponseOk();
                }
                else
                {
                    //输出错误信息
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
                return;
            }
            if (!Page.IsPostBack)
            {
                // The status is compared with the numeric text of DictDataStatus.Normal, since
                // ToString("d") on an int gives its decimal digits.
                DataTable myDataTable = SMSInterface.GetDataList(
                    "Interface_Status='" + Convert.ToInt32(PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Normal).ToString("d") + "'",
                    "RID ASC"
                    );

                ddlInterfaces.DataSource = myDataTable;
                ddlInterfaces.DataTextField = "Interface_Name";
                ddlInterfaces.DataValueField = "Interface_ID";
                ddlInterfaces.DataBind();

                // The current choice comes from the loaded config, so it shows a newly saved ID
                // only after ReloadSystemConfig has run.
                string interfaceID = base.SystemConfig.BizConfigInfo.SMS_Interface_ID;
                SMSInterfaceInfo = SMSInterface.GetEntity(interfaceID);
            }
        }
        #endregion

        #region 保存
        private bool Save(out string errorInfo)
        {
            errorInfo = string.Empty;//初始化

            string interfaceID = "";
            //从表单获取数据
            try
            {
                // The ID is taken from the hidden field rather than from ddlInterfaces, and an
                // empty value is refused before anything is written.
                interfaceID = Request.Form["hfInterfaceID"];
                if (string.IsNullOrEmpty(interfaceID))
                {
                    errorInfo = "01|hfInterfaceID的值不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }
            //添加到数据库
            try
            {
                string errorstr = null;
                // The config row is written to the database first; ReloadSystemConfig runs only
                // after that write succeeds.
                bool IsSuccess = PRINENOR.FX.Core.Config.SystemConfig.BizConfig.UpdateConfigItemToDB("SMS_INTERFACE_ID", interfaceID);
                if (IsSuccess)
                {
                    base.ReloadSystemConfig();
                    return true;
                }
                else
                {
                    errorInfo = errorstr;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行保存时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
