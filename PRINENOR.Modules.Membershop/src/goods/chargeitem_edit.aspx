<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_edit"
    CodeBehind="chargeitem_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目资料</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        所属分类 <asp:DropDownList ID="ddlCategory" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlCategory" />
        <table><tr id="Tr2" runat="server"><td></td></tr></table>
        项目类型 <asp:RadioButtonList ID="rbnItemType" runat="server" />
        项目编码 <prn:TextBox ID="txtItemCode" runat="server" />
        项目名称 <prn:TextBox ID="txtItemName" runat="server" />
        输入码 <prn:TextBox ID="txtInputCode" runat="server" />
        图片 <prn:TextBox ID="txtItemImage" runat="server" /> <a href="chargeitem_edit_uploadpic.aspx<%= Request.QueryString["RID"] == null ? "" : "?RID=" + Request.QueryString["RID"] %>" onclick="window.open(this.href, 'upload', 'width=600,height=300'); return false;">上传图片</a>
        单位 <prn:TextBox ID="txtUnit" runat="server" />
        <asp:HiddenField ID="txtUnit_hiddenValue" runat="server" />
        单价 <prn:TextBox ID="txtPrice" runat="server" />
        进价 <prn:TextBox ID="txtPurchasePrice" runat="server" />
        提成类型 <asp:DropDownList ID="ddlCommisionType" runat="server"><asp:ListItem Value="0">不提成</asp:ListItem><asp:ListItem Value="1">按比例</asp:ListItem><asp:ListItem Value="2">按金额</asp:ListItem></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlCommisionType" />
        提成系数 <prn:TextBox ID="txtCommisionXS" runat="server" />
        会员折扣 <prn:TextBox ID="txtMemberDiscount" runat="server" />
        会员价 <prn:TextBox ID="txtMemberPrice" runat="server" />
        库存管理 <asp:DropDownList ID="ddlStockManage" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ddlStockManage" />
        库存下限 <prn:TextBox ID="txtMinLevelNumber" runat="server" />
        启用设备号 <asp:DropDownList ID="ddlIsDeviceIDEnabled" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList>
        <table><tr id="Tr1" runat="server"><td></td></tr></table>
        参加促销 <asp:DropDownList ID="ddlIsSupportSaleActivity" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ddlIsSupportSaleActivity" />
        支持预约 <asp:DropDownList ID="ddlIsSupportAppointment" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="ddlIsSupportAppointment" />
        发布到门户 <asp:DropDownList ID="ddlIsReleasedToPortal" runat="server"><asp:ListItem Value="0">否</asp:ListItem><asp:ListItem Value="1">是</asp:ListItem></asp:DropDownList>
        <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="ddlIsReleasedToPortal" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        启用规格 <asp:CheckBox ID="ckbEnableSKU" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <asp:HiddenField ID="hfItemCodeCreateType" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <asp:Repeater ID="rpSpecs" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
        商品类型 <asp:DropDownList ID="ddlProductTypes" runat="server" /> <input type="button" value="载入规格" onclick="return loadSpecs()" /><div id="divSpecs"></div>
        规格项 <input type="text" name="txt_SKU_Items" /> 规格编号 <input type="text" name="txt_SKU_No" /> 规格价格 <input type="text" name="txt_SKU_Price" />
        说明 <textarea name="txtContent" rows="4" cols="60"></textarea>
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 0 ? "add" : "update" %>')" />
        <% if (editMode == 1) { %><input type="button" value="删除图片" onclick="return postAct('deleteImage')" /> <a href="chargeitem_spec_editlist.aspx?itemID=<%= Request.QueryString["RID"] %>">规格</a><% } %>
        <a href="chargeitem_editlist.aspx">返回列表</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            function loadSpecs() {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=loadSpecs', true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { document.getElementById('divSpecs').innerHTML = xhr.responseText; };
                xhr.send('ddlProductTypes=' + encodeURIComponent(document.getElementById('ddlProductTypes').value));
                return false;
            }
        </script>
    </form>
</body>
</html>
