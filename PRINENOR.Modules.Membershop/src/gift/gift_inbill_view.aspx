<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_inbill_view"
    CodeBehind="gift_inbill_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>入库单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <% if (billInfo != null) { %><table class="form"><tr><td><%= billInfo.Bill_No %></td><td><%= billInfo.In_Class_Name %></td><td><%= billInfo.Supplier_Name %></td><td><%= billInfo.Bill_Amount %></td><td><%= billInfo.Register_Name %></td><td><%= billInfo.Register_Date %></td><td><%= billInfo.Remark %></td></tr></table><% } %>
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td>编码</td><td>名称</td><td>单位</td><td>单价</td><td>数量</td><td>金额</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <div id="divActBar" runat="server"></div>
        <input type="hidden" name="billNo" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["billNo"]) %>" />
        <a href="gift_inbill_print.aspx?billNo=<%= HttpUtility.UrlEncode(Request.QueryString["billNo"]) %>" onclick="postAct('print')">打印</a> <a href="gift_in_editlist.aspx">入库单列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
