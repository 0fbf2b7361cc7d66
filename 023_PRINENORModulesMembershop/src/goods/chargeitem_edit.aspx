<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_edit"
    CodeBehind="chargeitem_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:DropDownList ID="ddlCategory" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="ddlCategory" />
        <table><tr id="Tr2" runat="server"><td></td></tr></table>
        <asp:RadioButtonList ID="rbnItemType" runat="server" />
        <prn:TextBox ID="txtItemCode" runat="server" />
        <prn:TextBox ID="txtItemName" runat="server" />
        <prn:TextBox ID="txtInputCode" runat="server" />
        <prn:TextBox ID="txtItemImage" runat="server" />
        <prn:TextBox ID="txtUnit" runat="server" />
        <asp:HiddenField ID="txtUnit_hiddenValue" runat="server" />
        <prn:TextBox ID="txtPrice" runat="server" />
        <prn:TextBox ID="txtPurchasePrice" runat="server" />
        <asp:DropDownList ID="ddlCommisionType" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ddlCommisionType" />
        <prn:TextBox ID="txtCommisionXS" runat="server" />
        <prn:TextBox ID="txtMemberDiscount" runat="server" />
        <prn:TextBox ID="txtMemberPrice" runat="server" />
        <asp:DropDownList ID="ddlStockManage" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="ddlStockManage" />
        <prn:TextBox ID="txtMinLevelNumber" runat="server" />
        <asp:DropDownList ID="ddlIsDeviceIDEnabled" runat="server" />
        <table><tr id="Tr1" runat="server"><td></td></tr></table>
        <asp:DropDownList ID="ddlIsSupportSaleActivity" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ddlIsSupportSaleActivity" />
        <asp:DropDownList ID="ddlIsSupportAppointment" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="ddlIsSupportAppointment" />
        <asp:DropDownList ID="ddlIsReleasedToPortal" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator6" runat="server" ControlToValidate="ddlIsReleasedToPortal" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:CheckBox ID="ckbEnableSKU" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <asp:HiddenField ID="hfItemCodeCreateType" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <asp:Repeater ID="rpSpecs" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
        <asp:DropDownList ID="ddlProductTypes" runat="server" />
    </form>
</body>
</html>
