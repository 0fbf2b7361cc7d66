<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_getfavitems"
    CodeBehind="charge_getfavitems.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th>类型</th><th>分类编码</th><th>编码</th><th>名称</th><th>单位</th><th>单价</th><th>会员折扣</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# PRINENOR.BizComponents.SystemBasic.Entities.Enums.ChargeItem.ItemTypeConverter.Convert_Value_ToText(Eval("Item_Type").ToString()) %></td><td><%# Eval("Category_Code") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Member_Discount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
