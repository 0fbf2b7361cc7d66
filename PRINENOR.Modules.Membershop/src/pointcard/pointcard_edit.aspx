<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.pointcard.pointcard_edit"
    CodeBehind="pointcard_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>计次卡</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
         <asp:Label ID="lblFormTitle" runat="server" /><br />
        卡类型 <asp:RadioButtonList ID="rbnCardType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="自由消费卡" /><asp:ListItem Value="2" Text="包月消费卡" /></asp:RadioButtonList><br />
        卡名称 <prn:TextBox ID="txtCardName" runat="server" /><br />
        有效期 <prn:TextBox ID="txtValidTermNumber" runat="server" /> <asp:DropDownList ID="ddlValidTermUnit" runat="server"><asp:ListItem Value="月" Text="月" /><asp:ListItem Value="年" Text="年" /></asp:DropDownList><br />
        生效规则 <asp:DropDownList ID="ddlEnableRule" runat="server"><asp:ListItem Value="1" Text="立即生效" /><asp:ListItem Value="2" Text="下月初生效" /></asp:DropDownList><br />
        可用次数 <prn:TextBox ID="txtSrvCount" runat="server" /><br />
        售价 <asp:Label ID="lblCardPrice" runat="server" /> <asp:HiddenField ID="hfCardPrice" runat="server" /><br />
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        状态 <asp:RadioButtonList ID="rbnStatus" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="启用" Selected="True" /><asp:ListItem Value="2" Text="停用" /></asp:RadioButtonList><br />
        <span id="entry">
        项目编码 <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="读取" onclick="return pickByCode()" />
        原价 <input type="text" id="txtPrice" size="6" />
        卡内单价 <input type="text" id="txtDiscPrice" size="6" />
        次数 <input type="text" id="txtQuantity" size="6" />
         <input type="button" value="加入清单" onclick="return addRow()" />
        <span style="display:none">
        <table><tr id="tr_ValidTerm" runat="server"><td></td></tr></table>
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        <asp:Label ID="lblNote" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <prn:TextBox ID="txtPriceEditor" runat="server" />
        <prn:TextBox ID="txtQuantityEditor" runat="server" />
        </span></span>
        <asp:HiddenField ID="hfKey" runat="server" />
        <div id="divPick"></div>
        <table id="tbItems"><tr><td>项目</td><td>规格</td><td>卡内单价</td><td>次数</td><td></td></tr>
        <% if (cardInfo.ChargeItems != null) foreach (var it in cardInfo.ChargeItems) { %><tr><td><%= HttpUtility.HtmlEncode(it.Item_Code + " " + it.Item_Name) %><input type="hidden" name="hfItemType" value="<%= it.Item_Type %>" /><input type="hidden" name="hfItemName" value="<%= HttpUtility.HtmlAttributeEncode(it.Item_Name) %>" /><input type="hidden" name="hfItemCode" value="<%= it.Item_Code %>" /><input type="hidden" name="hfUnit" value="<%= HttpUtility.HtmlAttributeEncode(it.Unit) %>" /><input type="hidden" name="hfPrice" value="<%= it.Price %>" /><input type="hidden" name="hfAmount" value="0" /></td><td></td><td><input type="text" name="txtDiscountedPrice" size="6" value="<%= it.Discounted_Price %>" /></td><td><input type="text" name="txtQuantity" size="6" value="<%= it.Quantity %>" /></td><td><input type="button" value="移除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)" /></td></tr><% } %></table>
        <input type="hidden" name="hfTotalAmount" id="hfTotalAmount" />
        <input type="button" id="btnUpdate" runat="server" value="保存" onclick="return saveCard()" />
        
        <a href="pointcard_editlist.aspx">计次卡列表</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            var PICK_URL = '', SPECS_ARG = '', CODE_CELL = 1;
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
            // an item picked by its code (the charge item's JSON: type, category, name, unit, price)
            function pickByCode() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', '/modules/membershop/datasrc/get_chargeiteminfo_json.aspx?itemcode=' + encodeURIComponent(document.getElementById('txtItemName').value), true);
                xhr.onload = function () {
                    if (!/^\{/.test(xhr.responseText)) { showResult('没有该编码的项目'); return; }
                    var j = JSON.parse(xhr.responseText);
                    picked = { type: j.Item_Type, category: j.Category_Code, stockId: '', code: j.Item_Code, name: j.Item_Name, unit: j.Unit, price: j.Price };
                    document.getElementById('txtItemName').value = j.Item_Code + ' ' + j.Item_Name;
                    document.getElementById('txtPrice').value = j.Price;
                };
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
                tr.innerHTML = '<td>' + picked.code + ' ' + picked.name + (hidden('hfItemType', picked.type) + hidden('hfItemName', picked.name) + hidden('hfItemCode', picked.code) + hidden('hfUnit', picked.unit) + hidden('hfPrice', price) + hidden('hfAmount', 0)) + '</td><td>' + (opt ? opt.text : '') + '</td>'
                    + '<td><input type="text" name="txtDiscountedPrice" size="6" value="' + document.getElementById('txtDiscPrice').value + '" /></td><td><input type="text" name="txtQuantity" size="6" value="' + qty + '" /></td>'
                    + '<td><input type="button" value="移除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)" /></td>';
                picked = null;
                document.getElementById('txtItemName').value = ''; document.getElementById('txtQuantity').value = '';
                return false;
            }
            // posts the bill: the row amounts and the total worked out, the entry line left out
            function saveBill(act) {
                var rows = document.getElementById('tbItems').rows, total = 0;
                for (var i = 1; i < rows.length; i++) {
                    var p = parseFloat(rows[i].querySelector('input[name=txtDiscountedPrice]').value) || 0, q = parseFloat(rows[i].querySelector('input[name=txtQuantity]').value) || 0;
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
            // the card's price is its items' total at the card's prices; add saves a new card, update the one opened
            function saveCard() {
                var rows = document.getElementById('tbItems').rows, total = 0;
                for (var i = 1; i < rows.length; i++) total += (parseFloat(rows[i].querySelector('input[name=txtDiscountedPrice]').value) || 0) * (parseFloat(rows[i].querySelector('input[name=txtQuantity]').value) || 0);
                document.getElementById('hfCardPrice').value = total.toFixed(2);
                document.getElementById('lblCardPrice').innerHTML = total.toFixed(2);
                return saveBill('<%= Request.QueryString["cardid"] == null ? "add" : "update" %>');
            }
        </script>
    </form>
</body>
</html>
