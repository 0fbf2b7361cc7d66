/*
 * Renews a service card: the page shows a form for one card, and an AJAX post with act=add reads
 * the form, computes the new service period and asks ProductService to record the renewal. A
 * normal request needs a valid rid, loads the payment types and the card on the first load, and
 * stores the card's RID in hfKey. The AJAX Add call then reads that key back from the posted form.
 * Add validates the amount, length and unit, builds a ProductServiceRenewLogInfo and returns an
 * error text when it fails; Page_Load turns the outcome into an OK or error response.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.Core.Business.MemberService;
using PRINENOR.Modules.Membershop.Core.Models.MemberService;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.BizComponents.SystemBasic.Entities.Enums.Payment;

namespace PRINENOR.Modules.Membershop.memberservice
{
    public partial class servicecard_renew : BasePage_Edit
    {
        /// <summary>
        /// Card ID from the query string; -1 when absent or not an integer.
        /// </summary>
        private int rid;
        private ProductService productService = new ProductService();

        public ProductServiceInfo productServiceInfo = new ProductServiceInfo();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Any non-empty act marks an AJAX call; it is handled and answered before any page
            // rendering.
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))//判断是否ajax请求的作业，如果act参数为空则不是作业
            {
                #region ajax请求执行分支
                act = act.ToLower();
                string result = null;
                switch (act)
                {
                    case "add"://添加入库
                        // On success an OK response is sent. On failure Add's error text falls
                        // through to the error response below.
                        if (Add(out result))
                        {
                            this.ResponseOk();
                            return;
                        }
                        break;
                    default:
                        if (!string.IsNullOrEmpty(act))
                        {
                            result = "未知的参数值：act=" + act;
                        }
                        break;
                }

                // Every act branch that does not return early ends here, so each AJAX call gets
                // exactly one response.
                this.ResponseError(result);//发送错误信息
                return;
                #endregion
            }

            // A missing or invalid rid writes an error and ends the response.
            rid = this.context.GetIntFromQueryString("rid");
            if (rid == -1)//说明表中没记录，退出，不显示
            {
                Response.Write("参数[rid]的值无效！");
                Response.End();
            }

            if (!this.Page.IsPostBack)
            {
                LoadPayTypes();

                // An entity with RID 0 means no matching record was found.
                this.productServiceInfo = productService.GetEntity(this.rid);
                if (this.productServiceInfo.RID == 0)//记录不存在或已经删除
                {
                    Response.Write("该记录不存在或已经删除！");
                    Response.End();
                }

                // The card key goes into a hidden field because the AJAX Add call reads it from
                // the posted form, not from the query string.
                hfKey.Value = productServiceInfo.RID.ToString();
            }
        }

        #region 加载下拉菜单
        /// <summary>
        /// 加载支付方式
        /// </summary>
        public void LoadPayTypes()
        {
            ListItem li = null;

            // Offers five payment types in a fixed order. Each value is the enum's numeric code
            // and each text comes from the converter.
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Cash.ToString("d")), PayType.Cash.ToString("d"));
            ddlPayTypes.Items.Add(li);

            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.MasterCard.ToString("d")), PayType.MasterCard.ToString("d"));
            ddlPayTypes.Items.Add(li);

            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.DebitCard.ToString("d")), PayType.DebitCard.ToString("d"));
            ddlPayTypes.Items.Add(li);
            
            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Zhifubao_Offline.ToString("d")), PayType.Zhifubao_Offline.ToString("d"));
            ddlPayTypes.Items.Add(li);

            li = new ListItem(PayTypeConverter.Convert_Value_ToText(PayType.Weixin_Offline.ToString("d")), PayType.Weixin_Offline.ToString("d"));
            ddlPayTypes.Items.Add(li);
        }
        #endregion 加载下拉菜单

        #region 添加记录
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;

            // An empty or non-numeric key makes int.Parse throw, which is reported as a failure to
            // load the source card.
            string sKey = Request.Form["hfKey"];

            //获取原会员特权数据
            ProductServiceInfo productServiceEntity = null;
            try
            {
                productServiceEntity = productService.GetEntity(int.Parse(sKey));
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }

            //1.获取服务卡续期申请数据
            ProductServiceRenewLogInfo thisEntity = new ProductServiceRenewLogInfo();
            try
            {
                thisEntity.Remark = StringHelper.HtmlEncode(Request.Form["txtRemark"]);

                //检查续期金额是否可以转换为decimal型
                try
                {
                    // Errors prefixed "01|" are input-validation messages, unlike the exception
                    // messages further on.
                    thisEntity.Renew_Amount = decimal.Parse(txtRenewAmount.Text.Trim());
                }
                catch
                {
                    errorInfo = "01|续期金额不是有效数字!";
                    return false;
                }

                thisEntity.Renew_Unit = Request.Form["ddlRenewUnit"];

                try
                {
                    thisEntity.Renew_Number = int.Parse(txtRenewNumber.Text.Trim());
                }
                catch
                {
                    errorInfo = "01|续期时长不是有效数字!";
                    return false;
                }
                
                //如果服务卡已过期，则从当前时间开始计算续期有效期
                if (DateTime.Now > productServiceEntity.Service_EndDate)
                {
                    thisEntity.Service_BeginDate = DateTime.Now;
                }
                else
                {
                    thisEntity.Service_BeginDate = productServiceEntity.Service_EndDate;
                }

                
                // The unit is year (年), month (月) or day (天). For example, 3 月 on a card ending in
                // 10 days runs from that end date to three months after it. Any other unit throws
                // and is reported as a validation failure.
                if (thisEntity.Renew_Unit == "年")
                {
                    thisEntity.Service_EndDate = thisEntity.Service_BeginDate.AddYears(thisEntity.Renew_Number);
                }
                else if (thisEntity.Renew_Unit == "月")
                {
                    thisEntity.Service_EndDate = thisEntity.Service_BeginDate.AddMonths(thisEntity.Renew_Number);
                }
                else if (thisEntity.Renew_Unit == "天")
                {
                    thisEntity.Service_EndDate = thisEntity.Service_BeginDate.AddDays((Double)thisEntity.Renew_Number);
                }
                else
                {
                    throw new Exception("无效的时长单位："+thisEntity.Renew_Unit);
                }

                thisEntity.PayType_Code = Request.Form["ddlPayTypes"];                
                // Looks up the payment type's display name from its posted code.
                thisEntity.PayType_Name = new Payment().GetEntity(thisEntity.PayType_Code).PayType_Name;
                
                
                thisEntity.ProductService_ID = productServiceEntity.RID;
                thisEntity.Old_Service_EndDate = productServiceEntity.Service_EndDate;
                thisEntity.Operator_Code =this.EmployeeID;
                thisEntity.Operator_Name = this.EmployeeName;
                thisEntity.Shop_Code = this.ShopCode;
                thisEntity.Shop_Name = this.ShopName;
                thisEntity.Renew_Date = DateTime.Now;
                thisEntity.Status = Core.Enums.MemberService.ProductService.Status.Normal.ToString("d");

                // The zero-length and negative-amount checks run after the dates are computed, but
                // they still return before anything is saved.
                if (thisEntity.Renew_Number == 0)
                {
                    errorInfo = "01|续期时长不能为0!";
                    return false;
                }

                if (thisEntity.Renew_Amount < 0)
                {
                    errorInfo = "01|续期金额不能为小于0的数字!";
                    return false;
                }

                
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //2.续期
            try
            {
                string sNewRID = null;
                // Renew receives the entity and the system configuration. On failure its out value
                // carries the error text, not a new ID.
                if (productService.Renew(thisEntity, this.SystemConfig, out sNewRID))
                {
                    return true;
                }
                else
                {
                    errorInfo = sNewRID;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }

        }
        #endregion
    }
}
