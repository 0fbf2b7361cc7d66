<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.giftshop.gift_edit"
    CodeBehind="gift_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商城礼品</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        礼品 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <input type="button" value="查找" onclick="return pickItems()" />
        <div id="divPick"></div>
        <script type="text/javascript">
            function el(id) { return document.getElementById(id); }
            function set(id, v) { if (el(id)) el(id).value = v; }
            function pickItems() {
                var x = new XMLHttpRequest();
                x.open('GET', 'get_gifts.aspx?keywords=' + encodeURIComponent(el('txtItemName').value), true);
                x.onload = function () { var p = x.responseText.split('|'); el('divPick').innerHTML = p.length > 1 ? p[1] : (p[0] == '0' ? '没有找到' : x.responseText); };
                x.send();
                return false;
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var c = tr.cells;
                set('txtItemName_hiddenValue', c[0].innerText.trim()); set('txtItemName', c[1].innerText.trim());
                set('txtCostPoints', c[2].innerText.trim());
                var x = new XMLHttpRequest();
                x.open('GET', 'gift_edit.aspx?act=getstock&itemcode=' + encodeURIComponent(c[0].innerText.trim()), true);
                x.onload = function () { set('txtItemStockCount', x.responseText); };
                x.send();
                el('divPick').innerHTML = '';
            }
        </script>

        店内库存 <prn:TextBox ID="txtItemStockCount" runat="server" />
        兑换分值 <prn:TextBox ID="txtCostPoints" runat="server" />
        库存数量 <prn:TextBox ID="txtStockCount" runat="server" />
        上架 <asp:RadioButtonList ID="rblIsReleased" runat="server" RepeatLayout="Flow"><asp:ListItem Value="1" Text="上架" Selected="True" /><asp:ListItem Value="0" Text="不上架" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <div id="divResult"></div>
        <a href="gift_editlist.aspx">返回列表</a>
    </form>
</body>
</html>
