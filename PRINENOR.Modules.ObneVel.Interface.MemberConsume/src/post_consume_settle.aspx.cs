/*
 * Settles a member consumption that another system has first written into the interface's
 * temporary tables under a business number. Once the interface key passes, it reads the staged
 * master, item and payment rows for the bizno query value. It copies them into a ChargeMasterInfo
 * with item and payment lists, builds a receipt payment description, loads SystemConfig and calls
 * MemberChargeByInterface. The staged rows for that bizno are then deleted. The plain-text reply
 * is "ok|" plus the new id, the charge's failure message, or an exception's message.
 */
using System; 
using System.Collections.Generic;
using System.Web; 
using System.Web.Security; 
using System.Web.UI; 
using System.Web.UI.WebControls; 
using System.Web.UI.WebControls.WebParts; 
using System.Web.UI.HtmlControls; 
using PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary;
using PRINENOR.Modules.ObneVel.Core;

namespace PRINENOR.Modules.ObneVel.Interface.MemberConsume
{
    /// <summary>
    /// js接口消费结算
    /// 1.用于各业务系统通过接口写入单据后，读取临时单据并调用会员消费接口结算。随后清理临时单据数据
    /// </summary>
    public partial class post_consume_settle : PRINENOR.FX.WebBase.BasePage
    {


        protected void Page_Load(object sender, EventArgs e)
        {
            // Allows cross-origin JavaScript callers to read the reply.
            Response.AddHeader("Access-Control-Allow-Origin", "*");

            #region 接口密码验证

            //接口密码
            string interfacekey = Request.QueryString["interfacekey"];
            string message = null;
            bool ok = false;
            try
            {
                ok = InterfaceUtils.InterfacePasswordCheck(interfacekey, out message);
            }
            catch (Exception ex)
            {
                Response.Write("校验密码失败：" + ex.Message);
                Response.End();
            }
            #endregion
            // A failed key check ends the request before any staged data is read.
            if (!ok)
            {
                Response.Write(message);
                Response.End();
            }
            string bizno=Request.QueryString["bizno"];
            // Filled by MemberChargeByInterface and returned after "ok|" on success.
            string id = null;  
            try
            {
                PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business.MCMaster mcMaster = new PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business.MCMaster();
                PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business.MCItem mcItem = new PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business.MCItem();
                PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business.MCPayment mcPayment = new PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Business.MCPayment();
                
                //读取接口临时表
                PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model.MCMasterInfo mcMasterInfo = mcMaster.GetEntityByBizNo(bizno);
                // Doubles single quotes so the bizno can sit inside the quoted filter text below;
                // a missing bizno becomes an empty string.
                string safeBizNo = (bizno ?? "").Replace("'", "''");
                // The filter is raw text matched on BizNo, and "RID ASC" keeps items and payments
                // in the order they were written.
                List<PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model.MCItemInfo> mcItemList = mcItem.GetList("BizNo='" + safeBizNo + "'", "RID ASC");
                List<PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model.MCPaymentInfo> mcPaymentList = mcPayment.GetList("BizNo='" + safeBizNo + "'", "RID ASC");

                //消费头
                PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargeMasterInfo chargeMasterInfo = new PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargeMasterInfo();
                // If no master row exists for the bizno, mcMasterInfo is null, and the exception
                // raised here is caught below, where its message is written back.
                chargeMasterInfo.Name = mcMasterInfo.Name;
                chargeMasterInfo.MemberID = mcMasterInfo.MemberID;
                chargeMasterInfo.CardNo = mcMasterInfo.CardNo;
                chargeMasterInfo.MobileNo = mcMasterInfo.MobileNo;
                chargeMasterInfo.Costs = mcMasterInfo.Costs;
                chargeMasterInfo.Charges = mcMasterInfo.Charges;
                chargeMasterInfo.Discounts = mcMasterInfo.Discounts;
                // The amount received is set equal to Charges and the change to zero.
                chargeMasterInfo.SK_Amount = chargeMasterInfo.Charges;
                chargeMasterInfo.ZL_Amount = 0;
                chargeMasterInfo.Remark = mcMasterInfo.Remark;
                chargeMasterInfo.DataFrom = mcMasterInfo.DataFrom;
                // ToString("d") writes the enum's numeric value as a string, which is the form
                // these fields hold.
                chargeMasterInfo.Customer_Type = Core.Enums.ConsumeCharge.CustomerType.Member.ToString("d");
                chargeMasterInfo.Charge_Biz_Type = Core.Enums.ConsumeCharge.ChargeBizType.NormalConsumeCharge.ToString("d");
                chargeMasterInfo.Member_PointCardID = 0;
                chargeMasterInfo.PointCard_ID = "";
                chargeMasterInfo.PointCard_Name = "";
                // Both the master and each item start as not yet settled to the operator's
                // account.
                chargeMasterInfo.Settle_Account_Flag = Core.Enums.OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                chargeMasterInfo.Operate_Date = DateTime.Now;
                chargeMasterInfo.Operator_Code = mcMasterInfo.Operator_Code;
                chargeMasterInfo.Operator_Name = mcMasterInfo.Operator_Name;
                chargeMasterInfo.Shop_Code = mcMasterInfo.Shop_Code;
                chargeMasterInfo.Shop_Name = mcMasterInfo.Shop_Code;

                //消费明细
                List<PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargeItemInfo> consumeItemList = new List<PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargeItemInfo>();
                // Each staged item becomes one charge item, field by field. An empty item list
                // gives an empty ChargeItems list.
                foreach (PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model.MCItemInfo mcItemInfo in mcItemList)
                {
                    PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargeItemInfo chargeItemInfo = new PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargeItemInfo();
                    chargeItemInfo.Item_Type = mcItemInfo.Item_Type;
                    chargeItemInfo.Item_Name = mcItemInfo.Item_Name;
                    chargeItemInfo.Item_Code = mcItemInfo.Item_Code;
                    chargeItemInfo.Unit = mcItemInfo.Unit;
                    chargeItemInfo.Price = mcItemInfo.Price;
                    chargeItemInfo.Quantity = mcItemInfo.Quantity;
                    chargeItemInfo.Costs = mcItemInfo.Costs;
                    chargeItemInfo.Charges = mcItemInfo.Charges;
                    chargeItemInfo.Discounts = mcItemInfo.Discounts;
                    chargeItemInfo.Discount_Desc = mcItemInfo.Discount_Desc;
                    chargeItemInfo.Waiter_Name = mcItemInfo.Waiter_Name;
                    chargeItemInfo.Waiter_Code = mcItemInfo.Waiter_Code;
                    chargeItemInfo.Settle_Account_Flag = Core.Enums.OperatorSettleAccountFlag.NotSettleAccount.ToString("d");
                    consumeItemList.Add(chargeItemInfo);
                }
                chargeMasterInfo.ChargeItems = consumeItemList;

                //付款方式
                List<PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargePaymentInfo> consumePaymentList = new List<PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargePaymentInfo>();
                PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargePaymentInfo chargePaymentInfo = null;
                // Each staged payment becomes one charge payment, in RID order.
                foreach (PRINENOR.Modules.ObneVel.Interface.MemberConsume.ClassLibrary.Model.MCPaymentInfo mcPaymentInfo in mcPaymentList)
                {
                    chargePaymentInfo = new PRINENOR.Modules.ObneVel.Core.Model.Consume.ChargePaymentInfo();
                    chargePaymentInfo.PayAmount = mcPaymentInfo.PayAmount;
                    chargePaymentInfo.PayType_Code = mcPaymentInfo.PayType_Code;
                    chargePaymentInfo.PayType_Name = mcPaymentInfo.PayType_Name;
                    chargePaymentInfo.Certificate_No = mcPaymentInfo.Certificate_No;

                    consumePaymentList.Add(chargePaymentInfo);
                }
                chargeMasterInfo.Payments = consumePaymentList;
                #region ===============小票打印==============
               string  payTypeDesc = "";
               // Builds the payment text for the receipt. One payment gives just its name. None
               // gives an empty string.
               if (chargeMasterInfo.Payments.Count == 1)
               {
                   payTypeDesc = chargeMasterInfo.Payments[0].PayType_Name;
               }
               else if (chargeMasterInfo.Payments.Count > 1)
               {
                   //定义一个变量接收付款方式
                   string payNames = ""; 
                   foreach (Core.Model.Consume.ChargePaymentInfo item in consumePaymentList)
                   {
                       // Each entry is prefixed with a comma. For example, Cash 30 and Card 20.5
                       // give ",Cash(30.00),Card(20.50)", and the leading comma is then removed.
                       payNames += "," + item.PayType_Name + "(" + item.PayAmount.ToString("F2") + ")";
                   }

                   if (payNames.StartsWith(","))
                   {
                       payNames = payNames.Remove(0, 1);
                   }

                   payTypeDesc = payNames;
               }
                chargeMasterInfo.PayType_Desc = payTypeDesc;
                    // The paid amount comes straight from the staged master, not from summing the
                    // payment rows.
                    chargeMasterInfo.PayAmount = mcMasterInfo.PayAmount;
                #endregion
                //调用消费接口
                PRINENOR.Modules.ObneVel.Core.Config.SystemConfig systemConfig = null;
                // The loaded configuration is passed into the charge call on the next line.
                PRINENOR.Modules.ObneVel.Core.Config.SystemConfig.Load(out systemConfig);

                // The result overwrites ok, and message now holds the charge's failure text rather
                // than the key check's.
                ok=new PRINENOR.Modules.ObneVel.Core.Business.Consume.ConsumeCharge().MemberChargeByInterface(chargeMasterInfo, systemConfig, out id, out message);    
                try
                {
                    string outinfo = null;
                    // These deletes run whether or not the charge succeeded. Any exception they
                    // raise is swallowed, so it does not change the reply.
                    mcMaster.DeleteByBizNo(bizno, out outinfo);
                    mcItem.DeleteByBizNo(bizno, out outinfo);
                    mcPayment.DeleteByBizNo(bizno, out outinfo);
                }
                catch (Exception ex)
                {
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading, mapping or charging is reported by its message text
                // alone.
                Response.Write(ex.Message);
                Response.End();
            }
            // The caller splits the success reply on "|" to get the new charge id.
            if (ok)
            {
                Response.Write("ok|" + id);
                Response.End();
            }
            else
            {
                Response.Write(message);
                Response.End();
            }
        }
    }
}
