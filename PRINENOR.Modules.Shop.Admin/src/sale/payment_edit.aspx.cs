/*
 * Serves the admin form that creates or edits a payment method, and also answers AJAX posts sent
 * to the same page. When the query string has act=add or act=update, Page_Load runs Add or Update,
 * which read the posted values from Request.Form, check them, hand a PaymentInfo to the Payment
 * business object and reply through ResponseOk or ResponseError, and normal rendering is then
 * skipped. Otherwise a paytypeCode query value puts the page in edit mode. On first load both
 * option lists are filled before the stored record's values are selected into them. The
 * paymentInfo and payment fields are shared by both paths.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;

using PRINENOR.BizComponents.SystemBasic;
using PRINENOR.BizComponents.CommonEntities;

using PRINENOR.Modules.Shop.Core.Business.Sale;
using PRINENOR.Modules.Shop.Core.Models.Sale;
using PRINENOR.Modules.Shop.Core.Enums.Order.Converter;

namespace PRINENOR.Modules.Shop.Admin.sale
{
    public partial class payment_edit : PRINENOR.Modules.Shop.WebBase.BasePage_Edit
    {
        /// <summary>
        /// Holds the record being shown or saved; Add replaces it with a new instance and Update
        /// with the stored one, so it only reflects the current request.
        /// </summary>
        public PaymentInfo paymentInfo = new PaymentInfo();
        public PRINENOR.Modules.Shop.Core.Business.Sale.Payment payment = new PRINENOR.Modules.Shop.Core.Business.Sale.Payment();

        /// <summary>
        /// Set to 1 in Page_Load when a paytypeCode is supplied, and stays 0 for a new record; it
        /// is recomputed on every request.
        /// </summary>
        public int editMode = 0;
        private string payTypeCode;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region AJAX CALL

            // A non-empty act marks an AJAX request; every branch ends in ResponseOk or
            // ResponseError and returns, so the page-loading code below never runs for it.
            string act_name = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act_name))
            {
                bool if_success = false;
                string error_info = null;

                switch (act_name)
                {
                    //处理添加请求
                    case "add":
                        {
                            if_success = this.Add(out error_info);
                            break;
                        }
                    //处理更新请求
                    case "update":
                        {
                            if_success = this.Update(out error_info);
                            break;
                        }
                    default:
                        break;
                }

                //返回状态
                if (if_success)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    // An act other than add or update leaves if_success false and error_info null,
                    // so the reply names the unknown value, e.g. act=delete.
                    if (string.IsNullOrEmpty(error_info)) { error_info = "未知的参数值：act=" + act_name; }
                    this.ResponseError(error_info);
                    return;
                }
            }

            #endregion

            #region 常规页面加载

            payTypeCode = context.GetStringFromQueryString("paytypeCode");

            if (!string.IsNullOrEmpty(payTypeCode)) { editMode = 1; }

            if (!Page.IsPostBack)
            {
                // Both lists must be filled before the edit branch below, because selecting a
                // value needs a matching item to exist.
                LoadPayTypes();
                LoadTransactionTypes();

                #region 加载数据:编辑

                if (editMode == 1)
                {
                    paymentInfo = payment.GetEntity(payTypeCode);
                    // A missing record shows up as either null or an empty code; Response.End
                    // stops the request here, so the selections below are not attempted.
                    if (paymentInfo == null || string.IsNullOrEmpty(paymentInfo.PayType_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }

                    // Setting SelectedValue to a value with no matching item throws, e.g. for a
                    // stored pay type that LoadPayTypes filtered out; the empty catch then leaves
                    // the list without a selection.
                    try
                    {
                        ddlPayTypes.ClearSelection();
                        ddlPayTypes.SelectedValue = paymentInfo.PayType_Code;
                    }
                    catch { }
                    txtPayTypeName.Text = paymentInfo.PayType_Name;
                    try
                    {
                        rblTransactionType.ClearSelection();
                        rblTransactionType.SelectedValue = paymentInfo.Transaction_Type.ToString();
                    }
                    catch { }
                    // Keeps the code the record had when the form loaded, so Update can find the
                    // stored row even if a different pay type is chosen.
                    hfKey.Value = payTypeCode;
                    lblFormTitle.Text = "编辑支付方式";
                }
                #endregion
            }

            #endregion
        }

        public void LoadPayTypes()
        {
            // Lists enabled pay types that are the wallet or online-payment codes, or that have a
            // payment interface ID; ToString("d") gives each enum's numeric value. Sorting casts
            // the code to int, so 10 comes after 9 rather than after 1.
            string condition = "Status='" + PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatus.Enabled.ToString("d") + "' AND (PayType_Code='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.Wallet.ToString("d") + "' OR PayType_Code='" + PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment.PayType.OnlinePayment.ToString("d") + "' OR Payment_Interface_ID<>'')";
            DataTable dt = PRINENOR.BizComponents.SystemBasic.DataInterface.Payment.GetDataList(condition, "Cast(PayType_Code as Int) ASC");
            ddlPayTypes.DataSource = dt;
            ddlPayTypes.DataTextField = "PayType_Name";
            ddlPayTypes.DataValueField = "PayType_Code";
            ddlPayTypes.DataBind();
        }
        public void LoadTransactionTypes()
        {
            // Adds value 2 before value 1 and selects index 0, so a new record defaults to
            // transaction type 2; the item texts come from TransactionTypeConverter.
            ListItem li = null;
            li = new ListItem();
            li.Text = TransactionTypeConverter.Convert_Value_ToText("2", false);
            li.Value = "2";
            this.rblTransactionType.Items.Add(li);
            li = new ListItem();
            li.Text = TransactionTypeConverter.Convert_Value_ToText("1", false);
            li.Value = "1";
            this.rblTransactionType.Items.Add(li);
            rblTransactionType.SelectedIndex = 0;
        }


        /// <summary>
        /// 执行添加
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            this.paymentInfo = new PaymentInfo();

            #region 赋值

            // Values are read from Request.Form by the controls' names, so the AJAX post must use
            // those field names; Status is always 1 for a new record.
            try
            {
                this.paymentInfo.PayType_Code = Request.Form["ddlPayTypes"];
                this.paymentInfo.PayType_Name = Request.Form["txtPayTypeName"];
                this.paymentInfo.Transaction_Type = Request.Form["rblTransactionType"];
                this.paymentInfo.Status = "1";

                // Checks run in order and only the first missing field is reported; validation
                // messages carry a 01| prefix, while exception messages below do not.
                if (string.IsNullOrEmpty(this.paymentInfo.PayType_Code)) { errorInfo = "01|请选择支付方式!"; return false; }
                if (string.IsNullOrEmpty(this.paymentInfo.PayType_Name)) { errorInfo = "01|支付方式名称不能为空!"; return false; }
                if (string.IsNullOrEmpty(this.paymentInfo.Transaction_Type)) { errorInfo = "01|请选择交易类型!"; return false; }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 添加

            try
            {
                string _error_info = null;
                // Failures reported by payment.Add are passed back with its own text, while
                // exceptions are wrapped with a prefix.
                bool _if_success = this.payment.Add(this.paymentInfo, ref _error_info);
                if (!_if_success) { errorInfo = _error_info; return false; }                

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }

        /// <summary>
        /// 执行更新
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            // hfKey selects the stored record to update; its PayType_Code may then be overwritten
            // with the drop-down value below.
            string hfKeyTmp = Request.Form["hfKey"];

            #region 获得待更新的源实体

            //获得源实体
            try { this.paymentInfo = this.payment.GetEntity(hfKeyTmp); }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 赋值

            // Only code, name and transaction type are overwritten; other fields of the loaded
            // entity, such as Status, keep their stored values.
            try
            {
                this.paymentInfo.PayType_Code = Request.Form["ddlPayTypes"];
                this.paymentInfo.PayType_Name = Request.Form["txtPayTypeName"];
                this.paymentInfo.Transaction_Type = Request.Form["rblTransactionType"];

                if (string.IsNullOrEmpty(this.paymentInfo.PayType_Code)) { errorInfo = "01|请选择支付方式!"; return false; }
                if (string.IsNullOrEmpty(this.paymentInfo.PayType_Name)) { errorInfo = "01|支付方式名称不能为空!"; return false; }
                if (string.IsNullOrEmpty(this.paymentInfo.Transaction_Type)) { errorInfo = "01|请选择交易类型!"; return false; }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            #endregion

            #region 更新

            try
            {
                string _error_info = null;
                bool _if_success = this.payment.Update(this.paymentInfo, ref _error_info);
                if (!_if_success) { errorInfo = _error_info; return false; }

                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }

            #endregion
        }
    }
}
