<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.saleactivity_config_nav"
    CodeBehind="saleactivity_config_nav.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        <asp:Label ID="lblBizType" runat="server" />
        <asp:Label ID="lblStrategyName" runat="server" />
        <table><tr id="tr_DonateAmount" runat="server"><td></td></tr></table>
        <asp:CheckBox ID="ckbDonateAmount" runat="server" />
        <table><tr id="tr_DiscountAmount" runat="server"><td></td></tr></table>
        <asp:CheckBox ID="ckbDiscountAmount" runat="server" />
        <table><tr id="tr_DonateVoucher" runat="server"><td></td></tr></table>
        <asp:CheckBox ID="ckbDonateVoucher" runat="server" />
    </form>
</body>
</html>
