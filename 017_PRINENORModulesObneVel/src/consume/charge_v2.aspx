<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.charge_v2"
    CodeBehind="charge_v2.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:CheckBox ID="ckbIsFreeCustomer" runat="server" />
        <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <prn:TextBox ID="txtWaiter" runat="server" />
        <asp:HiddenField ID="txtWaiter_hiddenValue" runat="server" />
        <prn:TextBox ID="txtTotalAmount" runat="server" />
        <asp:HiddenField ID="hfTotalAmount" runat="server" />
        <asp:HiddenField ID="hfStrategyCode" runat="server" />
        <asp:HiddenField ID="hfStrategyName" runat="server" />
        <prn:TextBox ID="txtDiscountAmount" runat="server" />
        <prn:TextBox ID="txtRealChargeAmount" runat="server" />
        <prn:TextBox ID="txtChargeAmount" runat="server" />
        <asp:HiddenField ID="hfChargeAmount" runat="server" />
        <asp:DropDownList ID="ddlPayTypes" runat="server" />
        <asp:HiddenField ID="hfPayAmount" runat="server" />
        <asp:CheckBox ID="ckbUseVoucher" runat="server" />
        <prn:TextBox ID="txtVoucherNo" runat="server" />
        <asp:HiddenField ID="hfVoucherNo" runat="server" />
        <asp:HiddenField ID="hfVoucherName" runat="server" />
        <asp:HiddenField ID="hfVoucherFaceValue" runat="server" />
        <prn:TextBox ID="txtDebtCustomerName" runat="server" />
        <prn:TextBox ID="txtDebtMobileNo" runat="server" />
        <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfPointXSEqualMoney" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:TextBox ID="txtPrice2" runat="server" />
        <prn:TextBox ID="txtQuantity2" runat="server" />
        <asp:CheckBox ID="ckbChargeItemExcept" runat="server" />
        <prn:TextBox ID="txtSk" runat="server" />
        <prn:TextBox ID="txtZl" runat="server" />
        <asp:CheckBox ID="ckbPrintBill" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
    </form>
</body>
</html>
