<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.gift_exchange"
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
        会员（手机号或卡号） <input type="text" id="txtMemberKey" /> <select id="ddlMemberKeyType"><option value="mobileno">手机号</option><option value="cardno">卡号</option></select>
        <input type="button" value="读取会员" onclick="return readMember()" /> <span id="spMember"></span>
        <script type="text/javascript">
            // the member the job is for: read by mobile or card number, kept in the fields the page's save reads
            function readMember() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', '/bizcomponents/member/datasrc/get_memberinfo.aspx?key=' + encodeURIComponent(document.getElementById('txtMemberKey').value) + '&keytype=' + document.getElementById('ddlMemberKeyType').value, true);
                xhr.onload = function () {
                    var r = xhr.responseText, m = /^\{/.test(r) ? JSON.parse(r) : null;
                    var set = function (n, v) { var els = document.getElementsByName(n); for (var i = 0; i < els.length; i++) els[i].value = v; };
                    set('hfMemberID', m ? m.memberID : ''); set('hfMemberName', m ? m.membername : ''); set('hfCardNo', m ? m.cardno : ''); set('hfMobileNo', m ? m.mobileno : '');
                    document.getElementById('spMember').innerHTML = m ? m.membername + ' 卡号 ' + m.cardno + ' 手机 ' + m.mobileno + ' 余额 ' + m.accountbalance + ' 积分 ' + m.accountpoints : (r == 'MANYROWS' ? '找到多个会员，请输入完整号码' : '没有找到该会员');
                    if (window.memberRead) memberRead(m);
                };
                xhr.send();
                return false;
            }
        </script> <input type="hidden" name="hfMemberID" /><input type="hidden" name="hfMemberName" /><input type="hidden" name="hfCardNo" /><input type="hidden" name="hfMobileNo" /> <br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" /><br />
        <span id="entry">
        礼品（编码或名称） <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="查找" onclick="return findItems()" />
        分值 <input type="text" id="txtPrice" size="6" />
        数量 <input type="text" id="txtQuantity" size="6" />
         <input type="button" value="加入清单" onclick="return addRow()" />
        <span style="display:none">
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <prn:TextBox ID="txtTotalAmount" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        </span></span>
        <div id="divPick"></div>
        <table id="tbItems"><tr><td>项目</td><td>规格</td><td>单价</td><td>数量</td><td></td></tr></table>
        <input type="hidden" name="hfTotalAmount" id="hfTotalAmount" />
        <input type="button" value="兑换" onclick="return saveBill('add')" />
        <a href="gift_exchange_editlist.aspx">兑换记录</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            var PICK_URL = 'get_gift_forexchange_withstock.aspx?keywords=', SPECS_ARG = '', CODE_CELL = 0, PRICE_CELL = 3, TOTAL_DIGITS = 0;
            // the item lookup: its rows (the SmartDropDownList data pages' markup) call these three
            var picked = null;
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var v = function (n) { var el = tr.querySelector('input[name=' + n + ']'); return el ? el.value : ''; };
                var c = function (i) { return tr.cells[i] ? tr.cells[i].innerText.replace(/^\s+|\s+$/g, '') : ''; };
                picked = { type: v('hfItemType'), category: v('hfItemCategory'), stockId: v('hfStockID'), code: c(CODE_CELL), name: c(CODE_CELL + 1), unit: c(CODE_CELL + 2), price: window.PRICE_CELL ? c(PRICE_CELL) : (CODE_CELL ? c(4) : '') };
                document.getElementById('txtItemName').value = picked.code + ' ' + picked.name;
                document.getElementById('txtPrice').value = picked.price;
                document.getElementById('divPick').innerHTML = '';
                var specs = document.getElementById('ddlSpecs');
                if (specs) { specs.innerHTML = '<option value="">（默认规格）</option>'; if (SPECS_ARG) loadSpecs(); }
                return false;
            }
            function findItems() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', PICK_URL + encodeURIComponent(document.getElementById('txtItemName').value), true);
                xhr.onload = function () { document.getElementById('divPick').innerHTML = pickAnswer(xhr.responseText); };
                xhr.send();
                return false;
            }
            function loadSpecs() {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=loadSpecs', true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () {
                    if (!/^\[/.test(xhr.responseText)) return;
                    var list = JSON.parse(xhr.responseText), specs = document.getElementById('ddlSpecs');
                    for (var i = 0; i < list.length; i++) specs.innerHTML += '<option value="' + list[i].specCode + '" title="' + list[i].specValue + '">' + list[i].specValue + (list[i].stockCount ? '（库存' + list[i].stockCount + '）' : '') + '</option>';
                };
                xhr.send(SPECS_ARG + '=' + encodeURIComponent(SPECS_ARG == 'masterStockID' ? picked.stockId : picked.code));
            }
            function hidden(name, value) { return '<input type="hidden" name="' + name + '" value="' + String(value).replace(/"/g, '&quot;') + '" />'; }
            // a row of the bill: the fields the page's add reads, one of each per row
            function addRow() {
                if (!picked) { showResult('请先查找并选择项目'); return false; }
                var price = document.getElementById('txtPrice').value, qty = document.getElementById('txtQuantity').value;
                var specs = document.getElementById('ddlSpecs'), opt = specs && specs.selectedIndex > 0 ? specs.options[specs.selectedIndex] : null;
                var dev = document.getElementById('txtDeviceIDs');
                var tr = document.getElementById('tbItems').insertRow(-1);
                tr.innerHTML = '<td>' + picked.code + ' ' + picked.name + (hidden('hfItemType', picked.type) + hidden('hfItemName', picked.name) + hidden('hfItemCode', picked.code) + hidden('hfUnit', picked.unit) + hidden('hfAmount', 0)) + '</td><td>' + (opt ? opt.text : '') + '</td>'
                    + '<td><input type="text" name="txtPrice" size="6" value="' + price + '" /></td><td><input type="text" name="txtQuantity" size="6" value="' + qty + '" /></td>'
                    + '<td><input type="button" value="移除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)" /></td>';
                picked = null;
                document.getElementById('txtItemName').value = ''; document.getElementById('txtQuantity').value = '';
                return false;
            }
            // posts the bill: the row amounts and the total worked out, the entry line left out
            function saveBill(act) {
                var rows = document.getElementById('tbItems').rows, total = 0;
                for (var i = 1; i < rows.length; i++) {
                    var p = parseFloat(rows[i].querySelector('input[name=txtPrice]').value) || 0, q = parseFloat(rows[i].querySelector('input[name=txtQuantity]').value) || 0;
                    rows[i].querySelector('input[name=hfAmount]').value = (p * q).toFixed(2);
                    total += p * q;
                }
                document.getElementById('hfTotalAmount').value = total.toFixed(window.TOTAL_DIGITS != null ? TOTAL_DIGITS : 2);
                var entry = document.getElementById('entry').querySelectorAll('input,select');
                for (var i = 0; i < entry.length; i++) entry[i].disabled = true;
                postAct(act);
                for (var i = 0; i < entry.length; i++) entry[i].disabled = false;
                return false;
            }
        </script>
    </form>
</body>
</html>
