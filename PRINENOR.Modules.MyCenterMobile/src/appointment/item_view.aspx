<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.appointment.item_view"
    CodeBehind="item_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <div class="item">
            <h3 class="itemname"><%= itemInfo.Item_Name %></h3>
            <div class="price"><%= itemInfo.Price.ToString("F2") %>/<%= itemInfo.Unit %></div>
            <div class="desc"><%= itemInfo.Item_Desc %></div>
            <a href="appointment_post.aspx?itemID=<%= itemInfo.RID %>">预约</a>
        </div>
    </form>
</body>
</html>
