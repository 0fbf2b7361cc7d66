<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.memberinfo.member_consume_list"
    CodeBehind="member_consume_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>消费记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlConsumeTypes" runat="server" OnSelectedIndexChanged="ddlConsumeTypes_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        截止日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound">
            <HeaderTemplate><table class="listTable"><tr><td>单号</td><td>日期</td><td>消费金额</td><td>实付</td><td>支付方式</td><td>操作员</td><td>门店</td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("BizNo") %></td><td><%# Eval("Consume_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Consume_Amount", "{0:F2}") %></td><td><%# Eval("Pay_Amount", "{0:F2}") %></td><td><%# Eval("PayType_Desc") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Shop_Name") %></td></tr><asp:Repeater ID="rpItems" runat="server"><ItemTemplate><tr><td></td><td colspan="6"><%# Eval("Item_Name") %> <%# Eval("Item_Spec") %> <%# Eval("Price", "{0:F2}") %> × <%# Eval("Quantity") %> = <%# Eval("Charges", "{0:F2}") %></td></tr></ItemTemplate></asp:Repeater></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
