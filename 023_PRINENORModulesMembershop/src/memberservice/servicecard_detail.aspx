<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.servicecard_detail"
    CodeBehind="servicecard_detail.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="rpRenewLogs" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <asp:Repeater ID="rpOprLogs" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
        <asp:Label ID="Label1" runat="server" />
        <asp:DropDownList ID="ddlReason" runat="server" />
    </form>
</body>
</html>
