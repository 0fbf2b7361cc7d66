<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.corporateaffairs.announcement_reader_list"
    CodeBehind="announcement_reader_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>公告阅读人</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>阅读人编号</th><th>阅读人</th><th>门店</th><th>阅读时间</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Operator_Code") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Operator_Shop_Name") %></td><td><%# Eval("View_Date") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <a href="announcement_list.aspx">公告阅读</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
