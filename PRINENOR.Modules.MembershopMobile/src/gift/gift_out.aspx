<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.gift.gift_out"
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
        出库类别 <asp:DropDownList ID="ddlOutClass" runat="server" onchange="classChanged()" /><br />
        <input type="hidden" name="hfTradingObjectType" id="hfTradingObjectType" />
        往来对象 <asp:DropDownList ID="ddlTradingObject" runat="server" /> <prn:TextBox ID="txtTradingObject" runat="server" />
        <asp:HiddenField ID="txtTradingObject_hiddenValue" runat="server" /><br />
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
        备注 <prn:TextBox ID="txtRemark" runat="server" /><br />
        项目 <input type="text" id="curName" readonly="readonly" /> <input type="hidden" id="curItem" />
        单价 <prn:TextBox ID="txtPrice2" runat="server" Size="6" /> 数量 <prn:TextBox ID="txtQuantity2" runat="server" Size="4" Text="1" />
        <input type="button" value="加入" onclick="return addLine()" /><br />
        <table id="tblLines"><tr><th>项目</th><th>单价</th><th>数量</th><th>金额</th></tr></table>
        <input type="hidden" name="hfItemName" value="" />
        <input type="hidden" name="hfItemCode" value="" />
        <input type="hidden" name="hfUnit" value="" />
        <input type="hidden" name="hfPrice" value="" />
        <input type="hidden" name="txtQuantity" value="" />
        <input type="hidden" name="hfAmount" value="" />
        <input type="hidden" name="hfTotalAmount" value="" />
        <iframe src="get_giftlist_forstockout.aspx" width="100%" height="240"></iframe>
        <script type="text/javascript">
            // 列表里“选择”的项目
            function pickItem(item) {
                document.getElementById('curItem').value = JSON.stringify(item);
                document.getElementById('curName').value = item.hfItemName;
                document.getElementById('txtPrice2').value = item.hfPrice;
                document.getElementById('txtQuantity2').value = 1;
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
        <a href="gift_out_editlist.aspx">出库单</a> <a href="gift_stock_list.aspx">礼品库存</a> <a href="../default.aspx">首页</a>
        <div id="divResult"></div>
        <asp:Repeater ID="rpCategories" runat="server" Visible="false"><ItemTemplate><tr><td><%# Eval("Category_Code") %></td><td><%# Eval("Category_Name") %></td></tr></ItemTemplate></asp:Repeater>
        <prn:TextBox ID="txtPriceEditor" runat="server" Visible="false" />
        <prn:TextBox ID="txtQuantityEditor" runat="server" Visible="false" />
    </form>
</body>
</html>
