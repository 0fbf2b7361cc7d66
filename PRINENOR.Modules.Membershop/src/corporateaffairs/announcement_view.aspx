<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.corporateaffairs.announcement_view"
    CodeBehind="announcement_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>公告</title>
</head>
<body>
    <form id="Form1" runat="server">
        <h1><%= announcementInfo.Title %></h1><div><%= announcementInfo.Release_Shop_Name %> <%= announcementInfo.Release_Date %></div><div><%= announcementInfo.Content %></div>
        <asp:HiddenField ID="hfKey" runat="server" />
        <a href="announcement_reader_list.aspx?rid=<%= hfKey.Value %>">阅读人</a> <a href="announcement_list.aspx">公告阅读</a>
    </form>
</body>
</html>
