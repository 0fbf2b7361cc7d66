/*
 * Sends one SMS template to the phone numbers stored in the session list SMS_TAKEDMOBILENOS, in
 * batches of at most 100 comma-joined numbers. Page_Load does the batching, and SendSMS sends each
 * batch. A missing bizType sends the template with no variables in one call per batch. The bizType
 * "service_expire_notify" instead looks up each number in a session DataTable and sends one
 * message per matching row, with member name, product name and expiry date as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;

namespace PRINENOR.Modules.Plugins.SMS.Aliyun
{
    public partial class sms_send : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The list must have been put into the session before this page is requested; without
            // it the page does nothing.
            object mobileNoListTmp = Session["SMS_TAKEDMOBILENOS"];
            if (mobileNoListTmp == null) return;

            // The cast throws InvalidCastException if the session holds a different type under
            // this key.
            List<string> mobileNoList = (List<string>)mobileNoListTmp;
            if (mobileNoList == null || mobileNoList.Count == 0) return;

            string mobileStr = null;
            string templateID = Request.QueryString["templateID"];//模板ID不能为空
            string bizType = Request.QueryString["biztype"];//业务类型，可能为空

            //由于阿里云单次操作的手机号码不能超过100个，此处是循环进行发送
            int totalCount = mobileNoList.Count;

            //未达到单批次最大数（100个）则直接发送单批次的数据
            if (totalCount <= 100)
            {
                if (mobileNoList.Count > 0)
                {
                    mobileStr = string.Join(",", mobileNoList.ToArray());
                    SendSMS(mobileStr, templateID, bizType);
                }
            }
            else //超过单批次最大数（100个）则循环进行多次批次发送
            {
                // For 250 numbers: 250 % 100 is 50, so cycleCount is 250 / 100 + 1 = 3, giving
                // batches of 100, 100 and 50.
                int singleBatchNum = 100,//单批次最大数
                    cycleCount = totalCount % singleBatchNum == 0 ? totalCount / singleBatchNum : totalCount / singleBatchNum + 1;//循环次数（不能整除，则要多加1次）

                List<List<string>> mobileNsoAllBatch = new List<List<string>>();//全部批次的手机号码列表

                int selected = 0;//计数器（用于累计已“选择”手机号码的个数）
                for (int i = 0; i < cycleCount; i++)
                {
                    List<string> mobileNsoSingleBatch = new List<string>();
                    for (int j = 0; j < singleBatchNum; j++)
                    {
                        // This guard keeps the last batch short instead of reading past the end of
                        // the list.
                        if (selected < totalCount)
                        {
                            string mobileNoToAdd = mobileNoList[selected];
                            mobileNsoSingleBatch.Add(mobileNoToAdd);

                            selected++;
                        }
                    }
                    mobileNsoAllBatch.Add(mobileNsoSingleBatch);//添加此批次的手机号码集合
                }

                if (mobileNsoAllBatch.Count > 0)
                {
                    foreach (var item in mobileNsoAllBatch)
                    {
                        // Numbers keep the session list's order, and each batch is sent
                        // separately.
                        mobileStr = string.Join(",", item.ToArray());
                        SendSMS(mobileStr, templateID, bizType);
                    }
                }
            }

            // The service-card table is removed from the session once all batches have been
            // processed.
            if (bizType == "service_expire_notify" && Session["SMS_TAKEDSERVICECARDS"] != null)
                Session.Remove("SMS_TAKEDSERVICECARDS");
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="mobileNos">手机号码列表（多个号码之间用逗号“，”分隔）</param>
        /// <param name="templateID">模板ID</param>
        /// <param name="bizType">业务类型</param>
        /// <returns></returns>
        private bool SendSMS(string mobileNos, string templateID, string bizType)
        {
            var contents = new List<string>();//短信文本项
            //没有附可替换信息的短信
            if (string.IsNullOrEmpty(bizType))
            {
                // A null content argument is passed when the template has no variables to fill.
                return ClassLibrary.SMSHelper.Instance().SendSMS(mobileNos, templateID, null);
            }
            else if (bizType == "service_expire_notify") //“会员卡服务过期短信提醒”
            {
                // The template ID stored for SERVICEEXPIRE_NOTIFICATION_MSG replaces the one from
                // the query string.
                var smsTemplateInfo = new ClassLibrary.Business.SMSTemplate().GetEntity("SERVICEEXPIRE_NOTIFICATION_MSG");
                templateID = smsTemplateInfo.Template_ID;//模板ID

                System.Data.DataTable serviceCardsList =
                                   (System.Data.DataTable)Session["SMS_TAKEDSERVICECARDS"];//售后服务结束时间提醒的名单及其操作信息

                if (serviceCardsList == null || serviceCardsList.Rows.Count == 0) return false;

                string shopName = CompanyName;
                // The batch is split back into single numbers, and every matching row sends its
                // own message, so a number with three expiring rows receives three messages.
                foreach (var item in mobileNos.Split(','))
                {
                    // Single quotes are doubled so a value containing one still forms a valid
                    // DataTable filter.
                    System.Data.DataRow[] matchedRows = serviceCardsList.Select("MobileNo='" + item.Replace("'", "''") + "'");

                    if (matchedRows != null && matchedRows.Length > 0)
                    {
                        foreach (var itemMatchedRow in matchedRows)
                        {
                            string memberName = itemMatchedRow["Name"].ToString();
                            string productName = itemMatchedRow["Item_Name"].ToString();
                            // Convert.ToDateTime throws if Service_EndDate is DBNull or not a
                            // date.
                            DateTime expireDate = Convert.ToDateTime(itemMatchedRow["Service_EndDate"]);

                            contents = new List<string>() { };
                            contents.Add(ClassLibrary.SMSContentHelper.ConvertToJsonElement("MemberName", memberName));
                            contents.Add(ClassLibrary.SMSContentHelper.ConvertToJsonElement("ProductName", productName));
                            contents.Add(ClassLibrary.SMSContentHelper.ConvertToJsonElement("ExpireDate", Utils.DateHelper.GetShortDateString(expireDate)));
                            // The content sent has the form
                            // {"MemberName":"…","ProductName":"…","ExpireDate":"…"}, built from
                            // the three escaped elements.
                            ClassLibrary.SMSHelper.Instance().SendSMS(item, templateID,
                                   ClassLibrary.SMSContentHelper.ConvertToJsonObject(contents));
                        }
                    }
                }

            }

            return true;
        }
    }
}
