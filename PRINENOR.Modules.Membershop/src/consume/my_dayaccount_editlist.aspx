<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.my_dayaccount_editlist"
    CodeBehind="my_dayaccount_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>my_dayaccount_editlist</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>结账时间</th><th>操作员</th><th>充值收款</th><th>消费收款</th><th>提现总金额</th><th>收款总金额</th><th>退款总金额</th><th></th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("SettleAccount_DateTime") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Czsk_Amount") %></td><td><%# Eval("Xfsk_Amount") %></td><td><%# Eval("Tx_Amount") %></td><td><%# Eval("Charge_Amount") %></td><td><%# Eval("Refund_Amount") %></td><td><%# ShowCXIcon(Eval("RID").ToString()) %></td><td><a href="dayaccountinfo.aspx?rid=<%# Eval("RID") %>">查看</a> <a href="dayaccount_cx.aspx?bizNo=<%# Eval("RID") %>">撤销</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="撤销" onclick="return listAct('CX')" />
        <a href="_dayaccount.aspx">日结</a> <a href="dayaccount_cx.aspx">日结撤销</a> <a href="master_dayreport.aspx">日报</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
