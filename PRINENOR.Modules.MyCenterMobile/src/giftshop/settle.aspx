<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.giftshop.settle"
    CodeBehind="settle.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品结算</title>
    <script type="text/javascript" src="/js/page.js"></script>
    <script type="text/javascript" src="/scripts/utils/citys.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><ItemTemplate><div class="row"><%# Eval("Item_Name") %> <%# Eval("Price", "{0:0}") %>积分 × <%# Eval("Quantity", "{0:0}") %> = <%# Eval("Amount", "{0:0}") %>积分</div></ItemTemplate></asp:Repeater>
        <div class="total">合计：<%= orderPrepayInfo == null ? "" : orderPrepayInfo.OrderCharges.ToString("0") %> 积分</div>
        <asp:DropDownList ID="ddlAddrList" runat="server" onchange="loadAddr(this.value)" /><br />
        收货人：<prn:TextBox ID="txtName" runat="server" /><br />
        手机：<prn:TextBox ID="txtMobileNo" runat="server" /><br />
        电话：<prn:TextBox ID="txtPhone" runat="server" /><br />
        地区：<select name="province1"><option value="">省份</option></select>
        <select name="city1"><option value="">城市</option></select>
        <select name="zone1"><option value="">区县</option></select><br />
        <script type="text/javascript">areaLists();</script>
        详细地址：<prn:TextBox ID="txtAddress" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="提交" onclick="postAct('save')" />
        <span id="actmsg"></span>
        <script type="text/javascript">
            function postAct(a) {
                var f = document.forms[0], d = [];
                for (var i = 0; i < f.elements.length; i++) {
                    var e = f.elements[i];
                    if (!e.name || e.name.indexOf('__') == 0 || ((e.type == 'checkbox' || e.type == 'radio') && !e.checked)) continue;
                    d.push(encodeURIComponent(e.name) + '=' + encodeURIComponent(e.value));
                }
                var x = new XMLHttpRequest();
                x.open('POST', pageName + '?act=' + a + location.search.replace('?', '&'), true);
                x.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                x.onload = function () { if (x.responseText.indexOf('ok') == 0) location.href = 'settle_suc.aspx?orderID=' + x.responseText.split('|')[1]; else document.getElementById('actmsg').innerHTML = x.responseText.replace(/^01\|/, ''); };
                x.send(d.join('&'));
            }
            // the saved address the page opens with (the code fills its name, mobile and address): its region too
            <% if (defaultAddrInfo != null && defaultAddrInfo.RID != 0) { %>loadAddr('<%= defaultAddrInfo.RID %>');<% } %>
            function keyAct() { var k = document.getElementById('hfKey'); return k && k.value ? 'update' : 'add'; }
        </script>
    </form>
</body>
</html>
