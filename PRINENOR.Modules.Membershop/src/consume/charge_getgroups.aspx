<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_getgroups"
    CodeBehind="charge_getgroups.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>编号</th><th>组合名称</th><th>金额</th><th>备注</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("RID") %></td><td><%# Eval("Group_Name") %></td><td><%# Eval("Costs") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
