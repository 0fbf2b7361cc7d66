<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.goods.chargeitem_in_editlist"
    CodeBehind="chargeitem_in_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品入库单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        关键词 <prn:TextBox ID="txtKeywords" runat="server" /> 类别 <asp:DropDownList ID="ddlInClass" runat="server" /><br />
        日期 <prn:TextBox ID="txtBeginDate" runat="server" /> ~ <prn:TextBox ID="txtEndDate" runat="server" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1&keywords=' + encodeURIComponent(txtKeywords.value) + '&classcode=' + ddlInClass.value + '&begindate=' + txtBeginDate.value + '&enddate=' + txtEndDate.value" />
        <asp:Literal ID="ltStatDateRange" runat="server" />
        <prn:TextBox ID="txtKeywords2" runat="server" Visible="false" />
        <div id="noteBar" runat="server"></div>
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate><tr><td><a href="chargeitem_inbill_view.aspx?billNo=<%# Eval("Bill_No") %>"><%# Eval("Bill_No") %></a></td><td><%# Eval("In_Class_Name") %></td><td><%# Eval("Supplier_Name") %></td><td><%# Eval("Bill_Amount") %></td><td><%# Eval("Register_Name") %></td><td><%# Eval("Register_Date") %></td><td><%# Eval("Status") %></td></tr><asp:Repeater ID="rpItems" runat="server"><ItemTemplate><tr><td></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount") %></td></tr></ItemTemplate></asp:Repeater></ItemTemplate></asp:Repeater>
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
        <table><thead><tr><th>单号</th><th>类别</th><th>往来对象</th><th>金额</th><th>制单人</th><th>日期</th><th>状态</th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="chargeitem_in.aspx">商品入库</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
