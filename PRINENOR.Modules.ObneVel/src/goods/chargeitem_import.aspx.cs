/*
 * Imports charge items from an uploaded Excel sheet over two postbacks. btnCheckData_Click saves
 * the upload under a timestamped name, loads it into a DataTable and validates row by row,
 * stopping at the first bad row; only a full pass enables the submit button and the import option
 * list. The saved path is kept in ViewState, so btnSubmit_Click reloads the same file, turns the
 * sheet's text labels into enum codes, fills defaults and inserts each row through ChargeItemDict.
 * Rows that fail are collected into a table put in Session for chargeitem_importerrors to list,
 * and the temporary file is deleted only when every row succeeds.
 */
using System;
using System.Data;
using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.Core;
using PRINENOR.Modules.ObneVel.Core.Model.Goods;
using PRINENOR.Modules.ObneVel.Core.Business.Goods;
using PRINENOR.Modules.ObneVel.Core.Enums;

namespace PRINENOR.Modules.ObneVel.goods
{
    public class chargeitem_import : BasePage_Edit
    {
        protected HtmlForm Form1;
        protected FileUpload fuFile;
        protected DropDownList ddlImportOption;
        protected HtmlTableRow tr_note;
        /// <summary>
        /// Single status label shown through the tr_note row; upload errors, check errors, load
        /// failures and import results all overwrite its text, and most of them also set its color.
        /// </summary>
        protected Label lblNote;
        protected Button btnCheckData;
        protected Button btnSubmit;

        /// <summary>
        /// 上传后文件的物理路径
        /// </summary>
        private string FilePhyPath
        {
            // ViewState returns null for a key never stored, so reading before Page_Load's
            // first-request assignment would throw on ToString.
            get { return ViewState["FilePhyPath"].ToString(); }
            set { ViewState["FilePhyPath"] = value; }
        }

        #region 页面加载时

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // An empty path is what btnSubmit_Click tests to refuse an import before any
                // successful upload.
                FilePhyPath = "";

                // Import stays locked until btnCheckData_Click passes every row.
                btnSubmit.Enabled = false;
                ddlImportOption.Enabled = false;
            }
        }

        #endregion

        #region 校验数据

        /// <summary>
        /// 校验数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCheckData_Click(object sender, EventArgs e)
        {
            string fileName = fuFile.PostedFile.FileName;
            if (fileName == "" || fileName == null)
            {
                JsHelper2013.Alert(this.ClientScript, this, "请选择好Excel数据文件！");
                return;
            }

            string[] allowExts = new string[] { "xls", "xlsx" };
            // Keeps the text after the last dot, lowercased: "Items.XLSX" gives "xlsx". A name
            // with no dot has LastIndexOf -1, so Remove(0, 0) keeps the whole name, which then
            // fails the allow list unless it is exactly "xls" or "xlsx".
            string fileExt = fileName.Remove(0, fileName.LastIndexOf(".") + 1).ToLower();
            if (Array.IndexOf(allowExts, fileExt) == -1)
            {
                JsHelper2013.Alert(this.ClientScript, this, "文件格式错误，Excel数据文件的扩展名应为.xls或.xlsx！");
                return;
            }

            // Timestamp to the second plus the extension, so an .xlsx upload becomes a 14-digit
            // name ending in ".xlsx".
            string newFileName = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + "." + fileExt; //上传文件名
            string filePhyPath = ""; //最终的文件物理路径

            try
            {
                // App-rooted virtual folder mapped to disk; it is created on first use so SaveAs
                // has a target.
                string fileSaveDir = Server.MapPath("/modules/member/temp/upload"); //文件上传到服务器上的哪个目录
                if (!Directory.Exists(fileSaveDir))
                {
                    Directory.CreateDirectory(fileSaveDir);
                }


                filePhyPath = fileSaveDir + "\\" + newFileName; //文件和目录构成的物理路径
                fuFile.PostedFile.SaveAs(filePhyPath);
                // Stored only after SaveAs succeeds, so a later import postback can reload this
                // exact file without uploading again.
                FilePhyPath = filePhyPath;
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "上传失败：" + ex.Message;
                return;
            }

            DataTable dtExcel = null;
            try
            {
                dtExcel = ExcelHelper.LoadExcelFileToDataTable(filePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }

            // Starts at 1 for the header and is incremented before each row, so the first data row
            // is reported as row 2.
            int rowNo = 0;  //行号初值，用于提示校验时发现错误的行号
            string itemType, itemName, unit, price, commisionType, commisionXS, memberDiscount;  //定义临时变量
            try
            {
                // The header row becomes the column names, so a count of 0 means no data rows.
                if (dtExcel == null || dtExcel.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "数据文件中内容为空！";
                    return;
                }

                //数据验证
                rowNo = 1;
                foreach (DataRow dr in dtExcel.Rows)
                {
                    rowNo++;

                    // Reading a column name the sheet lacks throws ArgumentException, which the
                    // outer catch reports as a check exception.
                    itemType = dr["类型"].ToString();  //商品类型
                    itemName = dr["名称"].ToString();  //商品名称
                    unit = dr["单位"].ToString();  //单位
                    price = dr["单价"].ToString();  //单价
                    commisionType = dr["提成类型"].ToString();  //提成类型
                    commisionXS = dr["提成系数/金额"].ToString();  //提成系数/金额
                    memberDiscount = dr["会员折扣"].ToString();

                    //类型
                    if (string.IsNullOrEmpty(itemType))
                    {
                        ShowCheckErrorInfo(rowNo, "类型不能为空！");
                        return;
                    }

                    // Only the exact strings "服务" and "商品" pass; no trimming is done, so a value
                    // with a surrounding space fails.
                    if (!string.IsNullOrEmpty(itemType) && !itemType.Equals("服务") && !itemType.Equals("商品"))
                    {
                        ShowCheckErrorInfo(rowNo, "类型必须为“服务”或“商品”！");
                        return;
                    }

                    //名称
                    if (string.IsNullOrEmpty(itemName))
                    {
                        ShowCheckErrorInfo(rowNo, "名称不能为空！");
                        return;
                    }

                    if (StringHelper.GetStrBytes(itemName) > 250)
                    {
                        ShowCheckErrorInfo(rowNo, "名称超长，不能超过25个汉字或50个英文字符！");
                        return;
                    }

                    //单位
                    if (string.IsNullOrEmpty(unit))
                    {
                        ShowCheckErrorInfo(rowNo, "单位不能为空！");
                        return;
                    }

                    if (StringHelper.GetStrBytes(unit) > 20)
                    {
                        ShowCheckErrorInfo(rowNo, "单位超长，不能超过10个汉字或20个英文字符！");
                        return;
                    }

                    //单价
                    if (string.IsNullOrEmpty(price))
                    {
                        ShowCheckErrorInfo(rowNo, "单价不能为空！");
                        return;
                    }

                    // Only IsDecimal is checked here; btnSubmit_Click later converts this value
                    // with decimal.Parse.
                    if (!string.IsNullOrEmpty(price) && !DataValidator.IsDecimal(price))
                    {
                        ShowCheckErrorInfo(rowNo, "单价不是有效的金额数字！");
                        return;
                    }

                    //提成类型
                    if (!string.IsNullOrEmpty(commisionType) && !commisionType.Equals("不计提") && !commisionType.Equals("按比例计提") && !commisionType.Equals("按金额计提"))
                    {
                        ShowCheckErrorInfo(rowNo, "如果提成类型不为空，那么其值必须为“不计提”、“按比例计提”或“按金额计提”！");
                        return;
                    }

                    if (!string.IsNullOrEmpty(commisionXS))
                    {
                        if (!DataValidator.IsDecimal(commisionXS))
                        {
                            ShowCheckErrorInfo(rowNo, "提成系数不是有效的数字！");
                            return;
                        }

                        // Only the ratio type gets a range check; with an amount type or an empty
                        // type, any decimal such as 150 passes.
                        switch (commisionType)
                        {
                            case "不计提": break;
                            case "按比例计提":
                                //提成系数（0～1之间的数）
                                float commisionXSVal = float.Parse(commisionXS);
                                if (commisionXSVal < 0 || commisionXSVal > 1)
                                {
                                    ShowCheckErrorInfo(rowNo, "提成系数必须为0 ~ 1之间的数字！");
                                    return;
                                }
                                break;
                            case "按金额计提": break;
                        }
                    }

                    //会员折扣
                    if (!string.IsNullOrEmpty(memberDiscount))
                    {
                        if (!DataValidator.IsDecimal(memberDiscount))
                        {
                            ShowCheckErrorInfo(rowNo, "会员折扣不是有效的数字！");
                            return;
                        }

                        float memberDiscountVal = float.Parse(memberDiscount); //会员折扣（0～1之间的数）
                        if (memberDiscountVal < 0 || memberDiscountVal > 1)
                        {
                            ShowCheckErrorInfo(rowNo, "会员折扣必须为0 ~ 1之间的数字！");
                            return;
                        }
                    }
                }

                // Reached only when no row returned early; this hides the note and re-enables
                // submit, and the next lines also unlock the option list.
                ClearCheckErrorInfo();
                JsHelper2013.Alert(this.ClientScript, this, "数据校验通过！");

                btnSubmit.Enabled = true;
                ddlImportOption.Enabled = true;
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "校验Excel数据时发生异常：" + ex.Message;
                lblNote.ForeColor = System.Drawing.Color.Black;

                // Any exception during checking locks the import again, even if an earlier check
                // had passed.
                btnSubmit.Enabled = false;
                ddlImportOption.Enabled = false;
            }
        }

        /// <summary>
        /// 校验出错信息提示
        /// </summary>
        /// <param name="rowNo">出错的数据所在行号</param>
        /// <param name="errorMsg">错误信息</param>
        private void ShowCheckErrorInfo(int rowNo, string errorMsg)
        {
            tr_note.Visible = true;
            // Example: a bad type in the third data row shows "校验未通过：第 4 行：类型不能为空！" or the type
            // message, in red.
            lblNote.Text = "校验未通过：第 " + rowNo + " 行：" + errorMsg;
            lblNote.ForeColor = System.Drawing.Color.Red;

            // Disables only the submit button; the option list keeps whatever state it had.
            btnSubmit.Enabled = false;
        }

        /// <summary>
        /// 清除校验出错信息提示，恢复正常提示
        /// </summary>
        private void ClearCheckErrorInfo()
        {
            tr_note.Visible = false;
            lblNote.Text = "";
            lblNote.ForeColor = System.Drawing.Color.Black;

            btnSubmit.Enabled = true;
        }

        #endregion

        #region 执行导入

        /// <summary>
        /// 执行导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            // No file has been saved and validated on this page yet, or the first-load empty value
            // is still in ViewState.
            if (string.IsNullOrEmpty(FilePhyPath))
            {
                JsHelper2013.Alert(this.ClientScript, this, "请重新校验数据后再执行导入！");
                return;
            }

            DataTable dtExcel = null;
            try
            {
                // The file is read again from disk and the check is not repeated, so a row that
                // fails conversion here is recorded as a failed row rather than stopping the
                // import.
                dtExcel = ExcelHelper.LoadExcelFileToDataTable(FilePhyPath);
            }
            catch (Exception ex)
            {
                tr_note.Visible = true;
                lblNote.Text = "加载Excel数据时发生异常：" + ex.Message;
                return;
            }

            string shopCode = ""; //店铺代码
            // Option value "1" imports into the shared dictionary and needs the global privilege;
            // any other value imports into the current user's shop.
            if (ddlImportOption.SelectedValue == "1")
            {
                //判断是否拥有导入全局数据字典的权限
                if (!Dalrora.UPMS.API.Privilege.HasGlobalDataPrivs(base.UserID))
                {
                    ShowNoteInfo("您没有导入全局数据字典的权限！", System.Drawing.Color.Red);
                    return;
                }
                else
                {
                    shopCode = "000"; //全局数据字典 
                }
            }
            else
            {
                shopCode = base.ShopCode; 
            }

            try
            {
                // The same rule as the check: one data row at least.
                if (dtExcel == null || dtExcel.Rows.Count == 0)
                {
                    tr_note.Visible = true;
                    lblNote.Text = "Excel数据文件中内容为空！";
                    return;
                }

                //分类信息
                DataTable dtCate = new ChargeItemCategoryDict().GetDataList("", "cast(Category_Code as int) ASC");

                ChargeItemDictInfo model = null;
                ChargeItemDict bll = new ChargeItemDict();

                //批量插入全部成功
                int totalCnt = dtExcel.Rows.Count; //总条数
                int succCnt = 0; //成功条数
                int failCnt = 0; //失败条数

                // Clone copies the columns but no rows; failure rows fill only the name and the
                // added reason column.
                DataTable dtFailList = dtExcel.Clone();  //失败记录
                dtFailList.Columns.Add(new DataColumn("导入失败原因"));

                string itemType, itemName, unit, price, commisionType, commisionXS, memberDiscount;  //定义临时变量
                foreach (DataRow dr in dtExcel.Rows)
                {
                    itemType = dr["类型"].ToString();
                    itemName = dr["名称"].ToString();  
                    unit = dr["单位"].ToString();  
                    price = dr["单价"].ToString();  
                    commisionType = dr["提成类型"].ToString(); 
                    commisionXS = dr["提成系数/金额"].ToString();  
                    memberDiscount = dr["会员折扣"].ToString(); 

                    //商品类型转换
                    if (itemType == "服务") itemType = ((int)ChargeItemType.ServiceItem).ToString("d");
                    else if (itemType == "商品") itemType = ((int)ChargeItemType.Product).ToString("d");

                    //一致性检查－按比例或按金额计提而系数为空时，系数取0
                    if (string.IsNullOrEmpty(commisionXS) && commisionType != "不计提")
                    {
                        switch (commisionType)
                        {
                            case "按比例计提": commisionXS = "0"; break;
                            case "按金额计提": commisionXS = "0"; break;
                        }
                    }

                    //提成类型转换
                    if (string.IsNullOrEmpty(commisionType)) commisionType = ((int)ChargeItemCommisionType.None).ToString("d");
                    else if (commisionType == "不计提") commisionType = ((int)ChargeItemCommisionType.None).ToString("d");
                    else if (commisionType == "按比例计提") commisionType = ((int)ChargeItemCommisionType.ByRate).ToString("d");
                    else if (commisionType == "按金额计提") commisionType = ((int)ChargeItemCommisionType.ByAmount).ToString("d");

                    //会员折扣
                    if (string.IsNullOrEmpty(memberDiscount)) memberDiscount = "1";

                    try
                    {
                        model = new ChargeItemDictInfo();
                        model.Item_Type = itemType;
                        // Each row asks the business layer for a new code just before its own
                        // insert, so codes are drawn one row at a time.
                        model.Item_Code = bll.GetNewItemCode();
                        model.Item_Name = itemName;
                        model.Input_Code = CodeChangeHelper.GetPinYinCodeUpper(model.Item_Name);
                        model.Unit = unit;
                        model.Price = decimal.Parse(price);
                        model.Purchase_Price = 0.0M; //采购价

                        model.Create_Date = DateTime.Now;
                        model.Operator_Code = base.EmployeeID;
                        model.Operator_Name = base.EmployeeName;

                        //兼容成品项分类，默认给第1个分类
                        if (dtCate != null && dtCate.Rows.Count > 0)
                        {
                            model.Category_Code = dtCate.Rows[0]["Category_Code"].ToString();
                        }

                        model.Commision_Type = commisionType;
                        model.Commision_XS = string.IsNullOrEmpty(commisionXS) ? 0M : decimal.Parse(commisionXS);

                        //默认为可参与销售策略
                        model.Is_Support_SaleStrategy = ((int)ChargeItemSaleSupport.Support).ToString("d");
                        model.Is_SysDefine = "0"; //是否系统定义项为“否”

                        model.Remark = ""; //备注 
                        model.Member_Discount = decimal.Parse(memberDiscount); //会员折扣
                        model.Status = ((int)ChargeItemStatus.Enabled).ToString("d");
                        model.Shop_Code = shopCode;

                        model.Is_Auto_StockManage = ((int)ChargeItemStockManage.No).ToString("d");

                        model.Is_Support_Comment = "1";

                        string newRowkey = null; //插入成功后对应的Rowkey
                        // On failure the out value is used as the exception message, so whatever
                        // text Add returns there becomes the row's failure reason.
                        if (bll.Add(model, out newRowkey))
                        {
                            succCnt++;
                        }
                        else
                        {
                            throw new Exception(newRowkey);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in this row, from parsing, code generation or the insert,
                        // is counted here and the loop goes on with the next row.
                        failCnt++;

                        //失败记录
                        DataRow newDr = dtFailList.NewRow();
                        newDr["名称"] = itemName;
                        newDr["导入失败原因"] = ex.Message;
                        dtFailList.Rows.Add(newDr);
                    }
                }

                tr_note.Visible = true;
                // Example: 10 rows with 10 inserted shows the green message; 8 inserted and 2
                // failed shows the red message with counts 10, 8 and 2.
                if (succCnt == totalCnt)
                {
                    //全部成功
                    ShowNoteInfo("导入完毕！共 " + totalCnt.ToString() + " 条记录， 全部导入成功！", System.Drawing.Color.Green);
                    btnSubmit.Enabled = false;
                    try
                    {
                        // Errors while deleting are ignored so a file cleanup problem does not
                        // replace the success message.
                        System.IO.File.Delete(FilePhyPath); //删除临时文件

                    }
                    catch
                    { 

                    }
                }
                else
                {
                    //部分成功
                    Session["GOODS_DICT_IMPORTERRORS"] = dtFailList;
                    btnSubmit.Enabled = false;

                    // The message embeds an anchor; Label writes its Text without HTML encoding,
                    // so the link renders as markup.
                    ShowNoteInfo("导入完毕！共 " + totalCnt.ToString() + " 条记录， 成功导入 " + succCnt.ToString() + " 条，失败 " + failCnt.ToString() + " 条" + "(<a href='javascript:viewerrors();' class='error'>点此查看失败明细</a>)", System.Drawing.Color.Red);
                }

            }
            catch (Exception ex)
            {
                // Covers failures outside the per-row catch, such as the category lookup; counts
                // gathered so far are not shown.
                ShowNoteInfo("导入数据时发生异常：" + ex.Message, System.Drawing.Color.Red);
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        /// <param name="noteMsg">提示信息</param>
        private void ShowNoteInfo(string noteMsg, System.Drawing.Color color)
        {
            // Shows the note row as well, so callers only pass the text and its color.
            tr_note.Visible = true;
            lblNote.Text = noteMsg;
            lblNote.ForeColor = color;
        }


        #endregion

    }
}
