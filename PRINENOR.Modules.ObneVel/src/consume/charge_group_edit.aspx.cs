/*
 * Adds or edits a charge group of goods and service items for the current shop. Posts with act=add
 * or act=update are handled first. Each one turns parallel comma-separated hidden fields into a
 * list of ChargeGroupItemInfo rows and then calls ChargeGroup.Add or ChargeGroup.Update. Otherwise
 * a rid in the query string switches the page to edit mode, and the first load fills the form from
 * the stored group. That load also writes the group's RID into hfKey, which Update later reads
 * back from the post.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using PRINENOR.Modules.ObneVel.WebBase;
using PRINENOR.Modules.ObneVel.Core.Model.Consume;
using PRINENOR.Modules.ObneVel.Core.Business.Consume;

namespace PRINENOR.Modules.ObneVel.consume
{
    public partial class charge_group_edit : BasePage_Edit
    {
        ChargeGroup group = new ChargeGroup();

        public ChargeGroupInfo groupInfo = new ChargeGroupInfo();

        /// <summary>
        /// Set to 1 in Page_Load when a rid is given; it stays 0 otherwise.
        /// </summary>
        public int editMode = 0;   //1为修改进入,0为添加进入

        /// <summary>
        /// Compared with -1 below to choose between adding and editing.
        /// </summary>
        int RID;

        protected void Page_Load(object sender, EventArgs e)
        {
            #region ajaxAction
            string act = Request.QueryString["act"];
            if (!string.IsNullOrEmpty(act))
            {
                act = act.ToLower();
                bool success = false;
                string errorInfo = null;
                switch (act)
                {
                    case "add":
                        success = Add(out errorInfo);
                        break;
                    case "update":
                        success = Update(out errorInfo);
                        break;
                }
                if (success)
                {
                    // Failures follow the same pattern as the add reply: an unknown act replaces
                    // errorInfo with a message that names it.
                    ResponseOk();
                    return;
                }
                else
                {
                    if (act != "add" && act != "update")
                        errorInfo = "未知的参数值：act=" + act;
                    ResponseError(errorInfo);
                    return;
                }
            }
            #endregion
            
            RID = this.context.GetIntFromQueryString("rid");
            if (RID != -1)
            {
                editMode = 1;
            }

            if (!Page.IsPostBack && editMode == 1)
            {
                groupInfo = group.GetEntity(this.RID,true );
                // A null result or an RID of 0 counts as a missing record: a message is written
                // and the response ends.
                if (groupInfo == null || groupInfo.RID == 0)
                {
                    Response.Write("该记录不存在或已经删除!");
                    Response.End();
                }
                
                // Stored text is HTML-decoded before it goes into the text boxes.
                this.txtGroupName.Text = PRINENOR.Utils.StringHelper.HtmlDecode(groupInfo.Group_Name);
                this.txtRemark.Text = PRINENOR.Utils.StringHelper.HtmlDecode(groupInfo.Remark);

                hfKey.Value = groupInfo.RID.ToString();
                lblFormTitle.Text = "修改组套";
            }
        }
        #region Add
        private bool Add(out string errorInfo)
        {
            errorInfo = string.Empty;
            groupInfo = new ChargeGroupInfo();
            #region 赋值及校验
            try
            {
                // Only Remark is HTML-decoded here; Group_Name is stored as posted.
                groupInfo.Group_Name = Request.Form["txtGroupName"];
                groupInfo.Remark = PRINENOR.Utils.StringHelper.HtmlDecode(Request.Form["txtRemark"]);
                // New groups always start as Enabled.
                groupInfo.Status = ((int)Core.Enums.ChargeGroupStatus.Enabled).ToString("d");

                string itemTypes = Request.Form["hfItemType"];
                string itemNames = Request.Form["hfItemName"];
                string itemCodes = Request.Form["hfItemCode"];
                string units = Request.Form["hfUnit"];
                string prices = Request.Form["hfPrice"];
                string quantities = Request.Form["txtQuantity"];
                // Items arrive as parallel comma lists where position i in every list is one item,
                // e.g. names "A,B" and quantities "1,2" give A with quantity 1 and B with quantity
                // 2. A missing field makes Split throw, and the catch below reports it.
                string[] itemTypeArray = itemTypes.Split(new char[] { ',' });
                string[] itemNameArray = itemNames.Split(new char[] { ',' });
                string[] itemCodeArray = itemCodes.Split(new char[] { ',' });
                string[] unitArray = units.Split(new char[] { ',' });
                string[] priceArray = prices.Split(new char[] { ',' });
                string[] quantityArray = quantities.Split(new char[] { ',' });
                List<ChargeGroupItemInfo> items = new List<ChargeGroupItemInfo>();
                ChargeGroupItemInfo item = null;
                // The loop length comes from the name list; a shorter list in any other field
                // throws IndexOutOfRangeException, which is caught below.
                for (int i = 0; i < itemNameArray.Length; i++)
                {
                    string item_type = itemTypeArray[i];
                    string item_name = itemNameArray[i];
                    string item_code = itemCodeArray[i];
                    string unit = unitArray[i];
                    string sPrice = priceArray[i];
                    string sQuantity = quantityArray[i];
                    item = new ChargeGroupItemInfo();
                    item.Item_Type = item_type;
                    item.Item_Name = item_name;
                    item.Item_Code = item_code;
                    item.Unit = unit;
                    item.Price = decimal.Parse(sPrice);
                    item.Quantity = decimal.Parse(sQuantity);
                    // Zero quantities are accepted; negative ones throw and are reported through
                    // the catch below.
                    if (item.Quantity < 0)
                    {
                        throw new Exception("数量不能为负数！");
                    }
                    items.Add(item);
                }
                groupInfo.Items = items;

                // Items are parsed before the name check, so a bad item is reported ahead of an
                // empty group name.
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
            #endregion

            #region 执行Business.Add()
            try
            {
                // The date, operator and shop come from the server, not from the form.
                groupInfo.Create_Date = DateTime.Now;
                groupInfo.Operator_Code = base.EmployeeID;
                groupInfo.Operator_Name = base.EmployeeName;
                groupInfo.Shop_Code = base.ShopCode;
                string errInfo = null;
                // The business layer's error text is passed through unchanged.
                bool added = group.Add(groupInfo, out errInfo);
                if (added == false)
                {
                    errorInfo = errInfo;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion
        #region Update
        private bool Update(out string errorInfo)
        {
            errorInfo = string.Empty;
            // hfKey holds the RID that Page_Load wrote when the edit form was first loaded.
            string key = Request.Form["hfKey"];
            string groupName = null;
            #region 获取源数据
            try
            {
                // A missing or non-numeric key makes int.Parse throw, which is reported as a
                // failure to load the source data.
                groupInfo = group.GetEntity(int.Parse(key), false);
            }
            catch (Exception ex)
            {
                errorInfo = "获取源数据失败：" + ex.Message;
                return false;
            }
            // The name before editing is kept and passed to Update along with the changed record.
            groupName = groupInfo.Group_Name;
            #endregion
            #region 赋值及校验数据
            try
            {
                groupInfo.Group_Name = Request.Form["txtGroupName"];
                groupInfo.Remark = PRINENOR.Utils.StringHelper.HtmlDecode(Request.Form["txtRemark"]);

                string itemTypes = Request.Form["hfItemType"];
                string itemNames = Request.Form["hfItemName"];
                string itemCodes = Request.Form["hfItemCode"];
                string units = Request.Form["hfUnit"];
                string prices = Request.Form["hfPrice"];
                string quantities = Request.Form["txtQuantity"];
                string[] itemTypeArray = itemTypes.Split(new char[] { ',' });
                string[] itemNameArray = itemNames.Split(new char[] { ',' });
                string[] itemCodeArray = itemCodes.Split(new char[] { ',' });
                string[] unitArray = units.Split(new char[] { ',' });
                string[] priceArray = prices.Split(new char[] { ',' });
                string[] quantityArray = quantities.Split(new char[] { ',' });
                List<ChargeGroupItemInfo> items = new List<ChargeGroupItemInfo>();
                ChargeGroupItemInfo item = null;
                for (int i = 0; i < itemNameArray.Length; i++)
                {
                    string item_type = itemTypeArray[i];
                    string item_name = itemNameArray[i];
                    string item_code = itemCodeArray[i];
                    string unit = unitArray[i];
                    string sPrice = priceArray[i];
                    string sQuantity = quantityArray[i];
                    item = new ChargeGroupItemInfo();
                    item.Item_Type = item_type;
                    item.Item_Name = item_name;
                    item.Item_Code = item_code;
                    item.Unit = unit;
                    item.Price = decimal.Parse(sPrice);
                    item.Quantity = decimal.Parse(sQuantity);
                    // Each new item is linked to the existing group through MasterID; Add does not
                    // set this because the group has no RID yet.
                    item.MasterID = groupInfo.RID;
                    if (item.Quantity < 0)
                    {
                        throw new Exception("数量不能为负数！");
                    }
                    items.Add(item);
                }
                groupInfo.Items = items;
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
            #endregion
            #region 执行Update()
            try
            {
                string errInfo = null;
                // Update receives both the edited record and the earlier group name.
                bool updated = group.Update(groupInfo, groupName, out errInfo);
                if (updated == false)
                {
                    errorInfo = errInfo;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorInfo = "执行更新时发生异常：" + ex.Message;
                return false;
            }
            #endregion
        }
        #endregion
    }
}
