<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_out_editlist"
    CodeBehind="gift_out_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品出库单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        出库类型 <asp:DropDownList ID="ddlOutClass" runat="server" OnSelectedIndexChanged="ddlOutClass_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="礼品编码" /><asp:ListItem Value="2" Text="礼品名称" /><asp:ListItem Value="3" Text="单号" /><asp:ListItem Value="4" Text="审核人" /><asp:ListItem Value="5" Text="往来单位" /><asp:ListItem Value="6" Text="备注" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        往来单位 <asp:TextBox ID="txtTradingObject" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="出库日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>出库单号</th><th>出库类型</th><th>往来单位</th><th>礼品名称</th><th>出库单价</th><th>出库数量</th><th>出库金额</th><th>制单人</th><th>制单日期</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Bill_No") %></td><td><%# Eval("Out_Class_Name") %></td><td><%# Eval("Receiver_Name") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td><td><%# Eval("Register_Name") %></td><td><%# Eval("Register_Date") %></td><td><a href="gift_outbill_view.aspx?billNo=<%# Eval("Bill_No") %>">查看</a> <a href="gift_outbill_print.aspx?billNo=<%# Eval("Bill_No") %>">打印</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="gift_out.aspx">新出库单</a> <a href="gift_stocklist.aspx">库存</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
