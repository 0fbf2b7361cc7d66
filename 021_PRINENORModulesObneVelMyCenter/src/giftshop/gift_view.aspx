<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter.giftshop.gift_view"
    CodeBehind="gift_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <h1><%= giftDictInfo.Item_Name %></h1>
        <p><%= giftDictInfo.Item_Code %> <%= giftInfo.Cost_Points %> / <%= giftDictInfo.Unit %> 库存：<%= giftInfo.Stock_Count %></p>
        <div><%= giftDictInfo.Item_Desc %></div>
        <asp:Label ID="lblFormTitle" runat="server" />
    </form>
</body>
</html>
