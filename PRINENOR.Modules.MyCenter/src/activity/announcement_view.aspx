<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenter.activity.announcement_view"
    CodeBehind="announcement_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:HiddenField ID="hfKey" runat="server" />
        <h3 class="title"><%= announcementInfo.Title %></h3>
        <div class="date"><%= announcementInfo.Release_Date.ToString("yyyy-MM-dd") %></div>
        <div class="content"><%= announcementInfo.Content %></div>
    </form>
</body>
</html>
