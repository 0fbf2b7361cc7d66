/*
 * A page that looks up one member by card number or mobile number and writes a hand-built JSON
 * string. Page_Load reads key and keytype from the query string. LoadData tries an exact lookup
 * and falls back to a LIKE search. BuildResult formats the member it finds, marks a balance or
 * point total that fails the account guard check, and looks up the level name. The reply is the
 * JSON, an empty string when nothing matches, "MANYROWS" when several members match, or "error"
 * when any exception occurs.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.BizComponents.Member.ClassLibrary;
using PRINENOR.BizComponents.Member.Core.Business;
using PRINENOR.BizComponents.Member.Entities.Models;
using PRINENOR.BizComponents.SystemBasic.DataInterface;

namespace PRINENOR.BizComponents.Member.datasrc
{
    /// <summary>
    /// 获取会员基本资料信息
    /// </summary>
    public class get_memberinfo : PRINENOR.BizComponents.Member.ClassLibrary.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both query parameters are required. If one is missing, Trim throws here, outside the
            // try, so the request fails without the "error" reply.
            string key = this.Request.QueryString["key"].Trim();
            string keyType = this.Request.QueryString["keytype"].Trim();
            string responseText = string.Empty;
            try
            {
                // Any exception from the lookup or the formatting is reduced to the plain text
                // "error".
                responseText = this.LoadData(key, keyType);
            }
            catch (Exception)
            {
                this.Response.Write("error");
                // Response.End ends the request, so the Write below is not reached after an error.
                this.Response.End();
            }
            this.Response.Write(responseText);
            this.Response.End();
        }

        private string LoadData(string key, string keyType)
        {
            var memberBiz = new Core.Business.Member();
            MemberBasicInfo mInfo = null;
         
            // keyType is compared with case sensitivity. Only "cardno" and "mobileno" are
            // accepted.
            if (keyType == "cardno")
            {
                mInfo = memberBiz.GetEntityByCardNo(key);
            }
            else if (keyType == "mobileno")
            {
                mInfo = memberBiz.GetEntityByMobileNo(key);
            }
            else
            {
                throw new Exception("未知的keyType值：" + keyType);
            }

            //当没有查询到用户时则按模糊方式重新查询
            if (string.IsNullOrEmpty(mInfo.MemberID))
            {
                string sqlCondition = "";
                // Characters are filtered first, then single quotes are doubled before the key
                // goes inside the LIKE literal.
                string keys = Utils.SecurityHelper.FiltrateSqlInjectionCharacters(key);
                // If filtering leaves nothing, sqlCondition stays empty and is passed on as it is.
                if (!string.IsNullOrEmpty(keys))
                {
                    string strSearchField = "";
                    string searchField = keyType;
                    if (!string.IsNullOrEmpty(searchField))
                    {
                        if (searchField == "cardno")
                        {
                            strSearchField = "CardNo";
                        }
                        else if (searchField == "mobileno")
                        {
                            strSearchField = "MobileNo";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + strSearchField);
                        }
                    }
                    // For example, key "1380" with keytype "mobileno" gives "MobileNo LIKE
                    // '%1380%'".
                    sqlCondition = strSearchField + " LIKE '%" + keys.Replace("'", "''") + "%'";
                }

                // Sorting by MemberID keeps the result order fixed.
                DataTable dtb = memberBiz.GetMemberDataList(sqlCondition, "MemberID ASC");
                if (dtb.Rows.Count == 0)
                {
                    // An empty reply tells the client that no member matched at all.
                    return "";
                }
                else if (dtb.Rows.Count == 1)
                {
                    // Exactly one partial match is treated as the member that was asked for.
                    mInfo = memberBiz.ConvertDataTableToEntityList(dtb)[0];
                    return BuildResult(mInfo);
                }

                // Two or more matches return a marker so the client can ask for a more specific
                // key.
                return "MANYROWS";
            }
            else
            {
                return BuildResult(mInfo);
            }
        }

        private string BuildResult(MemberBasicInfo memberInfo)
        {
            string memberID = memberInfo.MemberID;
            string memberName = memberInfo.MemberName;
            string cardNo = memberInfo.CardNo;
            string mobileNo = memberInfo.MobileNo;
            string weixinNo = memberInfo.WeixinNo;
            string photo = memberInfo.Photo;
            // "F2" always gives two decimals in the current culture, for example 12.5 becomes
            // "12.50".
            string accountBalance = memberInfo.Account_Balance.ToString("F2");
            string levelCode = memberInfo.Level_Code;
            string levelName = null;
            // InvariantCulture keeps the yyyy-MM-dd form the same whatever the server culture is.
            string createDate = memberInfo.Create_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string status = memberInfo.Status;
            string statusName = PRINENOR.BizComponents.Member.Entities.Enums.MemberStatusConverter.Convert_Value_ToText(status, true);
            string accountPoints = memberInfo.Account_Points.ToString();
            string sex = memberInfo.Sex;
            string birthDate = memberInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string email = memberInfo.Email;
            string contactAddress = memberInfo.Contact_Address;
            string introducerID = memberInfo.Introducer_ID;
            string introducerName = memberInfo.Introducer_Name;
            string salesManCode = memberInfo.Salesman_Code;
            string salesManName = memberInfo.Salesman_Name;
            string idCardNo = memberInfo.IDCardNo;
            string remark = memberInfo.Remark;
            string provinceCode = memberInfo.Province_Code;
            string provinceName = memberInfo.Province_Name;
            string cityCode = memberInfo.City_Code;
            string cityName = memberInfo.City_Name;
            string districtCode = memberInfo.District_Code;
            string districtName = memberInfo.District_Name;

            // When the stored balance fails its verification-code check, a red HTML marker is
            // appended. The accountbalance field then carries markup, not a plain number.
            if (!new Core.Business.MemberAccountGuard().CheckAccountBalance(memberID, memberInfo.Account_Balance,
                memberInfo.AccountBalance_Verification_Code, this.SystemConfig))
            {
                accountBalance += "<font color='red'>(异常)</font>";
            }

            // Points use the same check and marker as the balance, against their own verification
            // code.
            if (!new Core.Business.MemberAccountGuard().CheckAccountPoints(memberID, memberInfo.Account_Points,
                memberInfo.AccountPoints_Verification_Code, this.SystemConfig))
            {
                accountPoints += "<font color='red'>(异常)</font>";
            }

            try
            {
                // Any failure here, including an unknown level code, sets a fixed fallback text
                // instead of failing the whole reply.
                levelName = PRINENOR.BizComponents.SystemBasic.DataInterface.MemberLevelDict.GetEntity(levelCode).Level_Name;
            }
            catch
            {
                levelName = "读取失败……";
            }

            // Each value goes through JavaScriptStringEncode, so quotes, backslashes and the
            // marker's quotes cannot break the JSON string, and null fields become empty strings.
            string result = "{\"memberID\":\"" + HttpUtility.JavaScriptStringEncode(memberID) + "\",\"membername\":\"" + HttpUtility.JavaScriptStringEncode(memberName) + "\",\"cardno\":\"" + HttpUtility.JavaScriptStringEncode(cardNo) + "\",\"weixinNo\":\"" + HttpUtility.JavaScriptStringEncode(weixinNo) + "\",\"mobileno\":\"" + HttpUtility.JavaScriptStringEncode(mobileNo) + "\",\"photo\":\"" + HttpUtility.JavaScriptStringEncode(photo) + "\",\"accountbalance\":\"" + HttpUtility.JavaScriptStringEncode(accountBalance) + "\",\"levelcode\":\"" + HttpUtility.JavaScriptStringEncode(levelCode) + "\",\"levelname\":\"" + HttpUtility.JavaScriptStringEncode(levelName) + "\",\"createdate\":\"" + HttpUtility.JavaScriptStringEncode(createDate) + "\",\"status\":\"" + HttpUtility.JavaScriptStringEncode(status) + "\",\"statusname\":\"" + HttpUtility.JavaScriptStringEncode(statusName) + "\",\"accountpoints\":\"" + HttpUtility.JavaScriptStringEncode(accountPoints) + "\"";

            // This part continues the same object and closes it. Key casing is mixed (memberID,
            // provinceCode, membername), and clients must read the names exactly as written.
            result += ",\"sex\":\"" + HttpUtility.JavaScriptStringEncode(sex) + "\",\"birthdate\":\"" + HttpUtility.JavaScriptStringEncode(birthDate) + "\",\"email\":\"" + HttpUtility.JavaScriptStringEncode(email) + "\",\"contactaddress\":\"" + HttpUtility.JavaScriptStringEncode(contactAddress) + "\",\"introducerid\":\"" + HttpUtility.JavaScriptStringEncode(introducerID) + "\",\"introducername\":\"" + HttpUtility.JavaScriptStringEncode(introducerName) + "\",\"salesmancode\":\"" + HttpUtility.JavaScriptStringEncode(salesManCode) + "\",\"salesmanname\":\"" + HttpUtility.JavaScriptStringEncode(salesManName) + "\",\"idcardno\":\"" + HttpUtility.JavaScriptStringEncode(idCardNo) + "\",\"remark\":\"" + HttpUtility.JavaScriptStringEncode(remark) + "\",\"provinceCode\":\"" + HttpUtility.JavaScriptStringEncode(provinceCode) + "\",\"provinceName\":\"" + HttpUtility.JavaScriptStringEncode(provinceName) + "\",\"cityCode\":\"" + HttpUtility.JavaScriptStringEncode(cityCode) + "\",\"cityName\":\"" + HttpUtility.JavaScriptStringEncode(cityName) + "\",\"districtCode\":\"" + HttpUtility.JavaScriptStringEncode(districtCode) + "\",\"districtName\":\"" + HttpUtility.JavaScriptStringEncode(districtName) + "\"}";


            return result;
        }
    }
}
