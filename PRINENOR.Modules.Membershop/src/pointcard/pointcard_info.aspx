<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.pointcard.pointcard_info"
    CodeBehind="pointcard_info.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table class="form"><tr><td><%= cardInfo.PointCard_ID %></td><td><%= cardInfo.PointCard_Name %></td><td><%= cardInfo.PointCard_Price %></td><td><%= cardInfo.PointCard_SrvCount %></td><td><%= cardInfo.Remark %></td></tr></table>
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>项目代码</th><th>项目名称</th><th>单位</th><th>单价</th><th>折后价</th><th>数量</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Discounted_Price") %></td><td><%# Eval("Quantity") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
