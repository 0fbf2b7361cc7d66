/*
 * Backs the add and edit form for a payment method. A request carrying act=add or act=update is
 * handled as a data call: Add or Update reads the posted fields, validates them and saves through
 * Payment. It then answers with ResponseOk or ResponseError instead of rendering the page. Without
 * act, a paymentcode query value switches the page into edit mode. The first load fills the
 * interface dropdown and the form from the stored record, and keeps the original code in hfKey for
 * the later update post.
 */
using System.Data;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;

namespace PRINENOR.Modules.Membershop.basic
{
    public partial class payment_edit : BasePage_Edit
    {
        private Payment payment = new Payment();
        /// <summary>
        /// Replaced by Add, Update and the edit-mode load.
        /// </summary>
        public PaymentInfo paymentInfo = new PaymentInfo();
        /// <summary>
        /// 1 when a paymentcode was supplied, otherwise 0 for a new record.
        /// </summary>
        public int editMode;
        string paymentCode;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //不需要指定权限
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                //要返回结果，禁止一切与页面相关的东西
                bool successFlag = false;
                string errorInfo = null;
                // An act other than add or update runs neither method, leaving successFlag false
                // and errorInfo null.
                switch (act)
                {
                    case "add":
                        successFlag = this.Add(out errorInfo);
                        break;
                    case "update":
                        successFlag = this.Update(out errorInfo);
                        break;
                }
                if (successFlag)
                {
                    this.ResponseOk();
                    return;
                }
                else
                {
                    // A failure with no message falls back to naming the unrecognised act value.
                    if (string.IsNullOrEmpty(errorInfo))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errorInfo);
                }
                return;
            }

            paymentCode = this.context.GetStringFromQueryString("paymentcode");

            if (!string.IsNullOrEmpty(paymentCode))
            {
                editMode = 1;
            }

            if (!Page.IsPostBack) // 第一次加载页面时
            {
                // The dropdown is filled before the record is read, so the stored interface id can
                // be selected in it.
                LoadPaymentInterfaces();
                //为修改页
                if (editMode == 1)
                {
                    paymentInfo = this.payment.GetEntity(paymentCode);
                    // The record is treated as missing when its code is empty; Response.End then
                    // stops the page.
                    if (string.IsNullOrEmpty(paymentInfo.PayType_Code))
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // Add and Update store these fields HTML-encoded, so they are decoded before
                    // going back into the text boxes.
                    this.txtPayTypeCode.Text = StringHelper.HtmlDecode(paymentInfo.PayType_Code);
                    this.txtPayTypeName.Text = StringHelper.HtmlDecode(paymentInfo.PayType_Name);
                    try
                    {
                        ddlPaymentInterfaces.ClearSelection();
                        // Setting SelectedValue to a value absent from the list throws. Only
                        // normal-status interfaces are loaded, so a record pointing at any other
                        // interface is shown with nothing selected.
                        ddlPaymentInterfaces.SelectedValue = paymentInfo.Payment_Interface_ID;
                    }
                    catch { }
                    // hfKey carries the original code back on the update post, where Update reads
                    // it as the lookup key.
                    this.hfKey.Value = paymentInfo.PayType_Code.ToString();
                }
            }
        }

        private void LoadPaymentInterfaces()
        {
            PaymentInterface pi = new PaymentInterface();
            // Only interfaces whose Interface_Status equals the Normal status value are offered,
            // ordered by RID.
            DataTable dtbPaymentInterface = pi.GetDataList("Interface_Status='" + (int)DictDataStatus.Normal + "'", "RID ASC");
            this.ddlPaymentInterfaces.DataSource = dtbPaymentInterface;
            this.ddlPaymentInterfaces.DataTextField = "Interface_Name";
            this.ddlPaymentInterfaces.DataValueField = "Interface_ID";
            this.ddlPaymentInterfaces.DataBind();
            // The blank item is inserted after DataBind so that binding does not remove it. It
            // lets a method be saved with no interface, in which case the posted id is empty.
            this.ddlPaymentInterfaces.Items.Insert(0, new ListItem("", ""));
        }

        #region 数据接收与方法执行

        /// <summary>
        /// 添加
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            paymentInfo = new PaymentInfo();

            //接收数据
            try
            {
                // Code and name are HTML-encoded before validation, so the emptiness checks below
                // test the encoded text.
                paymentInfo.PayType_Code = StringHelper.HtmlEncode(Request.Form["txtPayTypeCode"]);
                paymentInfo.PayType_Name = StringHelper.HtmlEncode(Request.Form["txtPayTypeName"]);
                paymentInfo.Payment_Interface_ID = Request.Form["ddlPaymentInterfaces"];
                // New records start enabled, shown and not system-defined.
                paymentInfo.Status = ((int)DictDataStatus.Normal).ToString("d");
                paymentInfo.Is_Show = ((int)DictDataIsShow.Yes).ToString("d");
                paymentInfo.Is_SysDefine = ((int)DictDataIsSysDefine.No).ToString("d");

                //校验数据合法性（错误返回信息格式：[错误类型编码]|[错误描述]）
                if (string.IsNullOrEmpty(paymentInfo.PayType_Code))
                {
                    errorInfo = "01|支付方式编码不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(paymentInfo.PayType_Name))
                {
                    errorInfo = "01|支付方式名称不能为空!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //执行添加
            try
            {
                paymentInfo.Status = ((int)DictDataStatus.Normal).ToString("d");
                string errorInfoUpdate = null;
                // On a false result, the business layer's own message is passed up unchanged.
                bool updateFlag = payment.Add(paymentInfo, out errorInfoUpdate);
                if (updateFlag)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfoUpdate;
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 修改
        /// </summary>
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;

            //接收数据
            string oldKey = Request.Form["hfKey"];
            string old_payment_name = "";

            //取得旧数据
            try
            {
                paymentInfo = payment.GetEntity(oldKey);
            }
            catch (System.Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The name from before the edit is passed to payment.Update together with the edited
            // entity.
            old_payment_name = paymentInfo.PayType_Name;
            //接收数据
            try
            {
                // The code is never read from the form here, so an update keeps the record's
                // existing code.
                paymentInfo.PayType_Name = StringHelper.HtmlEncode(Request.Form["txtPayTypeName"]);
                paymentInfo.Payment_Interface_ID = Request.Form["ddlPaymentInterfaces"];

                //校验数据合法性（错误返回信息格式：[错误类型编码]|[错误描述]）
                if (string.IsNullOrEmpty(paymentInfo.PayType_Code))
                {
                    errorInfo = "01|支付方式编码不能为空!";
                    return false;
                }

                if (string.IsNullOrEmpty(paymentInfo.PayType_Name))
                {
                    errorInfo = "01|支付方式名称不能为空!";
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //执行更新
            try
            {
                string errorInfoUpdate = null;
                bool updateFlag = payment.Update(paymentInfo, old_payment_name, out errorInfoUpdate);
                if (updateFlag)
                {
                    return true;
                }
                else
                {
                    errorInfo = errorInfoUpdate;
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
