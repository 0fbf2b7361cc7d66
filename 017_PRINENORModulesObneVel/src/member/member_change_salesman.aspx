<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_change_salesman"
    CodeBehind="member_change_salesman.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblOldSalesmanName" runat="server" />
        <asp:HiddenField ID="hfOldSalesmanCode" runat="server" />
        <asp:TextBox ID="txtSalesmanName" runat="server" />
        <asp:HiddenField ID="hfSalesmanCode" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
    </form>
</body>
</html>
