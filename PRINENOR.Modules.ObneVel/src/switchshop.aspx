<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.switchshop"
    CodeBehind="switchshop.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>门店代码</th><th>门店名称</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Shop_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td><td><a href="switchshop.aspx?act=switchshop&amp;shopcode=<%# HttpUtility.UrlEncode(System.Convert.ToString(Eval("Shop_Code"))) %>">切换到此门店</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
