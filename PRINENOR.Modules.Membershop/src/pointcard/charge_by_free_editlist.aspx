<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.pointcard.charge_by_free_editlist"
    CodeBehind="charge_by_free_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡充值记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        操作员 <asp:DropDownList ID="ddlOperators" runat="server" OnSelectedIndexChanged="ddlOperators_SelectedIndexChanged" AutoPostBack="true" />
        计次卡 <asp:DropDownList ID="ddlPointCards" runat="server" OnSelectedIndexChanged="ddlPointCards_SelectedIndexChanged" AutoPostBack="true" />
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="会员姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="计次卡" /><asp:ListItem Value="4" Text="操作员" /><asp:ListItem Value="5" Text="单号" /><asp:ListItem Value="6" Text="付款方式" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="充值日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        日结 <asp:DropDownList ID="ddlDayAccountFlag" runat="server" ><asp:ListItem Value="" Text="日结" /><asp:ListItem Value="1" Text="未日结" /><asp:ListItem Value="2" Text="已日结" /></asp:DropDownList>
        日结ID <prn:TextBox ID="txtDayAccountID" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>充值时间</th><th>单号</th><th>计次卡ID</th><th>计次卡</th><th>开始日期</th><th>结束日期</th><th>金额</th><th>支付方式</th><th>卡号</th><th>姓名</th><th>备注</th><th>操作员</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Charge_Date") %></td><td><%# Eval("BizNo") %></td><td><%# Eval("PointCard_ID") %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("PointCard_Begin_Date") %></td><td><%# Eval("PointCard_End_Date") %></td><td><%# Eval("Pay_Amount") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("Remark") %></td><td><%# Eval("Operator_Name") %></td><td><a href="charge_cx.aspx?bizNo=<%# Eval("BizNo") %>">撤销</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="charge_by_free.aspx">充值</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
