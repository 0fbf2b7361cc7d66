<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.gift_exchange"
    CodeBehind="gift_exchange.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品兑换</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员卡号/手机号 <input type="text" id="txtMemberKey" /> <select id="ddlMemberKeyType"><option value="cardno">卡号</option><option value="mobileno">手机号</option></select> <input type="button" value="读取会员" onclick="return readMember()" />
        <span id="spMember"></span><input type="hidden" id="hfMemberID" name="hfMemberID" /><input type="hidden" id="hfCardNo" name="hfCardNo" /><input type="hidden" id="hfMobileNo" name="hfMobileNo" /><input type="hidden" id="hfMemberName" name="hfMemberName" />
        <script type="text/javascript">
            function readMember() {
                var x = new XMLHttpRequest();
                x.open('GET', '/modules/member/datasrc/get_memberinfo.aspx?keytype=' + document.getElementById('ddlMemberKeyType').value + '&key=' + encodeURIComponent(document.getElementById('txtMemberKey').value), true);
                x.onload = function () {
                    var r = x.responseText, sp = document.getElementById('spMember');
                    if (r.charAt(0) != '{') { sp.innerHTML = r == 'MANYROWS' ? '找到多位会员，请输入完整卡号' : '没有找到该会员'; return; }
                    var m = JSON.parse(r);
                    document.getElementById('hfMemberID').value = m.memberID; document.getElementById('hfCardNo').value = m.cardno; document.getElementById('hfMobileNo').value = m.mobileno; document.getElementById('hfMemberName').value = m.membername;
                    sp.innerHTML = m.membername + ' ' + m.cardno + ' ' + m.mobileno + ' 余额 ' + m.accountbalance + ' 积分 ' + m.accountpoints;
                };
                x.send();
                return false;
            }
        </script>
        礼品 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <input type="hidden" id="hfUnit" /><input type="hidden" id="hfItemType" value="2" />
        分值 <input type="text" id="txtPrice" readonly="readonly" /> 数量 <input type="text" id="txtQuantity" value="1" />
        <input type="button" value="查找" onclick="return pickItems()" />
        <div id="divPick"></div>
        <input type="button" value="添加到清单" onclick="return addLine()" />
        <table id="tbLines"><tr><td>代码</td><td>名称</td><td>单位</td><td>单价</td><td>数量</td><td>金额</td><td></td></tr></table>
        合计 <input type="text" name="hfTotalAmount" id="hfTotalAmount" value="0" readonly="readonly" />
        <script type="text/javascript">
            // The item picker (the code's own list page) and the bill's lines, posted as the code reads them.
            function el(id) { return document.getElementById(id); }
            function set(id, v) { if (el(id)) el(id).value = v; }
            function pickItems() {
                var x = new XMLHttpRequest();
                x.open('GET', 'get_gift_forexchange_withstock.aspx?keywords=' + encodeURIComponent(el('txtItemName').value), true);
                x.onload = function () { var p = x.responseText.split('|'); el('divPick').innerHTML = p.length > 1 ? p[1] : (p[0] == '0' ? '没有找到' : x.responseText); };
                x.send();
                return false;
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function JTongSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function JTongSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function JTongSmartDropDownList_DataItem_MouseDownHandler(tr) { ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr); }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var c = tr.cells, carry = ['hfItemType'];
                for (var i = 0; i < carry.length; i++) { var h = tr.querySelector('[name=' + carry[i] + ']'); set(carry[i], h ? h.value : ''); }
                set('txtItemName_hiddenValue', c[0].innerText.trim()); set('txtItemName', c[1].innerText.trim()); set('hfUnit', c[2].innerText.trim()); set('txtPrice', c[3].innerText.trim());
                el('divPick').innerHTML = '';
            }
            function addLine() {
                var code = el('txtItemName_hiddenValue').value, price = el('txtPrice') ? el('txtPrice').value : '0', qty = el('txtQuantity').value;
                if (!code) { showResult('请先查找并选择项目'); return false; }
                var amount = (parseFloat(price) || 0) * (parseFloat(qty) || 0), carry = ['hfItemType'], hidden = '';
                for (var i = 0; i < carry.length; i++) hidden += '<input type="hidden" name="' + carry[i] + '" value="' + el(carry[i]).value + '" />';
                var tr = el('tbLines').insertRow(-1);
                tr.innerHTML = '<td>' + code + hidden + '<input type="hidden" name="hfItemCode" value="' + code + '" /></td>'
                    + '<td>' + el('txtItemName').value + '<input type="hidden" name="hfItemName" value="' + el('txtItemName').value + '" /></td>'
                    + '<td>' + el('hfUnit').value + '<input type="hidden" name="hfUnit" value="' + el('hfUnit').value + '" /></td>'
                    + '<td><input type="text" name="txtPrice" value="' + price + '" readonly="readonly" /></td>'
                    + '<td><input type="text" name="txtQuantity" value="' + qty + '" readonly="readonly" /></td>'
                    + '<td>' + fmt(amount) + '<input type="hidden" name="hfAmount" value="' + fmt(amount) + '" /></td>'
                    + '<td><a href="#" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode); total(); return false;">删除</a></td>';
                total();
                return false;
            }
            function fmt(n) { return n % 1 == 0 ? String(n) : n.toFixed(2); }
            function total() {
                var t = 0, a = document.getElementsByName('hfAmount');
                for (var i = 0; i < a.length; i++) t += parseFloat(a[i].value) || 0;
                set('hfTotalAmount', fmt(t));
            }
            function saveBill(act) {
                var entry = [];
                for (var i = 0; i < entry.length; i++) if (el(entry[i])) el(entry[i]).disabled = true;
                postAct(act || 'add');
                for (var i = 0; i < entry.length; i++) if (el(entry[i])) el(entry[i]).disabled = false;
                return false;
            }
        </script>

        积分合计 <prn:TextBox ID="txtTotalAmount" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="兑换" onclick="return saveBill('add')" />
        <div id="divResult"></div>
        <a href="gift_exchange_editlist.aspx">礼品兑换单</a>
    </form>
</body>
</html>
