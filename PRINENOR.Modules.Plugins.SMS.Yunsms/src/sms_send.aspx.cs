/*
 * Sends one message to the phone numbers that an earlier step stored in session as a List<string>
 * under SMS_TAKEDMOBILENOS. The text comes URL-decoded from the content query parameter. Up to
 * 1000 numbers go out in a single comma-joined call; larger lists are split into batches of 1000
 * and sent one after another. The session entry is cleared after the first send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Plugins.SMS.Yunsms.ClassLibrary;
using System.Web.SessionState;

namespace PRINENOR.Modules.Plugins.SMS.Yunsms
{
    public partial class sms_send : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            //从Session里获取需要发送短信的手机号码
            object sessionMobileNosObj = Session["SMS_TAKEDMOBILENOS"];
            // With no stored list, or an empty one, the page sends nothing.
            if (sessionMobileNosObj == null)
            {
                return;
            }
            List<string> mobileNos = (List<string>)sessionMobileNosObj;
            if (mobileNos == null || mobileNos.Count == 0)
            {
                return;
            }

            //解决乱码问题
            string msgContent = Server.UrlDecode(Request.QueryString["content"]);
            string tmpMobiles = null;

            int total = mobileNos.Count;
            // Lists at or under this size take the single-call path.
            int pageSize = 1000;//超过1000个号码需要委托发送
            if (total <= pageSize)
            {
                if (mobileNos.Count > 0)
                {
                    tmpMobiles = string.Join(",", mobileNos.ToArray());
                    this.SendSMS(tmpMobiles, msgContent);
                }
            }
            else
            {
                // Ceiling division: 2500 numbers give 2500/1000 = 2, plus 1 for the remainder, so
                // 3 batches.
                int batchCount = total % pageSize == 0 ? total / pageSize : total / pageSize + 1;
                List<List<string>> listMobileNos = new List<List<string>>();
                int mobilePointer = 0;
                for (int i = 0; i < batchCount; i++)
                {
                    List<string> listMobile = new List<string>();
                    // Once mobilePointer reaches total, the remaining j iterations add nothing, so
                    // the last batch is short: for 2500 numbers it holds 500.
                    for (int j = 0; j < pageSize; j++)
                    {
                        if (mobilePointer < total)
                        {
                            string mobile = mobileNos[mobilePointer];
                            listMobile.Add(mobile);
                            mobilePointer++;
                        }
                    }
                    listMobileNos.Add(listMobile);
                }

                if (listMobileNos.Count > 0)
                {
                    foreach (var item in listMobileNos)
                    {
                        tmpMobiles = string.Join(",", item.ToArray());
                        // Each send's result is ignored, so a failed batch does not stop the
                        // remaining ones.
                        this.SendSMS(tmpMobiles, msgContent);
                    }
                }
            }
        }

        #region   私有方法

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="mobileNos"></param>
        /// <param name="msgContent"></param>
        private bool SendSMS(string mobileNos, string msgContent)
        {
            // No template ID is passed, so only the message text is sent.
            bool isSucceed = SMSHelper.Instance().SendSMS(mobileNos, null, msgContent);
            //释放
            if (Session["SMS_TAKEDMOBILENOS"] != null)
            {
                // The batch loop keeps its own reference to the list, so later batches are still
                // sent after this removal; reloading the page afterwards finds no numbers.
                Session.Remove("SMS_TAKEDMOBILENOS");
            }
            return isSucceed;
        }

        #endregion
    }
}
