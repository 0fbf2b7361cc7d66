<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_detail_bak"
    CodeBehind="consume_charge_detail.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>消费明细</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="myRepeater" runat="server"><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Charges") %></td><td><%# Eval("Waiter_Name") %></td></tr></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <input type="hidden" name="sqlCondition" value="" />
        <input type="hidden" name="customArgs" value="<%= hfCustomArgs.Value %>" />
        <table><thead><tr><th>代码</th><th>项目</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th><th>服务人员</th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="consume_charge_editlist.aspx">消费记录</a>
    </form>
</body>
</html>
