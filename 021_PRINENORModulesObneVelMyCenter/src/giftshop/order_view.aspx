<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.MyCenter.giftshop.order_view"
    CodeBehind="order_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <p><%= orderInfo == null ? "" : orderInfo.Order_No %> <%= orderInfo == null ? "" : orderInfo.Order_Costs.ToString() %> <%= orderInfo == null ? "" : orderInfo.Order_Status %></p>
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Pay_Date") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Pay_Amount") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:DropDownList ID="ddlReason" runat="server" />
    </form>
</body>
</html>
