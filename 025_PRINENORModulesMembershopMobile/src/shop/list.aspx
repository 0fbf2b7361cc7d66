<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.shop.orderrefund_editlist"
    CodeBehind="list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>退单申请</title>
</head>
<body>
    <form id="Form1" runat="server">
        <prn:TextBox ID="txtKeywords" runat="server" />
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
        <prn:TextBox ID="txtBeginDate" runat="server" />
        <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:DropDownList ID="ddlRefundStatus" runat="server" />
        <prn:TextBox ID="txtKeywords2" runat="server" />
        <div id="list"></div>
        <script type="text/javascript">
            function hv(id) { var e = document.getElementById(id); return e ? e.value : ""; }
            window.onload = function () {
                var x = new XMLHttpRequest();
                x.open("POST", location.pathname + "?act=PageTo", true);
                x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
                x.onload = function () { document.getElementById("list").innerHTML = x.responseText; };
                x.send("pageIndex=1&rdCnt=" + hv("hfRdCnt") + "&pageSize=" + hv("hfPageSize") + "&sqlCondition=" + encodeURIComponent(hv("hfSQLCondition")) + "&customArgs=" + encodeURIComponent(hv("hfCustomArgs")));
            };
        </script>
    </form>
</body>
</html>
