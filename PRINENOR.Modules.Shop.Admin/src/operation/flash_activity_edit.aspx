<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.operation.flash_activity_edit"
    CodeBehind="flash_activity_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        活动名称：<prn:TextBox ID="txtActivityName" runat="server" /><br />
        抢购商品（名称或输入码）：<prn:TextBox ID="txtProduct" runat="server" /> <input type="button" value="查找" onclick="return pickProducts()" />
        <div id="divPick"></div>
        <asp:HiddenField ID="txtProduct_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtProduct_CustomParms" runat="server" />
        <br />开售数量：<prn:TextBox ID="txtTotalQuantity" runat="server" />
        抢购价格：<prn:TextBox ID="txtPrice" runat="server" />
        单人限购数量：<prn:TextBox ID="txtLimitQuantity" runat="server" /><br />
        活动说明：<prn:TextBox ID="txtActivityDesc" runat="server" /><br />
        开抢时间：<prn:TextBox ID="txtActivityBeginDate" runat="server" />
        结束时间：<prn:TextBox ID="txtActivityEndDate" runat="server" />
        <table><tr id="trStatus" runat="server"><td>状态</td><td><asp:RadioButtonList ID="rblActivityStatus" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="启用" Selected="True" /><asp:ListItem Value="0" Text="停用" /></asp:RadioButtonList></td></tr></table>
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="savePage('')" /> <a href="flashsale_activity_editlist.aspx">返回列表</a>
        <div id="divResult"></div>
        <script type="text/javascript">
            // add or update by whether the page holds a key (hfKey)
            function savePage(act) { var key = document.getElementById('hfKey'); return postAct(act || (key && key.value ? 'update' : 'add')); }
            // the products to pick from (?act=getProduct): its rows call these on mouse events; a pick fills the product and its ID
            function pickProducts() {
                var x = new XMLHttpRequest();
                x.open('GET', location.pathname + '?act=getProduct&keywords=' + encodeURIComponent(document.getElementById('txtProduct').value), true);
                x.onload = function () { var p = x.responseText.split('|'); document.getElementById('divPick').innerHTML = p[0] == '0' ? '没有找到' : p[1] + p[2]; };
                x.send();
                return false;
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                document.getElementById('txtProduct_hiddenValue').value = tr.querySelector('input[name=hfProductID]').value;
                document.getElementById('txtProduct').value = tr.cells[1].innerText.replace(/^\s+|\s+$/g, '');
                document.getElementById('divPick').innerHTML = '';
            }
        </script>
    </form>
</body>
</html>
