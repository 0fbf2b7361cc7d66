/*
 * Answers an HTTP GET with one member's details as a JSON text, or with a plain marker when
 * nothing can be returned. Page_Load first validates the interfacekey query value through
 * InterfaceUtils, then hands the trimmed key and keytype to LoadData and writes whatever string
 * comes back. LoadData tries an exact lookup by card or mobile number and falls back to a
 * substring search, so the response is either JSON, an empty string (no match), "MANYROWS"
 * (several matches) or "error". BuildResult turns a single member entity into the JSON.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Interface.MemberInfo.ClassLibrary;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.Interface.MemberInfo
{
    /// <summary>
    /// 会员信息获取接口，按会员卡号(keytype=cardno)或手机号码(keytype=mobileno)，根据key值返回会员信息
    /// -检验接口调用密码(interfacekey)，其解密后格式为“密码|代码|时间戳”，时间戳超过1小时无效。
    /// 调用时格式为/get_memberinfo_json.aspx?interfacekey=加密后的密码串&key=cardnoormobileno&keytype=cardnoormobileno，
    /// 返回Json格式会员信息，出错时返回error
    /// </summary>
    public class get_memberinfo_json : PRINENOR.FX.WebBase.BasePage
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Lets browser script on any origin read the response.
            Response.AddHeader("Access-Control-Allow-Origin", "*");

            string interfaceKey = Request.QueryString["interfacekey"];
            string errorMsg = null;
            bool checkResult = false;

            try
            {
                // A thrown exception and a false result are handled the same way, with the reply
                // "error".
                checkResult = InterfaceUtils.InterfacePasswordCheck(interfaceKey, out errorMsg);
            }
            catch (Exception ex)
            {
                Response.Write("error");
                Response.End();
            }

            if (!checkResult)
            {
                Response.Write("error");
                // Response.End stops the request here, so no lookup runs after a failed password
                // check.
                Response.End();
            }

            // Missing query values become empty strings, and surrounding spaces are removed before
            // the lookup.
            string key = (Request.QueryString["key"] ?? string.Empty).Trim();
            string keyType = (Request.QueryString["keytype"] ?? string.Empty).Trim();
            string resultStr = string.Empty;

            try
            {
                // An unknown keytype makes LoadData throw, which also ends in "error".
                resultStr = LoadData(key, keyType);
            }
            catch (Exception ex)
            {
                Response.Write("error");
                Response.End();
            }

            Response.Write(resultStr);
            Response.End();
        }

        private string LoadData(string key, string keyType)
        {
            PRINENOR.Modules.ObneVel.Core.Business.Member memberBLL = new PRINENOR.Modules.ObneVel.Core.Business.Member();
            Core.Model.MemberBasicInfo memberInfo = null;

            // Only the exact lowercase values "cardno" and "mobileno" are accepted; anything else
            // throws.
            if (keyType == "cardno")
            {
                memberInfo = memberBLL.GetEntityByCardNo(key);
            }
            else if (keyType == "mobileno")
            {
                memberInfo = memberBLL.GetEntityByMobileNo(key);
            }
            else
            {
                throw new Exception("未知的keyType值：" + keyType);
            }

            // The exact match is used unless it is null or has an empty MemberID, in which case a
            // substring search on the same field is tried instead.
            if (memberInfo == null || String.IsNullOrEmpty(memberInfo.MemberID))
            {
                //这里无论keyType传入手机还是卡号，都执行模糊查询，如果查到的数据超过1条，返回MANYROWS
                string searchPart = "";
                // If filtering leaves nothing, searchPart stays empty and is passed to
                // GetMemberDataList unchanged.
                string keyValue = SecurityHelper.FiltrateSqlInjectionCharacters(key);

                if (!String.IsNullOrEmpty(keyValue))
                {
                    string searchField = "";
                    switch (keyType)
                    {
                        case "cardno":
                            searchField = "CardNo";
                            break;
                        case "mobileno":
                            searchField = "MobileNo";
                            break;
                        default:
                            throw new Exception("未知的searchField:" + searchField);
                    }//switch结束

                    // Single quotes are doubled inside the literal; for example, keytype mobileno
                    // with key 138 gives MobileNo LIKE '%138%'.
                    searchPart = searchField + " LIKE '%" + keyValue.Replace("'", "''") + "%'";
                }

                DataTable memberList = memberBLL.GetMemberDataList(searchPart, "MemberID ASC");

                // A search result is returned only when exactly one row matches; zero rows give an
                // empty reply and more than one give "MANYROWS".
                if (memberList.Rows.Count == 0)
                {
                    return "";
                }
                else if (memberList.Rows.Count == 1)
                {
                    // The single row is converted through the same entity type that the exact
                    // lookup returns, so BuildResult handles both paths alike.
                    memberInfo = memberBLL.ConvertDataTableToEntityList(memberList)[0];
                    return BuildResult(memberInfo);
                }
                else
                {
                    return "MANYROWS";
                }
            }
            else
            {
                return BuildResult(memberInfo);
            }
        }

        private string BuildResult(PRINENOR.Modules.ObneVel.Core.Model.MemberBasicInfo memberInfo)
        {
            string memberID = memberInfo.MemberID;
            string membername = memberInfo.MemberName;
            string cardno = memberInfo.CardNo;
            string mobileno = memberInfo.MobileNo;
            // Two decimal places are kept; for example, a balance of 12.5 becomes 12.50.
            string accountbalance = memberInfo.Account_Balance.ToString("F2");
            string levelcode = memberInfo.Level_Code;
            string levelname = null;
            // The invariant culture keeps the date as digits separated by hyphens, whatever the
            // server's culture.
            string createdate = memberInfo.Create_Date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            string status = memberInfo.Status;
            string statusname = PRINENOR.Modules.ObneVel.Core.Enums.MemberStatusConverter.Convert_Value_ToText(status, true);
            string accountpoints = memberInfo.Account_Points.ToString();

            string sex = memberInfo.Sex;
            string birthdate = memberInfo.BirthDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            string email = memberInfo.Email;
            string contactaddress = memberInfo.Contact_Address;

            string introducerid = memberInfo.Introducer_ID;
            string introducername = memberInfo.Introducer_Name;
            string salesmancode = memberInfo.Salesman_Code;
            string salesmanname = memberInfo.Salesman_Name;
            string idcardno = memberInfo.IDCardNo;
            string remark = memberInfo.Remark;

            try
            {
                // Any failure in the level lookup, including a missing level entry, yields
                // placeholder text rather than failing the whole reply.
                levelname = new Core.Business.Basic.MemberLevelDict().GetEntity(levelcode).Level_Name;
            }
            catch
            {
                levelname = "读取失败……";
            }

            string result;
            // The JSON is built by hand with every value as a quoted string; free-text fields pass
            // through JavaScriptStringEncode so that quotes and backslashes are escaped, while
            // balance, points and dates are formatted by this code and added unescaped.
            result = "{\"memberID\":\"" + HttpUtility.JavaScriptStringEncode(memberID) + "\",\"membername\":\"" + HttpUtility.JavaScriptStringEncode(membername) + "\",\"cardno\":\"" + HttpUtility.JavaScriptStringEncode(cardno) + "\",\"mobileno\":\"" + HttpUtility.JavaScriptStringEncode(mobileno) + "\",\"accountbalance\":\"" + accountbalance + "\",\"levelcode\":\"" + HttpUtility.JavaScriptStringEncode(levelcode) + "\",\"levelname\":\"" + HttpUtility.JavaScriptStringEncode(levelname) + "\",\"createdate\":\"" + createdate + "\",\"status\":\"" + HttpUtility.JavaScriptStringEncode(status) + "\",\"statusname\":\"" + HttpUtility.JavaScriptStringEncode(statusname) + "\",\"accountpoints\":\"" + accountpoints + "\"";

            result += ",\"sex\":\"" + HttpUtility.JavaScriptStringEncode(sex) + "\",\"birthdate\":\"" + birthdate + "\",\"email\":\"" + HttpUtility.JavaScriptStringEncode(email) + "\",\"contactaddress\":\"" + HttpUtility.JavaScriptStringEncode(contactaddress) + "\"";
            // This last piece closes the object, so new fields must go before the closing brace,
            // in this same quoted-pair form.
            result += ",\"introducerid\":\"" + HttpUtility.JavaScriptStringEncode(introducerid) + "\",\"introducername\":\"" + HttpUtility.JavaScriptStringEncode(introducername) + "\",\"salesmancode\":\"" + HttpUtility.JavaScriptStringEncode(salesmancode) + "\",\"salesmanname\":\"" + HttpUtility.JavaScriptStringEncode(salesmanname) + "\",\"idcardno\":\"" + HttpUtility.JavaScriptStringEncode(idcardno) + "\",\"remark\":\"" + HttpUtility.JavaScriptStringEncode(remark) + "\"}";


            return result;
        }
    }
}
