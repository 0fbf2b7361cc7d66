/*
 * Creates or edits a charge group, which is a named set of item codes and specs with quantities,
 * for the current shop. When the query string carries "act", Page_Load acts as an AJAX endpoint:
 * "add" and "update" build the group from parallel comma-separated form lists and save it, and
 * "loadSpecs" returns an item's specifications as a JSON array. Without "act", the "rid" parameter
 * chooses the mode: -1 means a new group, and any other value loads that group into the form and
 * stores its RID in hfKey, which Update reads back on save. Add and Update parse the items the
 * same way, so a change to one list layout must be made in both.
 */
using System;
using System.Data;
using System.Collections.Generic;

using PRINENOR.Utils;
using PRINENOR.FX.WebBase;
using PRINENOR.BizComponents.Member.API;
using PRINENOR.BizComponents.CommonEntities.Enums;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Modules.Membershop.Core.Business;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.Modules.Membershop.Core.Enums;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.Core.Business.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Consume;
using PRINENOR.Modules.Membershop.Core.Models.Basic;
using PRINENOR.Modules.Membershop.Core.Models;

namespace PRINENOR.Modules.Membershop.consume
{
    public partial class charge_group_edit : BasePage_Edit
    {
        /// <summary>
        /// 0 for a new group, 1 when rid names an existing one. It is public so the page markup can
        /// read it.
        /// </summary>
        public int editMode = 0;


        #region 全局变量

        /// <summary>
        /// Holds the group shown on the page, or the group that Add or Update is building.
        /// </summary>
        public ChargeGroupInfo groupInfo = new ChargeGroupInfo();
        private ChargeGroup group = new ChargeGroup();

        /// <summary>
        /// Taken from the "rid" query parameter, where -1 means a new group.
        /// </summary>
        private int RID;

        #endregion

        #region 页面载入

        protected void Page_Load(object sender, EventArgs e)
        {
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                bool succeeded = false;
                string errMsg = null;
                switch(act)
                {
                    case "add":
                        succeeded = Add(out errMsg);
                        break;
                    case "update":
                        succeeded = Update(out errMsg);
                        break;


                    // Looks up the item by code and then its specifications by the item's RID. If
                    // there are no specifications, the response body is empty.
                    case "loadSpecs":   //加载项目规格
                        string itemCode = Request.Form["itemCode"];
                        PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem chargeItemBiz = new PRINENOR.Modules.Membershop.Core.Business.Basic.ChargeItem();
                        PRINENOR.BizComponents.SystemBasic.Entities.Models.ChargeItemInfo chargeItemInfo = chargeItemBiz.GetEntityByItemCode(itemCode);
                        DataTable dtSpecs = chargeItemBiz.GetSpecDataList(chargeItemInfo.RID);
                        if (dtSpecs != null && dtSpecs.Rows.Count > 0)
                        {
                            List<string> specData = new List<string>();
                            foreach (DataRow dr in dtSpecs.Rows)
                            {
                                string specCode = dr["Spec_Code"].ToString();
                                string specValue = dr["Spec_Value"].ToString();
                                // Spec codes and values are written without escaping.
                                specData.Add("{\"specCode\":\"" + specCode + "\", \"specValue\":\"" + specValue + "\"}");
                            }
                            Response.Write("[" + string.Join(",", specData.ToArray()) + "]");
                        }
                        // Ends the request, so the success and error handling below never runs for
                        // loadSpecs.
                        Response.End();
                        break;
                }
                // For add and update, errMsg comes from the method. Any other act value gets a
                // message naming the unknown act.
                if (succeeded)
                {
                    this.ResponseOk();
                }
                else
                {
                    if (act != "add" && act != "update")
                    {
                        errMsg = "未知的参数值：act=" + act;
                    }
                    this.ResponseError(errMsg);
                }
                return;
            }

            //-1：新建   非-1编辑
            RID = context.GetIntFromQueryString("rid");
            // Any rid other than -1 switches to edit mode, including ids that no longer exist.
            if (RID != -1)
            {
                editMode = 1;
            }

            if (!this.Page.IsPostBack)
            {
                if (editMode == 1)
                {
                    // A missing group writes a message and ends the request, so the form is never
                    // filled with empty data.
                    groupInfo = group.GetEntity(RID, true);
                    if (groupInfo == null || groupInfo.RID == 0)
                    {
                        Response.Write("该记录不存在或已经删除!");
                        Response.End();
                    }
                    // Stored text is HTML-decoded for display in the text boxes.
                    this.txtGroupName.Text = StringHelper.HtmlDecode(groupInfo.Group_Name);
                    this.txtRemark.Text = StringHelper.HtmlDecode(groupInfo.Remark);
                    // Update reads this hidden value back to find the record it changes.
                    this.hfKey.Value = groupInfo.RID.ToString();
                    lblFormTitle.Text = "修改组套";
                }
            }
        }

        #endregion

        #region 添加
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            groupInfo = new ChargeGroupInfo();

            //数据赋值
            try
            {
                groupInfo.Group_Name = Request.Form["txtGroupName"];
                // Remark is HTML-decoded before saving, while Group_Name is stored as posted.
                groupInfo.Remark = StringHelper.HtmlDecode(Request.Form["txtRemark"]);
                // The status is stored as the numeric string of Enabled, so every new group starts
                // enabled.
                groupInfo.Status = Convert.ToInt32(ChargeGroupStatus.Enabled).ToString("d");

                //- 交易项目列表项 - 
                string hfAppendID = Request.Form["hfItemType"];
                string hfAppendName = Request.Form["hfItemName"];
                string hfBillCode = Request.Form["hfItemCode"];
                string hfSpecCode = Request.Form["hfItemSpecCode"];
                string hfSpecVal = Request.Form["hfItemSpecValue"];
                string hfUnit = Request.Form["hfUnit"];
                string hfPrice = Request.Form["hfPrice"];
                string txtQuantity = Request.Form["txtQuantity"];


                // Each field arrives as one comma-separated list, and the i-th entry of every list
                // describes the i-th item. For example, hfItemCode "A,B" and txtQuantity "1,2.5"
                // give item A with quantity 1 and item B with quantity 2.5.
                string[] appendID = hfAppendID.Split(',');
                string[] appendName = hfAppendName.Split(',');
                string[] billCode = hfBillCode.Split(',');
                string[] specCode = hfSpecCode.Split(',');
                string[] specVal = hfSpecVal.Split(',');
                string[] unit = hfUnit.Split(',');
                string[] price = hfPrice.Split(',');
                string[] quantity = txtQuantity.Split(',');

                List<ChargeGroupItemInfo> items = new List<ChargeGroupItemInfo>();
                ChargeGroupItemInfo item = null;
                // The loop runs once per name entry. A list with fewer entries throws
                // IndexOutOfRangeException, which the catch below reports as a data assignment
                // failure.
                for (int i = 0; i < appendName.Length; i++)
                {
                    string itemType = appendID[i]; //项目类型：服务、商品
                    string itemName = appendName[i];//项目名称
                    string itemCode = billCode[i];  //代码
                    string itemSpecCode = specCode[i];   //规格代码
                    string itemSpec = specVal[i];   //规格名称
                    string itemPrice = price[i];//价格
                    string itemUnit = unit[i];  //单位

                    string itemQuantity = quantity[i];//消费数量

                    item = new ChargeGroupItemInfo();
                    item.Item_Code = itemCode;
                    item.Item_SpecCode = itemSpecCode;
                    item.Item_Spec = itemSpec;
                    // An empty or non-numeric quantity throws here and is reported by the same
                    // catch. Zero is allowed, but a negative quantity is rejected just below.
                    item.Quantity = decimal.Parse(itemQuantity);

                    if (item.Quantity < 0)
                    {
                        throw new Exception("数量不能为负数！");
                    }

                    items.Add(item);
                }
                groupInfo.Items = items;

                //数据验证
                if (string.IsNullOrEmpty(groupInfo.Group_Name))
                {
                    errorInfo = "01|[组套名称]该项不能为空!";
                    return false;
                }
                if (groupInfo.Items.Count == 0)
                {
                    errorInfo = "组套包含的商品/服务项目不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                // Creation time, operator and shop are set only after the input has passed
                // validation.
                groupInfo.Create_Date = DateTime.Now;
                groupInfo.Operator_Code = EmployeeID;
                groupInfo.Operator_Name = EmployeeName;
                groupInfo.Shop_Code = ShopCode;
                string sErrMsg = null;
                // The business layer reports its own failure text through sErrMsg, and that text
                // is returned unchanged.
                bool ret_flag = group.Add(groupInfo, ref sErrMsg);
                if (ret_flag)
                {
                    return true;
                }
                else
                {
                    errorInfo = sErrMsg;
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

        #region 编辑

        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            //检验编号并获取源数据
            string key = Request.Form["hfKey"];
            string group_Name_Edit = null;
            try
            {
                // An empty or non-numeric hfKey, or a failed lookup, stops the update before any
                // posted data is read.
                groupInfo = group.GetEntity(int.Parse(key), false);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The name is saved before the posted name overwrites it, because group.Update
            // receives both the old and the new name.
            group_Name_Edit = groupInfo.Group_Name;
            //数据赋值
            try
            {
                groupInfo.Group_Name = Request.Form["txtGroupName"];
                groupInfo.Remark = StringHelper.HtmlDecode(Request.Form["txtRemark"]);

                string hfAppendID = Request.Form["hfItemType"];
                string hfAppendName = Request.Form["hfItemName"];
                string hfBillCode = Request.Form["hfItemCode"];
                string hfSpecCode = Request.Form["hfItemSpecCode"];
                string hfSpecVal = Request.Form["hfItemSpecValue"];
                string hfUnit = Request.Form["hfUnit"];
                string hfPrice = Request.Form["hfPrice"];
                string txtQuantity = Request.Form["txtQuantity"];


                string[] appendID = hfAppendID.Split(',');
                string[] appendName = hfAppendName.Split(',');
                string[] billCode = hfBillCode.Split(',');
                string[] specCode = hfSpecCode.Split(',');
                string[] specVal = hfSpecVal.Split(',');
                string[] unit = hfUnit.Split(',');
                string[] price = hfPrice.Split(',');
                string[] quantity = txtQuantity.Split(',');

                List<ChargeGroupItemInfo> items = new List<ChargeGroupItemInfo>();
                ChargeGroupItemInfo item = null;
                for (int i = 0; i < appendName.Length; i++)
                {
                    string itemType = appendID[i]; //项目类型：服务、商品
                    string itemName = appendName[i];//项目名称
                    string itemCode = billCode[i];  //代码
                    string itemSpecCode = specCode[i];   //规格代码
                    string itemSpec = specVal[i];   //规格名称
                    string itemPrice = price[i];//价格
                    string itemUnit = unit[i];  //单位

                    string itemQuantity = quantity[i];//消费数量

                    item = new ChargeGroupItemInfo();
                    item.Item_Code = itemCode;
                    item.Item_SpecCode = itemSpecCode;
                    item.Item_Spec = itemSpec;
                    item.Quantity = decimal.Parse(itemQuantity);
                    // Each item is tied to the existing group's RID. Add leaves MasterID unset
                    // because the new group has no RID yet.
                    item.MasterID = groupInfo.RID;

                    if (item.Quantity < 0)
                    {
                        throw new Exception("数量不能为负数！");
                    }

                    items.Add(item);
                }
                groupInfo.Items = items;

                //数据验证
                if (string.IsNullOrEmpty(groupInfo.Group_Name))
                {
                    errorInfo = "01|[组套名称]该项不能为空!";
                    return false;
                }
                if (groupInfo.Items.Count == 0)
                {
                    errorInfo = "组套包含的商品/服务项目不能为空！";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            //更新
            try
            {
                string sErrMsg = null;
                // Success or failure comes from the business layer, and its message is passed back
                // to the client unchanged.
                bool ret_flag = group.Update(groupInfo, group_Name_Edit, ref sErrMsg);
                if (ret_flag)
                {
                    return true;
                }
                else
                {
                    errorInfo = sErrMsg;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
        }
        #endregion
    }
}
