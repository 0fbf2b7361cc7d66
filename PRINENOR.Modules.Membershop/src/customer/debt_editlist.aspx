<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.customer.debt_editlist"
    CodeBehind="debt_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>客户欠款</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        结账 <asp:DropDownList ID="ddlIsRepaied" runat="server" OnSelectedIndexChanged="ddlIsRepaied_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="客户姓名" /><asp:ListItem Value="2" Text="手机号" /><asp:ListItem Value="3" Text="消费单号" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="欠款日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>欠账人姓名</th><th>手机号</th><th>欠账金额</th><th>记账时间</th><th>记账人</th><th>消费交易流水号</th><th>是否已结账</th><th>结账时间</th><th>结账操作员</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Customer_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Consume_Amount") %></td><td><%# Eval("Consume_Date") %></td><td><%# Eval("Consume_Operator_Name") %></td><td><%# Eval("Consume_BizNo") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.CustomerDebtIsRepaiedConverter.Convert_Value_ToText(Eval("Is_Repaied").ToString()) %></td><td><%# Eval("Repay_Date") %></td><td><%# Eval("Repay_Operator_Name") %></td><td><%# ShowSettleIcon(Eval("RID").ToString(), Eval("Consume_BizNo").ToString(), Eval("Is_Repaied").ToString()) %><%# ShowCxSettleIcon(Eval("RID").ToString(), Eval("Consume_BizNo").ToString(), Eval("Is_Repaied").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="debt_list.aspx">欠款查询</a>
        <input type="button" value="结账" onclick="return listAct('JZ')" /> <input type="button" value="撤销结账" onclick="return listAct('CXJZ')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
