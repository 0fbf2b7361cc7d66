<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.pointcard.pointcard_edit"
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
        <asp:Label ID="lblFormTitle" runat="server" />
        <br />卡类型 <asp:RadioButtonList ID="rbnCardType" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="计次卡" Selected="True" /><asp:ListItem Value="2" Text="时段卡" /></asp:RadioButtonList>
        <br />卡名称 <prn:TextBox ID="txtCardName" runat="server" />
        <table><tr id="tr_ValidTerm" runat="server"><td></td></tr></table>
        <br />有效期 <prn:TextBox ID="txtValidTermNumber" runat="server" />
        <asp:DropDownList ID="ddlValidTermUnit" runat="server"><asp:ListItem Value="月" Text="月" /><asp:ListItem Value="年" Text="年" /></asp:DropDownList>
        <br />启用规则 <asp:DropDownList ID="ddlEnableRule" runat="server"><asp:ListItem Value="1" Text="立即启用" /><asp:ListItem Value="2" Text="次月启用" /></asp:DropDownList>
        <br />服务项目（输入名称或代码后查找） <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="查找项目" onclick="ObvaLinSmartDropDownList_OnfocusHandler(document.getElementById('txtItemName'), '../smartdropdownlist_datasrc/get_chargeitems.aspx')" />
        <div id="divItemPicker"></div>
        <table id="tbItems"><tr><td>项目</td><td>原价</td><td>折后价</td><td>数量</td><td></td></tr></table>
        <input type="hidden" name="hfTotalAmount" id="hfTotalAmount" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        <br />服务次数 <prn:TextBox ID="txtSrvCount" runat="server" />
        <br />售价 <asp:Label ID="lblCardPrice" runat="server" />
        <asp:HiddenField ID="hfCardPrice" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <br />状态 <asp:RadioButtonList ID="rbnStatus" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="启用" Selected="True" /><asp:ListItem Value="2" Text="停用" /></asp:RadioButtonList>
        <input type="button" id="btnUpdate" runat="server" value="保存" onclick="document.getElementById('divItemPicker').innerHTML='';return postAct(/[?&]cardid=/i.test(location.search) ? 'update' : 'add')" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <div id="divResult"></div>
        <a href="pointcard_editlist.aspx">计次卡列表</a>
        <script type="text/javascript">
            function el(id) { return document.getElementById(id); }
            // The card's items, picked from the charge items (smartdropdownlist_datasrc/get_chargeitems.aspx).
            function ObvaLinSmartDropDownList_OnfocusHandler(input, url) {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', url + '?range=3&keywords=' + encodeURIComponent(input.value), false);
                xhr.send();
                var parts = xhr.responseText.split('|');
                el('divItemPicker').innerHTML = parts.length > 1 ? parts[1] + parts[2] : xhr.responseText;
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var c = tr.cells, row = el('tbItems').insertRow(-1), price = c[4].innerText;
                row.innerHTML = '<td>' + c[2].innerText + '<input type="hidden" name="hfItemType" value="' + tr.querySelector('[name=hfItemType]').value + '" />'
                    + '<input type="hidden" name="hfItemName" value="' + c[2].innerText + '" /><input type="hidden" name="hfItemCode" value="' + c[1].innerText + '" /><input type="hidden" name="hfUnit" value="' + c[3].innerText + '" /></td>'
                    + '<td>' + price + '<input type="hidden" name="hfPrice" value="' + price + '" /></td><td><input type="text" name="txtDiscountedPrice" value="' + price + '" onchange="recalc()" /></td>'
                    + '<td><input type="text" name="txtQuantity" value="1" onchange="recalc()" /><input type="hidden" name="hfAmount" /></td><td><a href="#" onclick="this.parentNode.parentNode.remove();recalc();return false;">删除</a></td>';
                el('divItemPicker').innerHTML = '';
                recalc();
            }
            // The card's price is the sum of its items at their discounted prices.
            function recalc() {
                var total = 0, rows = el('tbItems').rows;
                for (var i = 1; i < rows.length; i++) {
                    var a = (parseFloat(rows[i].querySelector('[name=txtDiscountedPrice]').value) || 0) * (parseFloat(rows[i].querySelector('[name=txtQuantity]').value) || 0);
                    rows[i].querySelector('[name=hfAmount]').value = a.toFixed(2);
                    total += a;
                }
                el('hfTotalAmount').value = el('hfCardPrice').value = el('lblCardPrice').innerHTML = total.toFixed(2);
            }
        </script>
    </form>
</body>
</html>
