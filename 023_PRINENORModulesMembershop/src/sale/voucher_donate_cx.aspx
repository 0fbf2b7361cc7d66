<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.voucher_donate_cx"
    CodeBehind="voucher_donate_cx.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtBizNo" runat="server" />
        <asp:Label ID="lblMemberName" runat="server" />
        <asp:Label ID="lblCardNo" runat="server" />
        <asp:Label ID="lblMobileNo" runat="server" />
        <asp:Label ID="lblMemberID" runat="server" />
        <asp:Label ID="lblOperateDate" runat="server" />
        <asp:Label ID="lblOperatorName" runat="server" />
        <asp:Label ID="lblVoucherName" runat="server" />
        <asp:Label ID="lblVoucherFaceValue" runat="server" />
        <asp:Label ID="lblVoucherNo" runat="server" />
        <asp:Label ID="lblRemark" runat="server" />
        <asp:DropDownList ID="ddlCXReason" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfOperatorCode" runat="server" />
        <asp:HiddenField ID="hfOperatorName" runat="server" />
        <asp:HiddenField ID="hfActType" runat="server" />
        <asp:DropDownList ID="ddlOperators" runat="server" />
        <prn:TextBox ID="txtOperatorPassword" runat="server" TextMode="Password" />
    </form>
</body>
</html>
