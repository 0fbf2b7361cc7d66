<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.giftshop.gift_edit"
    CodeBehind="gift_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>积分商城礼品</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        礼品（编码或名称） <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="查找" onclick="return findGifts()" /><br />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        门店库存 <prn:TextBox ID="txtItemStockCount" runat="server" />
        兑换分值 <prn:TextBox ID="txtCostPoints" runat="server" />
        商城库存 <prn:TextBox ID="txtStockCount" runat="server" />
        发布 <asp:RadioButtonList ID="rblIsReleased" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="发布" Selected="True" /><asp:ListItem Value="0" Text="不发布" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <div id="divPick"></div>
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 0 ? "add" : "update" %>')" /> <a href="gift_editlist.aspx">商城礼品</a>
        <script type="text/javascript">
            // the gift lookup (get_gifts.aspx): its rows call these on mouse events; a pick fills the gift's code, points and the shop's stock
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var code = tr.querySelector('input[name=hfItemCode]').value;
                document.getElementById('txtItemName_hiddenValue').value = code;
                document.getElementById('txtItemName').value = code + ' ' + tr.cells[1].innerText;
                document.getElementById('txtCostPoints').value = tr.querySelector('input[name=hfCostPoints]').value;
                document.getElementById('divPick').innerHTML = '';
                var xhr = new XMLHttpRequest();
                xhr.open('GET', location.pathname + '?act=getstock&itemcode=' + encodeURIComponent(code), true);
                xhr.onload = function () { document.getElementById('txtItemStockCount').value = xhr.responseText; };
                xhr.send();
            }
            function findGifts() {
                var xhr = new XMLHttpRequest();
                xhr.open('GET', 'get_gifts.aspx?keywords=' + encodeURIComponent(document.getElementById('txtItemName').value), true);
                xhr.onload = function () { document.getElementById('divPick').innerHTML = pickAnswer(xhr.responseText); };
                xhr.send();
                return false;
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>
