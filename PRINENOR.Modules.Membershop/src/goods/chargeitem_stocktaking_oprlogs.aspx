<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktaking_oprlogs"
    CodeBehind="chargeitem_stocktaking_oprlogs.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>盘点操作日志</title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate><table class="list"><tr><td>时间</td><td>操作员</td><td>IP</td><td>操作</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_IP") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
