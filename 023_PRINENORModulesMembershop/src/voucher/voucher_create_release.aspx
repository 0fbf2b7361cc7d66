<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.voucher.voucher_create_release"
    CodeBehind="voucher_create_release.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <prn:TextBox ID="txtVoucherName" runat="server" />
        <prn:TextBox ID="txtFaceValue" runat="server" />
        <prn:TextBox ID="txtLimitMaxUseTimesPerDay" runat="server" />
        <prn:TextBox ID="txtLimitMinConsumeAmountPerBill" runat="server" />
        <prn:TextBox ID="txtReleaseQuantity" runat="server" />
        <asp:RadioButtonList ID="rbnYxqOptions" runat="server" />
        <prn:TextBox ID="txtTakeEffectDate" runat="server" />
        <prn:TextBox ID="txtExpireDate" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
