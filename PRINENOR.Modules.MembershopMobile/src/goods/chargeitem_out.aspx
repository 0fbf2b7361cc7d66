<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.goods.chargeitem_out"
    CodeBehind="chargeitem_out.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品出库</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        出库类别 <asp:DropDownList ID="ddlOutClass" runat="server" onchange="classChanged()" /><br />
        <input type="hidden" name="hfTradingObjectType" id="hfTradingObjectType" />
        往来对象 <select name="ddlTradingObject" id="ddlTradingObject"></select> <input type="text" name="txtTradingObject" id="txtTradingObject" />
        <input type="hidden" name="txtTradingObject_hiddenValue" id="txtTradingObject_hiddenValue" /><br />
        <input type="hidden" name="hfOutClassName" id="hfOutClassName" />
        <script type="text/javascript">
            // 类别的值为“类别代码|往来对象类型”：供应商(1)、门店(2)、员工(5) 从 ../datasrc 列出，其它填名称
            function classChanged() {
                var dd = document.getElementById('ddlOutClass'), obj = document.getElementById('ddlTradingObject');
                if (!dd || dd.selectedIndex < 0) return;
                var t = dd.value.split('|')[1], src = { '1': 'get_suppliers.json.aspx', '2': 'get_shops.json.aspx', '5': 'get_employees_json.aspx' }[t];
                document.getElementById('hfTradingObjectType').value = t;
                document.getElementById('hfOutClassName').value = dd.options[dd.selectedIndex].text;
                obj.innerHTML = '';
                if (!src) return;
                var xhr = new XMLHttpRequest();
                xhr.open('GET', '../datasrc/' + src, true);
                xhr.onload = function () {
                    var rows = JSON.parse(xhr.responseText).rows;
                    for (var i = 0; i < rows.length; i++) obj.options.add(new Option(rows[i].name, rows[i].code));
                };
                xhr.send();
            }
            window.addEventListener('load', classChanged);
        </script>
        备注 <input type="text" name="txtRemark" /><br />
        项目 <input type="text" id="curName" readonly="readonly" /> <input type="hidden" id="curItem" />
        规格 <select id="ddlSpecs" onchange="specChanged()"></select>
        单价 <input type="text" id="txtPrice2" size="6" /> 数量 <input type="text" id="txtQuantity2" size="4" value="1" />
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
        <input type="hidden" name="txtQuantity" value="" />
        <input type="hidden" name="hfAmount" value="" />
        <input type="hidden" name="hfTotalAmount" value="" />
        <iframe src="get_chargeitemlist_forstockout.aspx" width="100%" height="240"></iframe>
        <script type="text/javascript">
            // 列表里“选择”的项目
            function pickItem(item) {
                document.getElementById('curItem').value = JSON.stringify(item);
                document.getElementById('curName').value = item.hfItemName;
                document.getElementById('txtPrice2').value = item.hfPrice;
                document.getElementById('txtQuantity2').value = 1;
                var specs = document.getElementById('ddlSpecs');
                specs.innerHTML = '';
                ask('loadSpecs', 'masterStockID=' + item.stockID, function (r) {
                    if (!r) return;
                    var list = JSON.parse(r);
                    specs.options.add(new Option('', ''));
                    for (var i = 0; i < list.length; i++) specs.options.add(new Option(list[i].specValue, list[i].specCode));
                });
            }
            // 页面的其它 act：商品的规格（loadSpecs）、规格的价格（getItemPrice）
            function ask(act, body, done) {
                var xhr = new XMLHttpRequest();
                xhr.open('POST', location.pathname + '?act=' + act, true);
                xhr.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                xhr.onload = function () { done(xhr.responseText); };
                xhr.send(body);
            }
            function specChanged() {
                var specs = document.getElementById('ddlSpecs'), item = JSON.parse(document.getElementById('curItem').value);
                item.hfItemSpecCode = specs.value;
                item.hfItemSpecValue = specs.value ? specs.options[specs.selectedIndex].text : '';
                document.getElementById('curItem').value = JSON.stringify(item);
                if (specs.value) ask('getItemPrice', 'itemSpecCode=' + encodeURIComponent(specs.value), function (r) { document.getElementById('txtPrice2').value = r; });
            }
            // 把当前项目加入本单：各字段的值逗号相连
            function addLine() {
                var item = document.getElementById('curItem').value, q = parseFloat(document.getElementById('txtQuantity2').value), p = parseFloat(document.getElementById('txtPrice2').value);
                if (!item) { showResult('请先在下面的列表里选择项目'); return false; }
                item = JSON.parse(item);
                item.hfPrice = item.hfFinalPrice = p; item.txtQuantity = q; item.hfAmount = (p * q).toFixed(2);
                var first = !document.getElementsByName('hfItemCode')[0].value;
                for (var k in item) { var el = document.getElementsByName(k)[0]; if (el) el.value = first ? item[k] : el.value + ',' + item[k]; }
                var total = 0, amounts = document.getElementsByName('hfAmount')[0].value.split(',');
                for (var i = 0; i < amounts.length; i++) total += parseFloat(amounts[i]);
                var names = 'hfTotalAmount'.split(',');
                for (var i = 0; i < names.length; i++) if (names[i]) document.getElementsByName(names[i])[0].value = total.toFixed(2);
                document.getElementById('tblLines').insertRow(-1).innerHTML = '<td>' + item.hfItemName + '</td><td>' + p + '</td><td>' + q + '</td><td>' + item.hfAmount + '</td>';
                return false;
            }
        </script>
        <input type="button" value="出库" onclick="return postAct('add')" />
        <a href="chargeitem_out_editlist.aspx">出库单</a> <a href="chargeitem_stock_list.aspx">商品库存</a> <a href="../default.aspx">首页</a>
        <div id="divResult"></div>
        <asp:Repeater ID="rpCategories" runat="server" Visible="false"><ItemTemplate><tr><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td></tr></ItemTemplate></asp:Repeater>
    </form>
</body>
</html>
