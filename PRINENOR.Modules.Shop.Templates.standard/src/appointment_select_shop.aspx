<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.appointment_select_shop"
    CodeBehind="appointment_select_shop.aspx.cs" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>预约：选择门店</title>
</head>
<body>
    <asp:Repeater ID="rpMain" runat="server">
        <HeaderTemplate><ul class="shopList"></HeaderTemplate>
        <ItemTemplate><li><a href="appointment.aspx?shopCode=<%# Server.UrlEncode(Eval("Shop_Code").ToString()) %>"><%# Eval("Shop_Name") %></a> <%# Eval("Shop_Address") %></li></ItemTemplate>
        <FooterTemplate></ul></FooterTemplate>
    </asp:Repeater>
    <a href="appointment_select_city.aspx">重选城市</a>
</body>
</html>
