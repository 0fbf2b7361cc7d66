<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.templates.memberinfo"
    CodeBehind="memberinfo.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblName" runat="server" />
        <asp:Label ID="lblSex" runat="server" />
        <asp:Label ID="lblBirthDate" runat="server" />
        <asp:Label ID="lblIDCardNo" runat="server" />
        <asp:Label ID="lblMobileNo" runat="server" />
        <asp:Label ID="lblWeixinNo" runat="server" />
        <asp:Label ID="lblEmail" runat="server" />
        <asp:Label ID="lblContactAddress" runat="server" />
        <asp:Label ID="lblCardNo" runat="server" />
        <asp:Label ID="lblLevelName" runat="server" />
        <asp:Label ID="lblAccountBalance" runat="server" />
        <asp:Label ID="lblPoints" runat="server" />
        <asp:Label ID="lblTotalChargeAmount" runat="server" />
        <asp:Label ID="lblTotalWithdrawAmount" runat="server" />
        <asp:Label ID="lblTotalConsumeAmount" runat="server" />
        <asp:Label ID="lblTotalPointCardChargeAmount" runat="server" />
        <asp:Label ID="lblTotalPointCardConsumeAmount" runat="server" />
        <asp:Label ID="lblTotalBeDonatedAmount" runat="server" />
        <asp:Label ID="lblTotalDonatedConsumeAmount" runat="server" />
        <asp:Label ID="lblCreateDate" runat="server" />
        <asp:Label ID="lblOperatorName" runat="server" />
        <asp:Label ID="lblIntroducerName" runat="server" />
        <asp:Label ID="lblSalesmanName" runat="server" />
        <asp:Label ID="lblShopName" runat="server" />
        <asp:Label ID="lblStatus" runat="server" />
        <asp:Label ID="lblRemark" runat="server" />
    </form>
</body>
</html>
