<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.pointcard.charge_cx"
    CodeBehind="charge_cx.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:DropDownList ID="ddlCXReason" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfPayTypeCode" runat="server" />
        <asp:HiddenField ID="hfPayTypeName" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        <asp:HiddenField ID="hfOperatorCode" runat="server" />
        <asp:HiddenField ID="hfOperatorName" runat="server" />
        <asp:HiddenField ID="hfActType" runat="server" />
    </form>
</body>
</html>
