<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.consume.charge_group_edit"
    CodeBehind="charge_group_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目组合</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <br />组合名称 <prn:TextBox ID="txtGroupName" runat="server" />
        <br />项目（输入名称或代码后查找） <prn:TextBox ID="txtItemName" runat="server" /> <input type="button" value="查找项目" onclick="ObvaLinSmartDropDownList_OnfocusHandler(document.getElementById('txtItemName'), '../smartdropdownlist_datasrc/get_chargeitems.aspx')" />
        <div id="divItemPicker"></div>
        <table id="tbItems"><tr><td>项目</td><td>单价</td><td>数量</td><td></td></tr></table>
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        <br />备注 <prn:TextBox ID="txtRemark" runat="server" />
        <input type="button" id="btnUpdate" runat="server" value="保存" onclick="document.getElementById('divItemPicker').innerHTML='';return postAct(/[?&]rid=/i.test(location.search) ? 'update' : 'add')" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <div id="divResult"></div>
        <a href="charge_group_editlist.aspx">项目组合列表</a>
        <script type="text/javascript">
            function el(id) { return document.getElementById(id); }
            // The group's items, picked from the charge items (smartdropdownlist_datasrc/get_chargeitems.aspx).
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
                var c = tr.cells, row = el('tbItems').insertRow(-1);
                row.innerHTML = '<td>' + c[2].innerText + '<input type="hidden" name="hfItemType" value="' + tr.querySelector('[name=hfItemType]').value + '" />'
                    + '<input type="hidden" name="hfItemName" value="' + c[2].innerText + '" /><input type="hidden" name="hfItemCode" value="' + c[1].innerText + '" /><input type="hidden" name="hfUnit" value="' + c[3].innerText + '" /></td>'
                    + '<td>' + c[4].innerText + '<input type="hidden" name="hfPrice" value="' + c[4].innerText + '" /></td><td><input type="text" name="txtQuantity" value="1" /></td><td><a href="#" onclick="this.parentNode.parentNode.remove();return false;">删除</a></td>';
                el('divItemPicker').innerHTML = '';
            }
        </script>
    </form>
</body>
</html>
