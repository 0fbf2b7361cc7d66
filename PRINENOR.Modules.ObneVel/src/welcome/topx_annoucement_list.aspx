<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.welcome.topx_annoucement_list"
    CodeBehind="topx_annoucement_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>标题</th><th>发布人</th><th>发布日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Title")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Release_Operator_Name")) %></td><td><%# Eval("Release_Date", "{0:yyyy-MM-dd HH:mm}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
