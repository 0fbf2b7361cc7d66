<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.gift.gift_out"
    CodeBehind="gift_out.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>礼品出库</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        出库单号 <asp:Label ID="lblBillNo" runat="server" /><br />
        出库分类 <prn:TextBox ID="txtOutClass" runat="server" /> <asp:HiddenField ID="txtOutClass_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtOutClass')"><option value="">请选择</option><option value="02">返厂出库</option><option value="03">报损出库</option><option value="04">盘亏出库</option><option value="05">赠送出库</option><option value="99">其它出库</option></select><br />
        往来单位 <prn:TextBox ID="txtTradingObject" runat="server" /> <asp:HiddenField ID="txtTradingObject_hiddenValue" runat="server" /> 往来单位编码 <input type="text" onchange="document.getElementById('txtTradingObject_hiddenValue').value=this.value" />（返厂出库时）<br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        <span id="entry">
        项目（编码或名称） <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="查找" onclick="return findItems()" />
        单价 <prn:TextBox ID="txtPrice" runat="server" />
        数量 <prn:TextBox ID="txtQuantity" runat="server" />
         <input type="button" value="加入清单" onclick="return addRow()" />
        <span style="display:none">
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="hfUnit" runat="server" />
        <prn:TextBox ID="txtAmount" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <prn:TextBox ID="txtQuantity2" runat="server" />
        <prn:TextBox ID="txtPrice2" runat="server" />
        <prn:TextBox ID="txtPriceEditor" runat="server" />
        <prn:TextBox ID="txtQuantityEditor" runat="server" />
        </span></span>
        <div id="divPick"></div>
        <table id="tbItems"><tr><td>项目</td><td>规格</td><td>单价</td><td>数量</td><td></td></tr></table>
        <input type="hidden" name="hfTotalAmount" id="hfTotalAmount" value="0" />
        <input type="button" value="保存出库单" onclick="return saveBill('add')" />
        <a href="gift_out_editlist.aspx">出库单列表</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            var PICK_URL = 'get_gift_forstockout.aspx?keywords=', SPECS_ARG = '', CODE_CELL = 0;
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
                tr.innerHTML = '<td>' + picked.code + ' ' + picked.name + (hidden('hfItemName', picked.name) + hidden('hfItemCode', picked.code) + hidden('hfUnit', picked.unit) + hidden('hfAmount', 0)) + '</td><td>' + (opt ? opt.text : '') + '</td>'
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
