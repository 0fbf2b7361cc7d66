<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.shop.orderrefund_editlist"
    CodeBehind="list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title>退单申请</title>
</head>
<body>
    <form id="Form1" runat="server">
        关键词 <prn:TextBox ID="txtKeywords" runat="server" />
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><ItemTemplate>
            <div class="refund"><a href="orderrefund_view.aspx?rid=<%# Eval("RID") %>"><%# Eval("Refund_No") %></a> 订单：<%# Eval("Order_No") %>
                <%# Eval("Refund_Post_Date", "{0:yyyy-MM-dd HH:mm}") %> ￥<%# Eval("Expect_Refund_Amount", "{0:F2}") %>
                <%# PRINENOR.Modules.Shop.Core.Enums.Refund.RefundStatusConverter.Convert_Value_ToText(Eval("Refund_Status").ToString(), true) %>
            <asp:Repeater ID="rpItems" runat="server"><ItemTemplate><div class="item"><%# Eval("Product_Name") %> × <%# Eval("Quantity", "{0:0.##}") %></div></ItemTemplate></asp:Repeater></div>
        </ItemTemplate></asp:Repeater>
        <asp:HiddenField ID="hfRdCnt" runat="server" />
        <asp:HiddenField ID="hfPageSize" runat="server" />
        <asp:HiddenField ID="hfPageCnt" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfCustomArgs" runat="server" />
        <div id="noteBar" runat="server"></div>
        <asp:Literal ID="ltStatDateRange" runat="server" />
        日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        ~ <prn:TextBox ID="txtEndDate" runat="server" />
        状态 <asp:DropDownList ID="ddlRefundStatus" runat="server" />
        <prn:TextBox ID="txtKeywords2" runat="server" Visible="false" />
        <input type="button" value="查询" onclick="location.href = '?issearch=1' + '&status=' + ddlRefundStatus.value + '&keywords=' + encodeURIComponent(txtKeywords.value) + '&begindate=' + txtBeginDate.value + '&enddate=' + txtEndDate.value" />
        <input type="hidden" name="rdCnt" value="<%= hfRdCnt.Value %>" />
        <input type="hidden" name="pageSize" value="<%= hfPageSize.Value %>" />
        <input type="hidden" name="sqlCondition" value="<%= HttpUtility.HtmlAttributeEncode(hfSQLCondition.Value) %>" />
        <input type="hidden" name="customArgs" value="<%= HttpUtility.HtmlAttributeEncode(hfCustomArgs.Value) %>" />
        共 <%= hfRdCnt.Value %> 条，<%= hfPageCnt.Value %> 页　第 <input type="text" name="pageIndex" value="1" size="3" /> 页
        <input type="button" value="翻页" onclick="return postAct('PageTo')" />
        <div id="divResult"></div>
        <script type="text/javascript">postAct('PageTo');</script>
        <a href="../default.aspx">首页</a>
    </form>
</body>
</html>
