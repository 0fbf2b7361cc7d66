<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.chargebookitem_editlist"
    CodeBehind="chargebookitem_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>消费单明细</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>项目类型</th><th>项目代码</th><th>项目名称</th><th>单位</th><th>单价</th><th>数量</th><th>优惠金额</th><th>优惠后金额</th><th>服务人员</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(Eval("Item_Type").ToString()) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Unit")) %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("ItemDiscounts", "{0:F2}") %></td><td><%# Eval("ItemCharges", "{0:F2}") %></td><td><%# HttpUtility.HtmlEncode(Eval("Waiter_Name")) %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        </div>
        <div id="divResult"></div>
    </form>
</body>
</html>
