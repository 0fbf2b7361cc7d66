<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.goods.chargeitem_stockbook_list"
    CodeBehind="chargeitem_stockbook_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品台账</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <%= HttpUtility.HtmlEncode(Request.QueryString["itemcode"]) %><br />
        日期 <prn:TextBox ID="txtBeginDate" runat="server" /> ~ <prn:TextBox ID="txtEndDate" runat="server" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1&itemcode=<%= HttpUtility.UrlEncode(Request.QueryString["itemcode"]) %>&begindate=' + txtBeginDate.value + '&enddate=' + txtEndDate.value" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <asp:Repeater ID="myRepeater" runat="server"><ItemTemplate><tr><td><%# Eval("Operate_Date") %></td><td><%# Eval("Class_Name") %></td><td><%# Eval("Biz_No") %></td><td><%# Eval("TradingObject_Name") %></td><td><%# Eval("Pre_Quantity") %></td><td><%# Eval("This_Quantity") %></td><td><%# Eval("After_Quantity") %></td><td><%# Eval("Amount") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate></asp:Repeater>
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
        <table><thead><tr><th>日期</th><th>类别</th><th>单号</th><th>往来对象</th><th>原数量</th><th>本次</th><th>结存</th><th>金额</th><th>操作员</th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="chargeitem_stock_list.aspx">商品库存</a>
    </form>
</body>
</html>
