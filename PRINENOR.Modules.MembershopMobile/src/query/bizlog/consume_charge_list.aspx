<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.query.bizlog.consume_charge_list"
    CodeBehind="consume_charge_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>消费记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        关键词 <prn:TextBox ID="txtKeywords" runat="server" />
        <asp:Repeater ID="myRepeater" runat="server"><ItemTemplate><tr><td><a href="consume_charge_view.aspx?bizNo=<%# Eval("BizNo") %>"><%# Eval("BizNo") %></a></td><td><%# Eval("Name") %></td><td><%# Eval("MemberID") %></td><td><%# Eval("Charges") %></td><td><%# Eval("PayType_Desc") %></td><td><%# Eval("Operate_Date") %></td></tr></ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        日期 <prn:TextBox ID="txtBeginDate" runat="server" /> ~
        <prn:TextBox ID="txtEndDate" runat="server" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1' + '&keywords=' + encodeURIComponent(txtKeywords.value) + '&begindate=' + txtBeginDate.value + '&enddate=' + txtEndDate.value" />
        <asp:DropDownList ID="ddlChargeBizType" runat="server" />
        <prn:TextBox ID="txtMerchant" runat="server" />
        <prn:TextBox ID="txtKeywords2" runat="server" Visible="false" />
        <input type="hidden" name="rdCnt" value="<%= hfRdCnt.Value %>" />
        <input type="hidden" name="pageSize" value="<%= hfPageSize.Value %>" />
        <input type="hidden" name="sqlCondition" value="<%= HttpUtility.HtmlAttributeEncode(hfSQLCondition.Value) %>" />
        <input type="hidden" name="customArgs" value="<%= HttpUtility.HtmlAttributeEncode(hfCustomArgs.Value) %>" />
        共 <%= hfRdCnt.Value %> 条，<%= hfPageCnt.Value %> 页　第 <input type="text" name="pageIndex" value="1" size="3" /> 页
        <input type="button" value="翻页" onclick="return postAct('PageTo')" />
        <table><thead><tr><th>单号</th><th>姓名</th><th>会员号</th><th>实收</th><th>支付方式</th><th>日期</th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="../../default.aspx">首页</a>
    </form>
</body>
</html>
