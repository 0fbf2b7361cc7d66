<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_view"
    CodeBehind="charge_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_view</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:HiddenField ID="hfBizNo" runat="server" />
        <asp:Label ID="lblBizNo" runat="server" />
        <asp:Label ID="lblMemberName" runat="server" />
        <asp:Label ID="lblCardNo" runat="server" />
        <asp:Label ID="lblMobileNo" runat="server" />
        <asp:Label ID="lblMemberID" runat="server" />
        <asp:Label ID="lblMerchantName" runat="server" />
        <asp:Label ID="lblMerchantCode" runat="server" />
        <asp:Label ID="lblOperateDate" runat="server" />
        <asp:Label ID="lblOperatorName" runat="server" />
        <asp:Label ID="lblCosts" runat="server" />
        <asp:Label ID="lblDiscounts" runat="server" />
        <asp:Label ID="lblCharges" runat="server" />
        <asp:Label ID="lblPayTypeDesc" runat="server" />
        <asp:Label ID="lblRemark" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
