<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.charge_getgroups"
    CodeBehind="charge_getgroups.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>编号</th><th>组合名称</th><th>助记码</th><th>金额</th><th>备注</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("RID") %></td><td><%# HttpUtility.HtmlEncode(Eval("Group_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Input_Code")) %></td><td><%# Eval("Costs", "{0:F2}") %></td><td><%# HttpUtility.HtmlEncode(Eval("Remark")) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
