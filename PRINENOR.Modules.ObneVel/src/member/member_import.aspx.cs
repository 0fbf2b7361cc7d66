/*
 * Imports members from an uploaded Excel workbook in two postbacks. The check button saves the
 * upload under /modules/member/temp/upload and keeps its path in ViewState. It then loads the file
 * into a DataTable whose columns carry the Chinese header names and validates each row, stopping
 * at the first bad one and naming its spreadsheet row. Only a clean pass enables the submit
 * button. Submit reloads the same file, fills defaults, maps level and salesman names to codes
 * through dictionary tables, and adds members one at a time so a failing row does not stop the
 * rest. Failed rows are gathered with a reason and left in Session for the error page.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Modules.ObneVel.Core.Enums;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.Utils;

namespace PRINENOR.Modules.ObneVel.member
{
    public partial class member_import : BasePage_Edit
    {
        /// <summary>
        /// 上传文件的物理路径
        /// </summary>
        private string FilePhyPath
        {
            // The path lives in ViewState so the submit postback reopens exactly the file that the
            // check postback saved. It is set to an empty string on first load, and
            // btnSubmit_Click treats that empty value as meaning nothing has been uploaded yet.
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                FilePhyPath = "";

                // Submit starts disabled. Only ClearCheckErrorInfo, which is reached after every
                // row passes, turns it on.
                this.btnSubmit.Enabled = false;
            }
        }

        /// <summary>
        /// 校验Excel数据
        /// </summary>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            // 1. 先判断Excel文件的格式是否合法
            string fileName = this.fuFile.PostedFile.FileName;
            if (fileName == "" || fileName == null)
            {
                JsHelper2013.Alert(this.Page.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }

            string[] arrExtension = new [] {"xls", "xlsx" };
            // Everything after the last dot is taken as the extension and lowercased, so
            // Members.XLSX gives xlsx. A name with no dot gives LastIndexOf -1, so nothing is
            // removed and the whole name must equal xls or xlsx to pass.
            string extension = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(arrExtension, extension) == -1)
            {
                JsHelper2013.Alert(this.Page.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }

            // The saved name is the time to the second and a unique suffix, so two uploads in the
            // same second map to different files.
            string newFileName = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "_" + Guid.NewGuid().ToString("N") + "." + extension;
            string physicalFilePath = "";

            // 上传文件
            
            try
            {
                // A leading slash makes MapPath resolve from the application root. The folder is
                // created the first time it is needed.
                string directory = Server.MapPath("/modules/member/temp/upload");
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                physicalFilePath = directory + @"\" + newFileName;

                fuFile.PostedFile.SaveAs(physicalFilePath);

                // The stored path changes only after SaveAs succeeds, so a failed upload returns
                // before it replaces the earlier path.
                FilePhyPath = physicalFilePath;
            }
            catch (Exception ex)
            {
                this.tr_note.Visible = true;
                this.lblNote.Text = "上传失败：" + HttpUtility.HtmlEncode(ex.Message);

                return;     
            }

            //加载Excel到数据表
            DataTable dt = null;
            try
            {
                // A load failure shows the HTML-encoded message and ends the check before any row
                // is validated.
                dt = ExcelHelper.LoadExcelFileToDataTable(physicalFilePath);
            }
            catch (Exception ex)
            {
                this.tr_note.Visible = true;
                this.lblNote.Text = "加载Excel数据时发生异常：" + HttpUtility.HtmlEncode(ex.Message);

                return;     
            }

            try
            {
                // The header row becomes the column names, so an empty sheet has no rows; the
                // check shows a note but does not stop the loop below.
                if (dt == null || dt.Rows.Count == 0)
                {
                    this.tr_note.Visible = true;
                    this.lblNote.Text = "数据文件中内容为空！";
                }

                // 加载会员级别字典
                DataTable memberlevels = new MemberLevelDict().GetDataList("", "Level_Value ASC");
                // The level dictionary is loaded once per check and scanned for each row. The
                // ascending Level_Value order matters to the import, which uses the first row as
                // the default level.
                bool foundLevel;

                //执行校验
                int iRowNo = 1; //行号
                // iRowNo starts at 1 and is incremented before each row is read. The first data
                // row is therefore reported as row 2, matching its place under the header line in
                // Excel, and the fifth data row is reported as row 6.
                foreach (DataRow dr in dt.Rows)
                {
                    iRowNo++;

                    // Each column is read by its exact header text. If any of these sixteen
                    // headers is missing from the workbook, the first row's indexer throws, and
                    // the outer catch reports that as a check exception.
                    string sMemberName = dr["会员姓名"].ToString();
                    string sSex = dr["性别"].ToString();
                    string sBirthday = dr["出生日期"].ToString();
                    string sIDCardNo = dr["身份证号"].ToString();
                    string sContactAddress = dr["联系地址"].ToString();
                    string sCardNO = dr["会员卡号"].ToString();
                    string sMobileNo = dr["手机号"].ToString();
                    string sEmail = dr["Email"].ToString();
                    string sBalance = dr["账户余额"].ToString();
                    string sLevelName = dr["会员级别"].ToString();
                    string sPoints = dr["当前积分"].ToString();
                    string sCreateDate = dr["办卡日期"].ToString();
                    string sIntroducerCardNO = dr["推荐人卡号"].ToString();
                    string sSalesmanName = dr["客户经理"].ToString();
                    string sStatus = dr["会员状态"].ToString();
                    string sRemark = dr["备注"].ToString();

                    #region 执行校验

                    //  1、【会员姓名】不能为空，且不超过10个字符
                    if (string.IsNullOrEmpty(sMemberName))
                    {
                        // Each failed rule shows its message with the row number and returns at
                        // once. Only the first bad row in the sheet is reported, and submit stays
                        // disabled.
                        ShowCheckErrorInfo(iRowNo, "会员姓名不能为空！");

                        return;
                    }
                    // Name length is counted in characters through Length, while most of the other
                    // limits below are measured with StringHelper.GetStrBytes.
                    if (sMemberName.Length > 10)
                    {
                        ShowCheckErrorInfo(iRowNo, "会员姓名不能超过10个字符！");

                        return;
                    }

                    //	2、【性别】，要么为空，要么必须为“男”或者“女”
                    if (!string.IsNullOrEmpty(sSex))
                    {
                       if (sSex != "男" && sSex != "女")
                        {
                            ShowCheckErrorInfo(iRowNo, "会员性别要么留空，要么只能为“男”或“女”！");
                            return;
                        }
                    }

                    //  3、【出生日期】，要么为空，要么必须是合规的出生日期格式
                    if (!string.IsNullOrEmpty(sBirthday))
                    {
                        // Slashes become dashes before the date test, so 1990/5/3 is checked as
                        // 1990-5-3. The import applies the same rewrite before calling
                        // DateTime.Parse.
                        sBirthday = sBirthday.Replace("/", "-");
                        if (!DataValidator.IsDateTime(sBirthday))
                        {
                            ShowCheckErrorInfo(iRowNo, "出生日期格式不正确！");
                            return;
                        }
                    }

                    //  4、【身份证号】，要么为空，要么不能超过18个字符
                    if (!string.IsNullOrEmpty(sIDCardNo) && StringHelper.GetStrBytes(sIDCardNo) > 18)
                    {
                        ShowCheckErrorInfo(iRowNo, "身份证号超长！");

                        return;
                    }

                    //  5、【联系地址】，要么为空，要么不能超过100个字符
                    if (!string.IsNullOrEmpty(sContactAddress) && StringHelper.GetStrBytes(sContactAddress) > 100)
                    {
                        ShowCheckErrorInfo(iRowNo, "联系地址超长，建议在50个汉字以内！");

                        return;
                    }

                    //  6、【会员卡号】不能为空，且长度不能超过30个字符
                    if (string.IsNullOrEmpty(sCardNO))
                    {
                        ShowCheckErrorInfo(iRowNo, "会员卡号不能为空！");
                        return;
                    }
                    // The card number is the only field besides the name that must be present. Its
                    // 30 limit is measured with GetStrBytes.
                    if (StringHelper.GetStrBytes(sCardNO) > 30)
                    {
                        ShowCheckErrorInfo(iRowNo, "会员卡号超长，不能超过30个字符，不能包含中文字符！");
                        return;
                    }

                    //	7、【手机号】，要么为空，要么不能超过20个字符，这个可以不控制合规性，因为会员数据的收集总有些不规则，因为涉及到客户资料，导入时不能随意修改
                    if (!string.IsNullOrEmpty(sMobileNo) && StringHelper.GetStrBytes(sMobileNo) > 20)
                    {
                        ShowCheckErrorInfo(iRowNo, "手机号超长！");
                        return;
                    }

                    //	8、【Email】，要么为空，要么不能超过50个字符，这个可以不控制合规性，因为会员数据的收集总有些不规则，因为涉及到客户资料，导入时不能随意修改
                    if (!string.IsNullOrEmpty(sEmail) && StringHelper.GetStrBytes(sEmail) > 50)
                    {
                        ShowCheckErrorInfo(iRowNo, "Email超长！");
                        return;
                    }

                    //  9、【账户余额】，要么为空，要么必须为有效的数字（至少整数，建议保留小数点后两位）
                    if (!string.IsNullOrEmpty(sBalance) && !DataValidator.IsDecimal(sBalance))
                    {
                        ShowCheckErrorInfo(iRowNo, "账户余额不为空且不是有效的金额数字！");

                        return;
                    }

                    // 8、【会员级别】 要么为空，要么不能超过50个字符，且该会员级别名称必须已在系统中存在
                    if (!string.IsNullOrEmpty(sLevelName))
                    {
                        if (StringHelper.GetStrBytes(sLevelName) > 50)
                        {
                            ShowCheckErrorInfo(iRowNo, "会员级别超长！");

                            return;
                        }

                        // foundLevel is reset for every row. The name must equal a Level_Name
                        // exactly under ordinal string comparison, so case and spaces count.
                        foundLevel = false;
                        foreach (DataRow row in memberlevels.Rows)
                        {
                            if (row["Level_Name"].ToString() == sLevelName)
                            {
                                foundLevel = true;
                                break;
                            }
                        }

                        if (!foundLevel)
                        {
                            ShowCheckErrorInfo(iRowNo, "系统中不存在名称“" + sLevelName + "”的会员级别，请先在系统中添加该级别！");
                            return;
                        }
                    }

                    //  11、【积分】，要么为空，要么必须为有效的整数（不含小数点后的位数）
                    if (!string.IsNullOrEmpty(sPoints))
                    {
                        if (!DataValidator.IsInt(sPoints))
                        {
                            ShowCheckErrorInfo(iRowNo, "当前积分不为空且不是有效的数字！");
                            return;
                        }

                        // int.Parse runs only after IsInt has accepted the text. A negative count
                        // such as -5 is rejected here.
                        if (int.Parse(sPoints) < 0)
                        {
                            ShowCheckErrorInfo(iRowNo, "当前积分不能为小于0的数字！");
                            return;
                        }
                    }
 
                    //  13、【办卡日期】，要么为空，要么必须是合规的办卡日期格式
                    if (!string.IsNullOrEmpty(sCreateDate))
                    {
                        if (!DataValidator.IsDateTime(sCreateDate))
                        {
                            ShowCheckErrorInfo(iRowNo, "办卡日期不为空且不是有效的日期格式！");
                            return;
                        }
                    }

                    //  13、【推荐人卡号】要么为空，要么不能超过30个字符
                    if (!string.IsNullOrEmpty(sIntroducerCardNO) && StringHelper.GetStrBytes(sIntroducerCardNO) > 30)
                    {
                        ShowCheckErrorInfo(iRowNo, "推荐人卡号超长！");

                        return;
                    }

                    //	16、【客户经理】要么为空，要么不能超过20个字符
                    if (!string.IsNullOrEmpty(sSalesmanName) && StringHelper.GetStrBytes(sSalesmanName) > 20)
                    {
                        ShowCheckErrorInfo(iRowNo, "客户经理超长！");

                        return;
                    }

                    //	17、【会员状态】要么留空，要么只能为“正常”或“挂失”
                    if (!string.IsNullOrEmpty(sStatus))
                    {
                        // Only these two display words are accepted, or an empty value. The import
                        // later turns them into MemberStatus numeric codes.
                        if (sStatus != "正常" && sStatus != "挂失")
                        {
                            ShowCheckErrorInfo(iRowNo, "会员状态要么留空，要么只能为“正常”或“挂失”！");
                            return;
                        }
                    }

                    //	19、【备注】要么为空，要么不能超过200个字符
                    if (!string.IsNullOrEmpty(sRemark) && StringHelper.GetStrBytes(sRemark) > 200)
                    {
                        ShowCheckErrorInfo(iRowNo, "备注超长！");

                        return;
                    }

                    #endregion
               }
               
                // 执行到这里，说明所有记录的校验都通过了
                ClearCheckErrorInfo();
                // This is reached only when no row failed, and ClearCheckErrorInfo has just
                // enabled submit for the stored file.
                JsHelper2013.Alert(this.Page.ClientScript, this, "数据校验通过！");
            }
            catch (Exception ex)
            {
                // Any unexpected exception in the loop, such as a missing column, also leaves
                // submit disabled.
                this.tr_note.Visible = true;
                this.lblNote.Text = "校验Excel数据时发生异常：" + HttpUtility.HtmlEncode(ex.Message);
                this.lblNote.ForeColor = System.Drawing.Color.Black;
                this.btnSubmit.Enabled = false;
            }
        }

        #region Private Methods

        /// <summary>
        /// 校验未通过时显示错误信息
        /// </summary>
        /// <param name="rowNo">excel行号</param>
        /// <param name="errorMsg">校验错误信息</param>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            this.tr_note.Visible = true;
            // Only the message text is HTML-encoded, because the row number is an int. Red text
            // together with a disabled submit button marks the file as not importable.
            this.lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + HttpUtility.HtmlEncode(errorMsg);
            this.lblNote.ForeColor = System.Drawing.Color.Red;
            this.btnSubmit.Enabled = false;
        }

        /// <summary>
        /// 清除校验错误信息显示内容
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            this.tr_note.Visible = false;
            this.lblNote.Text = "";
            this.lblNote.ForeColor = System.Drawing.Color.Black;
            // This is the only place in this page that enables submit.
            this.btnSubmit.Enabled = true;
        }

        #endregion

        /// <summary>
        /// 导入数据
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // An empty path means no upload has been saved since the page was first loaded.
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                JsHelper2013.Alert(this.Page.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            //加载Excel到数据表
            DataTable dt = null;
            try
            {
                // The file is read from disk again here, because nothing from the check postback's
                // DataTable is kept between requests.
                dt = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                this.tr_note.Visible = true;
                this.lblNote.Text = "加载Excel数据时发生异常：" + HttpUtility.HtmlEncode(ex.Message);
            }

            try
            {
                if (dt == null || dt.Rows.Count == 0)
                {
                    this.tr_note.Visible = true;
                    this.lblNote.Text = "Excel数据文件中内容为空！";

                }

                // 加载会员级别字典
                DataTable memberlevels = new MemberLevelDict().GetDataList("", "Level_Value ASC");

                // 加载员工字典
                DataTable employees = new Employee().GetDataList("", "Employee_Code ASC");

                MemberBasicInfo memberBasicInfo = null;//会员信息

                Member memberBiz = new Member();

                // 导入成功失败计数器
                int total = dt.Rows.Count;
                // total is the sheet's row count. Inside the per-row try, each row either raises
                // sucessCount or raises failCount, so a finished run satisfies sucessCount +
                // failCount == total.
                int sucessCount = 0;
                int failCount = 0; 
                // 导出导入异常行
                DataTable errorRows = dt.Clone();
                // errorRows copies dt's columns without any rows and adds a reason column. For
                // each failed row only the name, card number, mobile number and ID number are
                // filled in.
                errorRows.Columns.Add(new DataColumn("导入失败原因"));

                foreach (DataRow dr in dt.Rows)
                {
                    string sMemberName = dr["会员姓名"].ToString();
                    string sSex = dr["性别"].ToString();
                    string sBirthday = dr["出生日期"].ToString();
                    string sIDCardNo = dr["身份证号"].ToString();
                    string sContactAddress = dr["联系地址"].ToString();
                    string sCardNO = dr["会员卡号"].ToString();
                    string sMobileNo = dr["手机号"].ToString();
                    string sEmail = dr["Email"].ToString();
                    string sBalance = dr["账户余额"].ToString();
                    string sLevelName = dr["会员级别"].ToString();
                    string sLevelCode = "";
                    string sPoints = dr["当前积分"].ToString();
                    string sCreateDate = dr["办卡日期"].ToString();
                    string sIntroducerCardNO = dr["推荐人卡号"].ToString();
                    string sSalesmanName = dr["客户经理"].ToString();
                    string sSalesmanCode = "";
                    string sStatus = dr["会员状态"].ToString();
                    string sRemark = dr["备注"].ToString();


                    //---------【2】生成会员基础信息

                    if (!string.IsNullOrEmpty(sBirthday))
                    {
                        sBirthday = sBirthday.Replace("/", "-");
                    }


                    if (string.IsNullOrEmpty(sBalance))
                    {
                        // An empty balance or empty points default to 0, so that decimal.Parse and
                        // int.Parse below receive a number.
                        sBalance = "0";
                    }

                    if (string.IsNullOrEmpty(sLevelName))
                    {
                        // An empty level takes the first dictionary row, which is the lowest
                        // Level_Value because of the ascending sort. An empty dictionary makes
                        // Rows[0] throw outside the per-row try, which ends the whole import in
                        // the outer catch.
                        sLevelName = memberlevels.Rows[0]["Level_Name"].ToString();
                        sLevelCode = memberlevels.Rows[0]["Level_Code"].ToString();
                    }
                    else
                    {
                        sLevelCode = "";

                        // A named level is turned into its code by exact name match. If nothing
                        // matches, the code stays empty.
                        foreach (DataRow row in memberlevels.Rows)
                        {
                            if (row["Level_Name"].ToString() == sLevelName)
                            {
                                sLevelCode = row["Level_Code"].ToString();
                                break; ;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(sPoints))
                    {
                        sPoints = "0";
                    }

                    if (string.IsNullOrEmpty(sCreateDate))
                    {
                        // A missing creation date becomes the current time, to the minute. A given
                        // date has its slashes rewritten the same way as the birthday.
                        sCreateDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    }
                    else
                    {
                        sCreateDate = sCreateDate.Replace("/", "-");
                    }

                    if (!string.IsNullOrEmpty(sSalesmanName))
                    {
                        // The first employee whose name matches supplies the code. With no match
                        // the code stays empty, while the name is still stored on the member.
                        foreach (DataRow row in employees.Rows)
                        {
                            if (row["Employee_Name"].ToString() == sSalesmanName)
                            {
                                sSalesmanCode = row["Employee_Code"].ToString();
                                break;
                            }
                        }
                    }

                    // An empty status defaults to the normal word before the word-to-code mapping
                    // below. Any other text passes through that mapping unchanged.
                    if (string.IsNullOrEmpty(sStatus))
                    {
                        sStatus = "正常";
                    }

                    // 导入时，会员状态应为（1：正常 和 2：挂失）的代码值，而不是正常、挂失这两个字符串。
                    if (sStatus == "正常")
                    {
                        sStatus = ((int)MemberStatus.Normal).ToString("d");
                    }
                    else if (sStatus == "挂失")
                    {
                        sStatus = ((int)MemberStatus.Freezed).ToString("d");
                    }


                    // Everything from building the entity through Add sits in a per-row try. A
                    // parse error or a refused Add therefore counts that row as failed and moves
                    // on to the next row.
                    try
                    {
                        //补全信息
                        memberBasicInfo = new MemberBasicInfo();
                        memberBasicInfo.MemberName = sMemberName; //姓名
                        memberBasicInfo.Sex = sSex; //性别
                        // An empty birthday is stored as DateHelper.NULL_DATE rather than as a
                        // null.
                        memberBasicInfo.BirthDate = string.IsNullOrEmpty(sBirthday) ? PRINENOR.Utils.DateHelper.NULL_DATE : DateTime.Parse(sBirthday); //生日
                        memberBasicInfo.IDCardNo = sIDCardNo; //身份证号
                        memberBasicInfo.Photo = ""; //头像照片
                        memberBasicInfo.MobileNo = sMobileNo; //手机号
                        memberBasicInfo.WeixinNo = ""; //微信号
                        memberBasicInfo.Email = sEmail; //Email
                        memberBasicInfo.Contact_Address = sContactAddress; //联系地址
                        memberBasicInfo.Postal_Code = ""; //邮编
                        memberBasicInfo.Level_Code = sLevelCode; //会员级别（以编码的格式存储）
                        memberBasicInfo.CardNo = sCardNO; //会员卡号
                        memberBasicInfo.Password = ""; //密码
                        // The entity's balance and points start at 0, and the imported amounts are
                        // passed to Add as separate arguments instead. Both verification code
                        // fields are left empty on the entity.
                        memberBasicInfo.Account_Balance = 0;
                        memberBasicInfo.Account_Points = 0;
                        //从已有的会员里获取推荐人ID（实际是通过卡号）
                        try
                        {
                            // If the lookup throws, or returns null so that reading MemberID
                            // throws, the introducer ID is left empty. An empty introducer card
                            // number goes through the same lookup.
                            memberBasicInfo.Introducer_ID = memberBiz.GetEntityByCardNo(sIntroducerCardNO).MemberID; 
                        }
                        catch
                        {
                            memberBasicInfo.Introducer_ID = "";
                        }
                        memberBasicInfo.Introducer_Name = ""; //推荐人姓名（宽泛考虑，就记一个ID即可，会有特殊需求）
                        memberBasicInfo.Create_Date = string.IsNullOrEmpty(sCreateDate) ? System.DateTime.Now : DateTime.Parse(sCreateDate); //办卡日期
                        memberBasicInfo.Operate_Date = DateTime.Now;//操作日期
                        memberBasicInfo.Operator_Code = base.EmployeeID; //操作人编码
                        memberBasicInfo.Operator_Name = base.EmployeeName; //操作人姓名
                        memberBasicInfo.Salesman_Code = sSalesmanCode; //客户经理编码
                        memberBasicInfo.Salesman_Name = sSalesmanName; //客户经理姓名
                        memberBasicInfo.Shop_Code = base.ShopCode; //店铺编码
                        memberBasicInfo.Shop_Name = base.ShopName; //店铺名称
                        memberBasicInfo.Last_Consume_Date = DateHelper.NULL_DATE; //末次消费日期
                        memberBasicInfo.Last_Charge_Date = DateHelper.NULL_DATE; //末次充值日期
                        memberBasicInfo.Last_Cosume_ShopID = ""; //末次消费门店ID（编码）
                        memberBasicInfo.Remark = sRemark; //备注
                        memberBasicInfo.AccountBalance_Verification_Code = ""; //账户余额校验码
                        memberBasicInfo.AccountPoints_Verification_Code = ""; //账户积分校验码
                        memberBasicInfo.Status = sStatus;

                        //---------【3】最后添加会员数据

                        string sMemberID = null, error = null;

                        decimal _balance = decimal.Parse(sBalance);
                        int _points = int.Parse(sPoints);

                        // A false result from Add is turned into an exception that carries Add's
                        // error text. That exception lands in the same catch and becomes the row's
                        // failure reason.
                        if (memberBiz.Add(memberBasicInfo, _balance, _points, SystemConfig, out sMemberID, out error))
                        {
                            sucessCount++;
                        }
                        else
                        {
                            throw new Exception(error);
                        }
                    }
                    catch (Exception oEx)
                    {
                        failCount++;
                        DataRow newRow = errorRows.NewRow();
                        newRow["会员姓名"] = sMemberName;
                        newRow["会员卡号"] = sCardNO;
                        newRow["手机号"] = sMobileNo;
                        newRow["身份证号"] = sIDCardNo;
                        newRow["导入失败原因"] = oEx.Message;
                        errorRows.Rows.Add(newRow);
                        
                        continue;
                    }
                }
                this.tr_note.Visible = true;
                // Full success deletes the uploaded file, ignoring any delete error, and disables
                // submit so the button cannot be pressed again for this file.
                if (sucessCount == total)
                {
                    ShowNoteInfo("导入完毕！共 " + total.ToString() + " 条记录， 全部导入成功！", Color.Green);
                    this.btnSubmit.Enabled = false;
                    // 释放文件，避免再导入时出现文件占用错误
                    try
                    {
                        File.Delete(this.FilePhyPath);
                    }
                    catch
                    {
                    }
            
                }
                else
                {
                    // On any failure the error table is stored under the Session key that
                    // member_importerrors reads. The message carries raw link HTML, which
                    // ShowNoteInfo writes without encoding.
                    Session["MEMBER_IMPORTERRORS"] = errorRows;
                    ShowNoteInfo("导入完毕！共 " + total.ToString() + " 条记录， 成功导入 " + sucessCount.ToString() + " 条，失败 " + failCount.ToString() + " 条(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", Color.Red);                
                }

                
            }
            catch (Exception ex)
            {
                ShowNoteInfo("导入数据时发生异常：" + HttpUtility.HtmlEncode(ex.Message), Color.Red);
            }
            
        }

        #region Private Methods

        /// <summary>
        /// 导入完成时显示信息
        /// </summary>
        /// <param name="noteMsg">显示信息</param>
        private void ShowNoteInfo(string noteMsg,System.Drawing.Color color)
        {
            // Unlike ShowCheckErrorInfo, this writes the text exactly as given and leaves the
            // submit button unchanged. Callers therefore encode exception text themselves, as the
            // outer catch does.
            this.tr_note.Visible = true;
            this.lblNote.Text = noteMsg;
            this.lblNote.ForeColor = color;
        }
		
        #endregion
    }
}
