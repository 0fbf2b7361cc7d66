<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.sale.order_view"
    CodeBehind="order_view.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>订单详情</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <% if (orderInfo != null) { %>
        <div>订单号：<%= orderInfo.Order_No %> 状态：<%= PRINENOR.Modules.Shop.Core.Enums.Order.Converter.StatusConverter.Convert_Value_ToText(orderInfo.Order_Status, true) %>
            <%= orderInfo.Is_Payed == "1" ? "已支付" : "未支付" %> 订单金额：<%= orderInfo.Order_Charges.ToString("F2") %> 会员：<%= orderInfo.Member_Name %></div>
        <div>收货人：<%= orderInfo.ShipTo_Customer_Name %> <%= orderInfo.ShipTo_Customer_Mobile %> <%= orderInfo.ShipTo_Province_Name %><%= orderInfo.ShipTo_City_Name %><%= orderInfo.ShipTo_District_Name %><%= orderInfo.ShipTo_Address %>
            配送：<%= orderInfo.ShippingWay_Name %> 支付：<%= orderInfo.PayType_Name %> 留言：<%= orderInfo.Customer_Msg %></div>
        <% } %>
        <% if (isRefund) { %><div>该订单有待审核的退单申请（退单ID：<%= refundID %>）</div><% } %>
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th>商品</th><th>规格</th><th>单价</th><th>数量</th><th>金额</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Product_Name") %></td><td><%# Eval("SKU_Content") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity", "{0:0.##}") %></td><td><%# Eval("Charges", "{0:F2}") %></td><td><a href="../commodity/product_review_editlist.aspx?productID=<%# Eval("Product_ID") %>">商品评论</a> <a href="../commodity/product_image_editlist.aspx?productID=<%# Eval("Product_ID") %>">商品图片</a></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpPayLogs" runat="server"><HeaderTemplate><table class="listTable"><tr><th>支付时间</th><th>支付方式</th><th>支付金额</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Pay_Date") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Pay_Amount", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate><table class="listTable"><tr><th>操作时间</th><th>操作人</th><th>操作</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="hidden" id="expressCompanyCode" name="expressCompanyCode" />
        <input type="hidden" id="trackingNo" name="trackingNo" />
        <input type="hidden" id="reason" name="reason" />
        <div><input type="button" value="配货" onclick="return postAct('orderPrepare')" /></div>
        <div>发货：快递公司 <asp:DropDownList ID="ddlExpressCompany" runat="server" /> 快递单号 <prn:TextBox ID="txtTrackingNo" runat="server" />
            <input type="button" value="发货" onclick="return orderAct('orderShip', 'ddlExpressCompany', 'txtTrackingNo')" /></div>
        <div>修改快递单号：快递公司 <asp:DropDownList ID="ddlExpressCompany2" runat="server" /> 快递单号 <prn:TextBox ID="txtTrackingNo2" runat="server" />
            <input type="button" value="保存快递单号" onclick="return orderAct('updateExpressTrackingNo', 'ddlExpressCompany2', 'txtTrackingNo2')" /></div>
        <div><input type="button" value="签收（完成）" onclick="return postAct('orderFinish')" /></div>
        <div>关闭原因 <asp:DropDownList ID="ddlReason" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="买家要求取消" Text="买家要求取消" /><asp:ListItem Value="商品缺货" Text="商品缺货" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
            <input type="button" value="关闭" onclick="document.getElementById('reason').value = document.getElementById('ddlReason').value; return postAct('orderClose')" /></div>
        <div id="divResult"></div>
        <a href="order_editlist.aspx">返回订单列表</a>
        <script type="text/javascript">
            // the ship and tracking-number acts read the express company and number as expressCompanyCode / trackingNo
            function orderAct(act, ddl, txt) {
                document.getElementById('expressCompanyCode').value = document.getElementById(ddl).value;
                document.getElementById('trackingNo').value = document.getElementById(txt).value;
                return postAct(act);
            }
        </script>
    </form>
</body>
</html>
