/*
 * Looks up one member by card number or mobile number and writes the record as a hand-built JSON
 * object string. The result is "" when nothing matches, "MANYROWS" when the fallback search finds
 * several members, and "error" when anything throws. Page_Load reads key and keytype, and LoadData
 * tries an exact lookup before a LIKE search. BuildResult flattens the entity and flags a balance
 * or points total that fails its verification-code check. It also resolves the level name.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core.Business;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model;
using System.Data;
using System.Globalization;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.datasrc
{
    /// <summary>
    /// 查询会员信息,返回给jsonp调用者
    /// </summary>
    public class get_memberinfo : BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Both parameters are required. A missing one makes Trim throw before the try, so that
            // failure is not reported as "error".
            string key = Request.QueryString["key"].Trim();
            string keyType = Request.QueryString["keytype"].Trim();

            string html = string.Empty;
            try
            {
                // Any exception from the lookup or formatting is turned into the literal "error"
                // response.
                html = LoadData(key, keyType);
            }
            catch (Exception)
            {
                Response.Write("error");
                // Response.End ends the request, so the Write(html) below is never reached after
                // an error.
                Response.End();
            }

            Response.Write(html);
            Response.End();
        }

        /// <summary>
        /// 按卡号或手机号取会员记录
        /// </summary>
        /// <param name="key"></param>
        /// <param name="keyType"></param>
        private string LoadData(string key, string keyType)
        {
            Member m = new Member();

            MemberBasicInfo mobj = null;

            // Only "cardno" and "mobileno" are accepted. Any other keytype throws below, and
            // Page_Load reports that as "error".
            if (keyType == "cardno")
            {
                mobj = m.GetEntityByCardNo(key);
            }
            else if (keyType == "mobileno")
            {
                mobj = m.GetEntityByMobileNo(key);
            }
            else
            {
                throw new Exception("未知的keyType值：" + keyType);
            }

            #region 取会员记录

            // An exact lookup that yields an entity with an empty MemberID counts as no hit, and a
            // fuzzy search is tried instead.
            if (string.IsNullOrEmpty(mobj.MemberID))
            {
                string condition = string.Empty;

                // If the filtered key comes back empty, condition stays "" and is passed to
                // GetMemberDataList as is.
                string keywords = SecurityHelper.FiltrateSqlInjectionCharacters(key);
                if (!string.IsNullOrEmpty(keywords))
                {
                    //最终的sql语句
                    string searchFieldSql = "";

                    #region MyRegion

                    if (!string.IsNullOrEmpty(keyType))
                    {
                        if (keyType == "cardno")
                        {
                            searchFieldSql = "CardNo";
                        }
                        else if (keyType == "mobileno")
                        {
                            searchFieldSql = "MobileNo";
                        }
                        else
                        {
                            throw new Exception("未知的searchField:" + searchFieldSql);
                        }
                    }

                    #endregion MyRegion

                    // Example: key 1380 with keytype mobileno gives MobileNo LIKE '%1380%', which
                    // matches every number containing those digits.
                    condition = searchFieldSql + " LIKE '%" + keywords + "%'";
                }

                DataTable memTable = m.GetMemberDataList(condition, "MemberID ASC");

                // Zero rows returns "", exactly one row returns its JSON, and more than one
                // returns the marker MANYROWS instead of picking a member.
                if (memTable.Rows.Count == 0)
                {
                    return "";
                }
                else if (memTable.Rows.Count == 1)
                {
                    List<MemberBasicInfo> list = m.ConvertDataTableToEntityList(memTable);
                    mobj = list[0];
                    return this.BuildResult(mobj);
                }
                else
                {
                    return "MANYROWS";
                }

            }

            #endregion 取会员记录

            // Exact hit: the entity from GetEntityByCardNo or GetEntityByMobileNo is used
            // directly.
            return this.BuildResult(mobj);
        }

        private string BuildResult(MemberBasicInfo memberInfo)
        {
            string memberID = memberInfo.MemberID;
            string membername = memberInfo.MemberName;
            string cardno = memberInfo.CardNo;
            string mobileno = memberInfo.MobileNo;
            string weixinNo = memberInfo.WeixinNo;
            string photo = memberInfo.Photo;
            // F2 gives two decimals, e.g. 12.5 becomes "12.50".
            string accountbalance = memberInfo.Account_Balance.ToString("F2");
            string levelcode = memberInfo.Level_Code;
            string levelname = null;
            // The invariant culture keeps the date as yyyy-MM-dd whatever the server culture is.
            string createdate = memberInfo.Create_Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string status = memberInfo.Status;
            string statusname = MemberStatusConverter.Convert_Value_ToText(status, true);
            string accountpoints = memberInfo.Account_Points.ToString();

            string sex = memberInfo.Sex;
            string birthdate = memberInfo.BirthDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            string email = memberInfo.Email;
            string contactaddress = memberInfo.Contact_Address;
            string introducerid = memberInfo.Introducer_ID;
            string introducername = memberInfo.Introducer_Name;
            string salesmancode = memberInfo.Salesman_Code;
            string salesmanname = memberInfo.Salesman_Name;
            string idcardno = memberInfo.IDCardNo;
            string remark = memberInfo.Remark;

            string provinceCode = memberInfo.Province_Code;
            string provinceName = memberInfo.Province_Name;
            string cityCode = memberInfo.City_Code;
            string cityName = memberInfo.City_Name;
            string districtCode = memberInfo.District_Code;
            string districtName = memberInfo.District_Name;

            // If the balance does not check out against its verification code, the number keeps
            // its value and gets a red HTML marker. The marker uses single quotes only, so it does
            // not break the double-quoted JSON string.
            if (!new MemberAccountGuard().CheckAccountBalance(memberID, memberInfo.Account_Balance, memberInfo.AccountBalance_Verification_Code, this.SystemConfig))
            {
                accountbalance = accountbalance + "<font color='red'>(异常)</font>";

            }

            // The points total is checked the same way against its own verification code.
            if (!new MemberAccountGuard().CheckAccountPoints(memberID, memberInfo.Account_Points, memberInfo.AccountPoints_Verification_Code, this.SystemConfig))
            {
                accountpoints = accountpoints + "<font color='red'>(异常)</font>";
            }

            try
            {
                // If the level lookup throws, including a null entity, the response shows
                // placeholder text instead of failing as a whole.
                levelname = new MemberLevelDict().GetEntity(levelcode).Level_Name;
            }
            catch
            {
                levelname = "读取失败……";
            }

            // Text fields go through JavaScriptStringEncode to escape quotes and backslashes.
            // Balance, points and dates are inserted raw because they are built here from numbers,
            // fixed formats and fixed markup.
            string json =
                  "{\"memberID\":\"" + HttpUtility.JavaScriptStringEncode(memberID) + "\","
                + "\"membername\":\"" + HttpUtility.JavaScriptStringEncode(membername) + "\","
                + "\"cardno\":\"" + HttpUtility.JavaScriptStringEncode(cardno) + "\","
                + "\"weixinNo\":\"" + HttpUtility.JavaScriptStringEncode(weixinNo) + "\","
                + "\"mobileno\":\"" + HttpUtility.JavaScriptStringEncode(mobileno) + "\","
                + "\"photo\":\"" + HttpUtility.JavaScriptStringEncode(photo) + "\","
                + "\"accountbalance\":\"" + accountbalance + "\","
                + "\"levelcode\":\"" + HttpUtility.JavaScriptStringEncode(levelcode) + "\","
                + "\"levelname\":\"" + HttpUtility.JavaScriptStringEncode(levelname) + "\","
                + "\"createdate\":\"" + createdate + "\","
                + "\"status\":\"" + HttpUtility.JavaScriptStringEncode(status) + "\","
                + "\"statusname\":\"" + HttpUtility.JavaScriptStringEncode(statusname) + "\","
                + "\"accountpoints\":\"" + accountpoints + "\"";

            // The second block starts with a comma to continue the same object, and it alone
            // closes the brace.
            json +=
                  ",\"sex\":\"" + HttpUtility.JavaScriptStringEncode(sex) + "\","
                + "\"birthdate\":\"" + birthdate + "\","
                + "\"email\":\"" + HttpUtility.JavaScriptStringEncode(email) + "\","
                + "\"contactaddress\":\"" + HttpUtility.JavaScriptStringEncode(contactaddress) + "\","
                + "\"introducerid\":\"" + HttpUtility.JavaScriptStringEncode(introducerid) + "\","
                + "\"introducername\":\"" + HttpUtility.JavaScriptStringEncode(introducername) + "\","
                + "\"salesmancode\":\"" + HttpUtility.JavaScriptStringEncode(salesmancode) + "\","
                + "\"salesmanname\":\"" + HttpUtility.JavaScriptStringEncode(salesmanname) + "\","
                + "\"idcardno\":\"" + HttpUtility.JavaScriptStringEncode(idcardno) + "\","
                + "\"remark\":\"" + HttpUtility.JavaScriptStringEncode(remark) + "\","
                + "\"provinceCode\":\"" + HttpUtility.JavaScriptStringEncode(provinceCode) + "\","
                + "\"provinceName\":\"" + HttpUtility.JavaScriptStringEncode(provinceName) + "\","
                + "\"cityCode\":\"" + HttpUtility.JavaScriptStringEncode(cityCode) + "\","
                + "\"cityName\":\"" + HttpUtility.JavaScriptStringEncode(cityName) + "\","
                + "\"districtCode\":\"" + HttpUtility.JavaScriptStringEncode(districtCode) + "\","
                + "\"districtName\":\"" + HttpUtility.JavaScriptStringEncode(districtName) + "\"}";


            return json;
        }
    }
}
