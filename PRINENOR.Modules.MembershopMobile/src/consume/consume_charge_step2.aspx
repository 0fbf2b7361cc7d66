<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.consume.consume_charge_step2"
    CodeBehind="consume_charge_step2.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>消费收银</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:HiddenField ID="hfMemberID" runat="server" />
        <asp:HiddenField ID="hfMemberLevelCode" runat="server" />
        <asp:HiddenField ID="hfCustomerType" runat="server" />
        <asp:HiddenField ID="hfVerifyPassword" runat="server" />
        服务人员 <asp:DropDownList ID="ddlWaiters" runat="server" /><br />
        项目 <input type="text" id="curName" readonly="readonly" /> <input type="hidden" id="curItem" />
        规格 <asp:DropDownList ID="ddlSpecs" runat="server" onchange="specChanged()" />
        单价 <prn:TextBox ID="txtPrice2" runat="server" Size="6" /> 会员价 <input type="text" id="curFinal" size="6" /> 数量 <prn:TextBox ID="txtQuantity2" runat="server" Size="4" Text="1" />
        <input type="button" value="加入" onclick="return addLine()" /><br />
        <table id="tblLines"><tr><th>项目</th><th>单价</th><th>数量</th><th>金额</th></tr></table>
        <input type="hidden" name="hfItemType" value="" />
        <input type="hidden" name="hfItemCategory" value="" />
        <input type="hidden" name="hfItemName" value="" />
        <input type="hidden" name="hfItemCode" value="" />
        <input type="hidden" name="hfItemSpecCode" value="" />
        <input type="hidden" name="hfItemSpecValue" value="" />
        <input type="hidden" name="hfItemDeviceIDs" value="" />
        <input type="hidden" name="hfUnit" value="" />
        <input type="hidden" name="hfPrice" value="" />
        <input type="hidden" name="hfFinalPrice" value="" />
        <input type="hidden" name="txtQuantity" value="" />
        <input type="hidden" name="hfAmount" value="" />
        <input type="hidden" name="hfWaiterName" value="" />
        <input type="hidden" name="hfWaiterCode" value="" />
        <input type="hidden" name="hfExtendKeyValues" value="" />
        <input type="hidden" name="hfTotalCosts" value="0" />
        <input type="hidden" name="hfTotalCharges" value="0" />
        <input type="hidden" name="hfStrategyCode" value="" />
        <iframe src="consume_charge_itemlist.aspx" width="100%" height="240"></iframe>
        <script type="text/javascript">
            // 列表里“选择”的项目
            function pickItem(item) {
                document.getElementById('curItem').value = JSON.stringify(item);
                document.getElementById('curName').value = item.hfItemName;
                document.getElementById('txtPrice2').value = item.hfPrice;
                document.getElementById('txtQuantity2').value = 1;
                document.getElementById('curFinal').value = item.hfPrice;
                var specs = document.getElementById('ddlSpecs'), level = document.getElementById('hfMemberLevelCode').value;
                specs.innerHTML = '';
                ask('loadSpecs', 'itemCode=' + encodeURIComponent(item.hfItemCode), function (r) {
                    if (!r) return;
                    var list = JSON.parse(r);
                    specs.options.add(new Option('', ''));
                    for (var i = 0; i < list.length; i++) specs.options.add(new Option(list[i].specValue, list[i].specCode));
                });
                if (level) memberPrice();
            }
            // 页面的其它 act：规格（loadSpecs）、规格的价格（getItemPrice）、会员的折扣或会员价（getItemDiscount，“1|折扣”或“2|会员价”）
            function ask(act, body, done, query) {
                var xhr = new XMLHttpRequest();
                xhr.open(body == null ? 'GET' : 'POST', location.pathname + '?act=' + act + (query || ''), true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { done(xhr.responseText); };
                xhr.send(body);
            }
            function specChanged() {
                var specs = document.getElementById('ddlSpecs'), item = JSON.parse(document.getElementById('curItem').value);
                item.hfItemSpecCode = specs.value;
                item.hfItemSpecValue = specs.value ? specs.options[specs.selectedIndex].text : '';
                document.getElementById('curItem').value = JSON.stringify(item);
                if (specs.value) ask('getItemPrice', 'itemSpecCode=' + encodeURIComponent(specs.value), function (r) { document.getElementById('txtPrice2').value = r; memberPrice(); });
            }
            function memberPrice() {
                var item = JSON.parse(document.getElementById('curItem').value), level = document.getElementById('hfMemberLevelCode').value;
                if (!level) return;
                ask('getItemDiscount', null, function (r) {
                    var v = r.split('|'), p = parseFloat(document.getElementById('txtPrice2').value);
                    if (v.length == 2) document.getElementById('curFinal').value = v[0] == '2' ? v[1] : (p * parseFloat(v[1])).toFixed(2);
                }, '&itemcode=' + encodeURIComponent(item.hfItemCode) + '&levelcode=' + encodeURIComponent(level));
            }
            // 把当前项目加入本单：各字段的值逗号相连
            function addLine() {
                var item = document.getElementById('curItem').value, q = parseFloat(document.getElementById('txtQuantity2').value), p = parseFloat(document.getElementById('txtPrice2').value);
                if (!item) { showResult('请先在下面的列表里选择项目'); return false; }
                item = JSON.parse(item);
                var f = parseFloat(document.getElementById('curFinal').value) || p;
                item.hfPrice = p; item.hfFinalPrice = f; item.txtQuantity = q; item.hfAmount = (f * q).toFixed(2);
                var w = document.getElementById('ddlWaiters'); item.hfWaiterCode = w.value; item.hfWaiterName = w.selectedIndex < 0 ? '' : w.options[w.selectedIndex].text;
                var first = !document.getElementsByName('hfItemCode')[0].value;
                for (var k in item) { var el = document.getElementsByName(k)[0]; if (el) el.value = first ? item[k] : el.value + ',' + item[k]; }
                var total = 0, amounts = document.getElementsByName('hfAmount')[0].value.split(',');
                for (var i = 0; i < amounts.length; i++) total += parseFloat(amounts[i]);
                document.getElementsByName('hfTotalCharges')[0].value = total.toFixed(2);
                var costs = document.getElementsByName('hfTotalCosts')[0];
                costs.value = ((parseFloat(costs.value) || 0) + p * q).toFixed(2);
                document.getElementById('tblLines').insertRow(-1).innerHTML = '<td>' + item.hfItemName + '</td><td>' + p + '</td><td>' + q + '</td><td>' + item.hfAmount + '</td>';
                return false;
            }
        </script>
        支付方式 <asp:DropDownList ID="ddlPayTypes" runat="server" /><br />
        商户 <prn:TextBox ID="txtMerchant" runat="server" />
        <asp:HiddenField ID="txtMerchant_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtMerchant')"><option value="">请选择</option><% foreach (System.Data.DataRow r in PRINENOR.BizComponents.SystemBasic.DataInterface.Merchant.GetDataList("Merchant_Status='1'", "Merchant_Code ASC").Rows) { %><option value="<%= r["Merchant_Code"] %>"><%= HttpUtility.HtmlEncode(r["Merchant_Name"]) %></option><% } %></select><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" /><br />
        会员密码 <prn:TextBox ID="txtPassword" runat="server" TextMode="Password" />
        <input type="hidden" name="memberID" value="<%= HttpUtility.HtmlAttributeEncode(hfMemberID.Value) %>" />
        <input type="hidden" name="password" id="password" />
        <input type="button" value="验证密码" onclick="document.getElementById('password').value = document.getElementById('txtPassword').value; return postAct('verifyPassword')" /><br />
        <input type="button" value="结算" onclick="return postAct('settle', 'consume_charge_suc.aspx')" />
        <a href="consume_charge_step1.aspx">上一步</a> <a href="consume_charge_editlist.aspx">消费记录</a>
        <div id="divResult"></div>
        <asp:Repeater ID="rpCategories" runat="server" Visible="false"><ItemTemplate><tr><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td></tr></ItemTemplate></asp:Repeater>
        <prn:TextBox ID="txtQuantity3" runat="server" Visible="false" />
        <prn:TextBox ID="txtPrice3" runat="server" Visible="false" />
        <prn:TextBox ID="txtPriceEditor" runat="server" Visible="false" />
        <prn:TextBox ID="txtQuantityEditor" runat="server" Visible="false" />
    </form>
</body>
</html>
