<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.flashsale_settle"
    CodeBehind="flashsale_settle.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="divNote" runat="server"></div>
        <div id="divMain" runat="server"></div>
        <asp:Repeater ID="rpAddr" runat="server"><ItemTemplate><div class="addr"><%# Eval("Customer_Name") %> <%# Eval("Customer_Mobile") %> <%# Eval("Province_Name") %><%# Eval("City_Name") %><%# Eval("District_Name") %><%# Eval("Address") %></div></ItemTemplate></asp:Repeater>
        <prn:TextBox ID="txtName" runat="server" />
        <prn:TextBox ID="txtMobileNo" runat="server" />
        <prn:TextBox ID="txtPhone" runat="server" />
        <prn:TextBox ID="txtAddress" runat="server" />
        <asp:Repeater ID="rpShippingWay" runat="server"><ItemTemplate><label><input type="radio" name="shippingWay" value="<%# Eval("Way_ID") %>" /><%# Eval("Way_Name") %></label> </ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayment" runat="server"><ItemTemplate><label><input type="radio" name="payment" value="<%# Eval("PayType_Code") %>" /><%# Eval("PayType_Name") %></label> </ItemTemplate></asp:Repeater>
        <asp:Repeater ID="rpProducts" runat="server"><HeaderTemplate><table></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Product_Name") %></td><td><%# Eval("SKU_Content") %></td><td>￥<%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity", "{0:0.##}") %></td><td>￥<%# Eval("Charges", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
    </form>
</body>
</html>
