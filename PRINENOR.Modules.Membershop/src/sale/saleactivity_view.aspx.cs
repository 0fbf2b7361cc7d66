/*
 * Serves a page that either handles a posted "add" action or, on a plain load, reads RID from the
 * query string. When the query string carries act, Page_Load lower-cases it and dispatches "add"
 * to Add. It then answers through ResponseOk or ResponseError and returns before the RID read.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace PRINENOR.Modules.Membershop.sale
{
    public class saleactivity_view : PRINENOR.Modules.Membershop.WebBase.BasePage_Edit
    {
        private int RID;//赠送奖品的主键ID（修改时为该奖品ID，添加时为0）

        protected HtmlForm Form1;
        protected Label lblFormTitle;
        protected PRINENOR.Controls.TextBox txtRemark;
        protected CheckBox ckbDonateGift;
        protected PRINENOR.Controls.TextBox txtItemName;
        protected HiddenField txtItemName_hiddenValue;
        protected CheckBox CheckBox1;
        protected CheckBox CheckBox2;
        protected HiddenField hfKey;
        protected PRINENOR.Controls.Hint Hint1;
        protected System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected PRINENOR.Controls.SmartDropDownList SmartDropDownList1;

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];

            if (!string.IsNullOrEmpty(act))
            {
                #region 提交表单

                act = act.ToLower();

                bool executeResult = false;

                string errorInfo = null;

                switch (act)
                {
                    case "add": executeResult = Add(out errorInfo); break;
                    default:
                        break;
                }

                if (executeResult)
                {
                    this.ResponseOk();
                }
                else
                {
                    // Any act other than "add" gets an unknown-parameter message. For "add",
                    // whatever message Add set is sent.
                    if (act != "add") errorInfo = "未知的参数值：act=" + act;
                    this.ResponseError(errorInfo);
                }

                #endregion

                return;
            }

            // RID is set only on loads without act, because submissions return before this point.
            this.RID = context.GetIntFromQueryString("RID");
        }

        /// <summary>
        /// 添加一条折扣类型配置
        /// </summary>
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            
            try
            {
                return false;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message; return false;
            }
        }
    }
}
