<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.gift.gift_stock_list"
    CodeBehind="gift_stock_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品库存</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        关键词 <prn:TextBox ID="txtKeywords" runat="server" /> 类别 <asp:DropDownList ID="ddlCategory" runat="server" />
        <input type="checkbox" id="ckbViewExistsOnly" runat="server" />只看有库存的
        <input type="button" value="查询" onclick="location.href = '?issearch=1&keywords=' + encodeURIComponent(txtKeywords.value) + '&category=' + ddlCategory.value + '&view_exists_only=' + (ckbViewExistsOnly.checked ? '1' : '0')" />
        <prn:TextBox ID="txtKeywords2" runat="server" Visible="false" />
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Stock_Count") %></td><td><a href="gift_stockbook_list.aspx?itemcode=<%# Eval("Item_Code") %>">台账</a></td></tr></ItemTemplate></asp:Repeater>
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
        <table><thead><tr><th>代码</th><th>名称</th><th>单位</th><th>库存</th><th></th></tr></thead><tbody id="divResult"></tbody></table>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="gift_in.aspx">礼品入库</a> <a href="gift_out.aspx">礼品出库</a> <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
