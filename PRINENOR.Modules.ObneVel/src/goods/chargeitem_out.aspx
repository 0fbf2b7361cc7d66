<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.goods.chargeitem_out"
    CodeBehind="chargeitem_out.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商品出库</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        单号 <asp:Label ID="lblBillNo" runat="server" />
        出库分类 <prn:TextBox ID="txtOutClass" runat="server" />
        <asp:HiddenField ID="txtOutClass_hiddenValue" runat="server" /> <select onchange="pickInto(this, 'txtOutClass')"><option value=""></option><option value="02">返厂出库</option><option value="03">报损出库</option><option value="04">盘亏出库</option><option value="05">赠送出库</option><option value="99">其它出库</option></select>
        收货对象 <prn:TextBox ID="txtSupplier" runat="server" />
        <asp:HiddenField ID="txtSupplier_hiddenValue" runat="server" /> 供应商 <select onchange="pickInto(this, 'txtSupplier')"><option value=""></option><% foreach (System.Data.DataRow r in new PRINENOR.Modules.ObneVel.Core.Business.Goods.Supplier().GetDataList("Status='1'", "Supplier_Code ASC").Rows) { %><option value="<%= r["Supplier_Code"] %>"><%= r["Supplier_Name"] %></option><% } %></select>
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        项目 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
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
                x.open('GET', 'get_chargeitem_forstockout.aspx?keywords=' + encodeURIComponent(el('txtItemName').value), true);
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
                var c = tr.cells, carry = ['hfItemType','hfItemCategory'];
                for (var i = 0; i < carry.length; i++) { var h = tr.querySelector('[name=' + carry[i] + ']'); set(carry[i], h ? h.value : ''); }
                set('txtItemName_hiddenValue', c[1].innerText.trim()); set('txtItemName', c[2].innerText.trim()); set('hfUnit', c[3].innerText.trim()); set('txtPrice', c[4].innerText.trim());
                el('divPick').innerHTML = '';
            }
            function addLine() {
                var code = el('txtItemName_hiddenValue').value, price = el('txtPrice') ? el('txtPrice').value : '0', qty = el('txtQuantity').value;
                if (!code) { showResult('请先查找并选择项目'); return false; }
                var amount = (parseFloat(price) || 0) * (parseFloat(qty) || 0), carry = ['hfItemType','hfItemCategory'], hidden = '';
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
                var entry = ['txtItemName','txtItemName_hiddenValue','hfUnit','hfItemType','hfItemCategory','txtPrice','txtQuantity','txtAmount','txtPrice2','txtQuantity2'];
                for (var i = 0; i < entry.length; i++) if (el(entry[i])) el(entry[i]).disabled = true;
                postAct(act || 'add');
                for (var i = 0; i < entry.length; i++) if (el(entry[i])) el(entry[i]).disabled = false;
                return false;
            }
        </script>

        <asp:HiddenField ID="hfUnit" runat="server" />
        <asp:HiddenField ID="hfItemType" runat="server" />
        <asp:HiddenField ID="hfItemCategory" runat="server" />
        单价 <prn:TextBox ID="txtPrice" runat="server" />
        数量 <prn:TextBox ID="txtQuantity" runat="server" />
        金额 <prn:TextBox ID="txtAmount" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return saveBill('add')" />
        <div id="divResult"></div>
        <a href="chargeitem_out_editlist.aspx">出库单</a>
    </form>
</body>
</html>
