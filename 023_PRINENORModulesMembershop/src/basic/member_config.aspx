<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.member_config"
    CodeBehind="member_config.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:DropDownList ID="ddlMyCenterEnabled" runat="server" />
        <asp:DropDownList ID="ddlMemberRegEnabled" runat="server" />
        <asp:DropDownList ID="ddlMemberCanEditPersonalInfo" runat="server" />
        <asp:DropDownList ID="ddlMemberWithdrawEnabled" runat="server" />
        <prn:TextBox ID="txtMemberAgreementName" runat="server" />
        <prn:TextBox ID="txtCustomBanner" runat="server" />
        <prn:TextBox ID="txtCustomBannerLink" runat="server" />
        <prn:TextBox ID="txtCustomBannerMobile" runat="server" />
        <prn:TextBox ID="txtCustomBannerMobileLink" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
    </form>
</body>
</html>
