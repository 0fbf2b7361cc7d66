/*
 * Adds or edits a single stock device ID under a stock record. A request that carries act is
 * handled as an action: Page_Load runs Add or Update on the posted form fields and answers through
 * ResponseOk or ResponseError without rendering the form. A request without act renders the form.
 * In that case stockid is required, and a valid RID switches to edit mode, filling the text box
 * and hfKey from the stored record. The hidden fields hfStockID and hfKey written on render are
 * what Add and Update read back on submit.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business.Goods;
using PRINENOR.BizComponents.SystemBasic.Entities;
using PRINENOR.Modules.Membershop.Core.Models.Goods;
using PRINENOR.BizComponents.CommonEntities.Enums;
using System.Globalization;
using PRINENOR.Modules.Membershop.Core.Enums.StockManage;

namespace PRINENOR.Modules.Membershop.goods
{
    public partial class chargeitem_stockdeviceID_edit : BasePage_Edit
    {
        #region 全局变量
        /// <summary>
        /// 1 means edit. It stays 0 (add) unless a valid RID is given.
        /// </summary>
        public int editMode;
        int RID;
        int stockID;
        /// <summary>
        /// The entity being shown or saved. Add replaces it with a new instance, and Update
        /// replaces it with the stored record.
        /// </summary>
        public StockDeviceIDInfo deviceIDInfo = new StockDeviceIDInfo();
        private StockDeviceID deviceID = new StockDeviceID();
        #endregion

        #region 页面事件处理
        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool ifSuccess = false;
                string errorInfo = null;
                // Any other act value leaves ifSuccess false and falls through to ResponseError.
                switch (act)
                {
                    case "add":
                        ifSuccess = Add(out errorInfo);
                        break;
                    case "update":
                        ifSuccess = Update(out errorInfo);
                        break;
                    default:
                        break;
                }
                if (ifSuccess)
                {
                    ResponseOk();
                    return;
                }
                if (string.IsNullOrEmpty(act)) errorInfo = "未知的参数值：act=" + act;
                ResponseError(errorInfo);
                return;
            }
            else
            {
                // stockid is required on render in both modes; it is echoed into hfStockID for use
                // by Add.
                stockID = context.GetIntFromQueryString("stockid");
                if (stockID == INT_PARSE_ERROR)
                {
                    Response.Write("参数stockid的值无效！");
                    Response.End();
                }
                RID = context.GetIntFromQueryString("RID");
                // A valid RID puts the form in edit mode (editMode 1). Otherwise the form adds a new
                // device ID under stockid.
                if (RID != INT_PARSE_ERROR)
                {
                    editMode = 1;
                }
            }


            if (!Page.IsPostBack)
            {
                hfStockID.Value = stockID.ToString();
                if (editMode == 1)//修改
                {
                    deviceIDInfo = deviceID.GetEntity(RID);
                    // A missing record, or one whose RID is 0, ends the response instead of
                    // showing an empty form.
                    if (deviceIDInfo == null || deviceIDInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    //填充控件值
                    txtDeviceID.Text = StringHelper.HtmlDecode(deviceIDInfo.DeviceID.ToString());
                    hfKey.Value = deviceIDInfo.RID.ToString();
                }
            }
        }
        #endregion

        #region 数据处理
        /// <summary>
        /// 执行添加
        /// </summary>
        /// <param name="errorInfo">如果操作失败，获取出错信息</param>
        /// <returns>True：操作成功；False：操作失败</returns>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The class field stockID is not set on action requests, so the posted hidden field is
            // read instead. A missing or non-numeric value throws in int.Parse and is reported as
            // a validation failure.
            string stockID = Request.Form["hfStockID"];
            deviceIDInfo = new StockDeviceIDInfo();
            try
            {
                // The value is stored HTML-encoded. An empty result is rejected with the message
                // prefixed 01|.
                deviceIDInfo.DeviceID = StringHelper.HtmlEncode(Request.Form["txtDeviceID"]);
                deviceIDInfo.StockID = int.Parse(stockID);
                deviceIDInfo.Create_Type = "2";//手工创建
                deviceIDInfo.Create_Date = DateTime.Now;
                // The remark records the employee name and the time, formatted with the invariant
                // culture as yyyy-MM-dd HH:mm.
                deviceIDInfo.Remark = EmployeeName + "于" + DateTime.Now.ToString("yyyy-MM-dd HH:mm", DateTimeFormatInfo.InvariantInfo) + "添加。";
                if (string.IsNullOrEmpty(deviceIDInfo.DeviceID))
                {
                    errorInfo = "01|设备ID不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string eInfo = null;
                // When the business layer returns false, its explanation in eInfo is passed back
                // unchanged.
                bool ifSuccess = this.deviceID.Add(deviceIDInfo, EmployeeID, EmployeeName, out eInfo);
                if (ifSuccess) return true;

                errorInfo = eInfo;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 执行更新
        /// </summary>
        /// <param name="errorInfo">如果操作失败，获取出错信息</param>
        /// <returns>是否执行更新成功</returns>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // The key comes from hfKey, written on render. The record is reloaded so that fields
            // not on the form keep their stored values.
            string keyValue = Request.Form["hfKey"];
            string preKeyValue = null;
            try
            {
                deviceIDInfo = this.deviceID.GetEntity(int.Parse(keyValue));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The stored DeviceID is kept before overwriting, and Update receives it along with
            // the changed entity.
            preKeyValue = deviceIDInfo.DeviceID;
            try
            {
                deviceIDInfo.DeviceID = StringHelper.HtmlEncode(Request.Form["txtDeviceID"]);
                if (string.IsNullOrEmpty(deviceIDInfo.DeviceID))
                {
                    errorInfo = "01|设备ID不能为空!";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                string eInfo = null;
                // Exceptions from the update are turned into an error message rather than
                // propagated.
                bool ifSuccess = this.deviceID.Update(deviceIDInfo, preKeyValue, out eInfo);
                if (ifSuccess) return true;

                errorInfo = eInfo;
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion 数据处理
    }
}
