<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.corporateaffairs.announcement_reader_list"
    CodeBehind="announcement_reader_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>公告阅读人</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td>阅读人</td><td>门店</td><td>阅读时间</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Operator_Name") %></td><td><%# Eval("Operator_Shop_Name") %></td><td><%# Eval("View_Date", "{0:yyyy-MM-dd HH:mm}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater></div>
        <a href="announcement_editlist.aspx">内部公告</a>
    </form>
</body>
</html>
