<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.walletcharge.wallet_charge_editlist"
    CodeBehind="list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>充值记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        关键词 <prn:TextBox ID="txtKeywords" runat="server" /><br />
        日期 <prn:TextBox ID="txtBeginDate" runat="server" /> ~ <prn:TextBox ID="txtEndDate" runat="server" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1&keywords=' + encodeURIComponent(txtKeywords.value) + '&begindate=' + txtBeginDate.value + '&enddate=' + txtEndDate.value" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <prn:TextBox ID="txtKeywords2" runat="server" Visible="false" />
        <asp:Repeater ID="myRepeater" runat="server"><ItemTemplate><tr><td><%# Eval("BizNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("MemberID") %></td><td><%# Eval("Pay_Amount") %></td><td><%# Eval("Donate_Amount") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Charge_Date") %></td><td><a href="wallet_charge_cx.aspx?bizNo=<%# Eval("BizNo") %>">撤销</a></td></tr></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <input type="hidden" name="rdCnt" value="<%= hfRdCnt.Value %>" />
        <input type="hidden" name="pageSize" value="<%= hfPageSize.Value %>" />
        <input type="hidden" name="sqlCondition" value="<%= HttpUtility.HtmlAttributeEncode(hfSQLCondition.Value) %>" />
        <input type="hidden" name="customArgs" value="<%= HttpUtility.HtmlAttributeEncode(hfCustomArgs.Value) %>" />
        共 <%= hfRdCnt.Value %> 条，<%= hfPageCnt.Value %> 页　第 <input type="text" name="pageIndex" value="1" size="3" /> 页
        <input type="button" value="翻页" onclick="return postAct('PageTo')" />
        <table><thead><tr><th>单号</th><th>姓名</th><th>会员号</th><th>充值金额</th><th>赠送金额</th><th>支付方式</th><th>日期</th><th></th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="step1.aspx">钱包充值</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
