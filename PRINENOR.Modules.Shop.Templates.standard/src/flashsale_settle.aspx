<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Templates.standard.flashsale_settle"
    CodeBehind="flashsale_settle.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <script type="text/javascript" src="/scripts/utils/citys.js"></script>
    <title>抢购结算</title>
</head>
<body>
    <form id="Form1" runat="server">
        <div id="divNote" runat="server"></div>
        <div id="divMain" runat="server">
        <h3>抢购：<%= activityInfo.Activity_Name %> ￥<%= activityInfo.Price.ToString("F2") %> 每人限购 <%= activityInfo.Limit_Quantity %> 件</h3>
        <input type="hidden" name="hfActivityID" value="<%= activityInfo.Activity_ID %>" />
        <input type="hidden" name="hfActivityName" value="<%= HttpUtility.HtmlAttributeEncode(activityInfo.Activity_Name) %>" />
        <h3>收货地址</h3>
        <asp:Repeater ID="rpAddr" runat="server"><ItemTemplate><div class="addr"><a href="javascript:loadAddr(<%# Eval("RID") %>)">选用</a> <%# Eval("Customer_Name") %> <%# Eval("Customer_Mobile") %> <%# Eval("Province_Name") %><%# Eval("City_Name") %><%# Eval("District_Name") %><%# Eval("Address") %></div></ItemTemplate></asp:Repeater>
        收货人：<prn:TextBox ID="txtName" runat="server" />
        手机：<prn:TextBox ID="txtMobileNo" runat="server" />
        电话：<prn:TextBox ID="txtPhone" runat="server" /><br />
        地区：<select name="province1"><option value="">省份</option></select>
        <select name="city1"><option value="">城市</option></select>
        <select name="zone1"><option value="">区县</option></select><br />
        <script type="text/javascript">areaLists('<%= defaultAddrInfo == null ? "" : defaultAddrInfo.Province_Code + "|" + defaultAddrInfo.Province_Name %>', '<%= defaultAddrInfo == null ? "" : defaultAddrInfo.City_Code + "|" + defaultAddrInfo.City_Name %>', '<%= defaultAddrInfo == null ? "" : defaultAddrInfo.District_Code + "|" + defaultAddrInfo.District_Name %>');</script>
        详细地址：<prn:TextBox ID="txtAddress" runat="server" />
        <h3>配送方式</h3>
        <asp:Repeater ID="rpShippingWay" runat="server"><ItemTemplate><label><input type="radio" name="shippingWay" value="<%# Eval("Way_ID") %>" /><%# Eval("Way_Name") %></label> </ItemTemplate></asp:Repeater>
        <h3>支付方式</h3>
        <asp:Repeater ID="rpPayment" runat="server"><ItemTemplate><label><input type="radio" name="payment" value="<%# Eval("PayType_Code") %>" /><%# Eval("PayType_Name") %></label> </ItemTemplate></asp:Repeater>
        <h3>发票</h3>
        <label><input type="radio" name="invoice" value="0" checked="checked" />不需要</label> <label><input type="radio" name="invoice" value="1" />需要</label>
        抬头：<input type="text" name="txtInvoiceInfo" />
        <h3>商品清单</h3>
        <asp:Repeater ID="rpProducts" runat="server"><HeaderTemplate><table><tr><th>商品</th><th>规格</th><th>单价</th><th>数量</th><th>小计</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Product_Name") %></td><td><%# Eval("SKU_Content") %></td><td>￥<%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity", "{0:0.##}") %></td><td>￥<%# Eval("Charges", "{0:F2}") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        留言：<input type="text" name="txtCustomerMsg" />
        <% if (orderPrepayInfo != null) { %>
        <div>商品金额：￥<%= orderPrepayInfo.ProductCosts.ToString("F2") %> 运费：￥<span id="shippingCosts"><%= orderPrepayInfo.ShippingCosts.ToString("F2") %></span>
            应付：￥<span id="orderCharges"><%= orderPrepayInfo.OrderCharges.ToString("F2") %></span></div>
        <% } %>
        <input type="button" value="提交订单" onclick="saveOrder()" />
        </div>
        <div id="divResult"></div>
    </form>
    <script type="text/javascript">
        function post(url, data) {
            var xhr = new XMLHttpRequest();
            xhr.open('POST', url, false);
            xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
            xhr.send(data);
            return xhr.responseText;
        }
        var ways = document.getElementsByName('shippingWay');
        for (var i = 0; i < ways.length; i++) ways[i].onclick = function () {
            var r = JSON.parse(post('flashsale_settle.aspx?act=caculateFreight', 'shippingWayID=' + this.value));
            document.getElementById('shippingCosts').innerHTML = r.shippingCosts;
            document.getElementById('orderCharges').innerHTML = r.orderCharges;
        };
        // the order placed (?act=save answers ok|orderID) goes on to settle_suc, as the cart's settle does
        function saveOrder() {
            var f = document.getElementById('Form1'), parts = [];
            for (var i = 0; i < f.elements.length; i++) {
                var e = f.elements[i];
                if (!e.name || e.name.indexOf('__') == 0 || ((e.type == 'radio' || e.type == 'checkbox') && !e.checked)) continue;
                parts.push(encodeURIComponent(e.name) + '=' + encodeURIComponent(e.value));
            }
            var r = post('flashsale_settle.aspx?act=save', parts.join('&'));
            if (r.indexOf('ok|') == 0) location.href = 'settle_suc.aspx?orderID=' + r.substring(3);
            else showResult(r.replace(/^\d+\|/, ''));
        }
    </script>
</body>
</html>
