<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.query.stat.chargeitem_supplier_providesummary"
    CodeBehind="chargeitem_supplier_providesummary.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>供应商供货汇总</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><tr><td><%# Eval("Supplier_Code") %></td><td><%# Eval("Supplier_Name") %></td><td><%# Eval("TotalQuantity") %></td><td><%# Eval("TotalAmount") %></td></tr></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        日期 <prn:TextBox ID="txtBeginDate" runat="server" /> ~
        <prn:TextBox ID="txtEndDate" runat="server" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1' + '&begindate=' + txtBeginDate.value + '&enddate=' + txtEndDate.value" />
        <asp:HiddenField ID="hfOrderBy" runat="server" />
        <input type="hidden" name="rdCnt" value="<%= hfRdCnt.Value %>" />
        <input type="hidden" name="pageSize" value="<%= hfPageSize.Value %>" />
        <input type="hidden" name="sqlCondition" value="<%= HttpUtility.HtmlAttributeEncode(hfSQLCondition.Value) %>" />
        <input type="hidden" name="customArgs" value="<%= HttpUtility.HtmlAttributeEncode(hfCustomArgs.Value) %>" />
        共 <%= hfRdCnt.Value %> 条，<%= hfPageCnt.Value %> 页　第 <input type="text" name="pageIndex" value="1" size="3" /> 页
        <input type="button" value="翻页" onclick="return postAct('PageTo')" />
        <table><thead><tr><th>代码</th><th>供应商</th><th>数量</th><th>金额</th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="../../default.aspx">首页</a>
    </form>
</body>
</html>
