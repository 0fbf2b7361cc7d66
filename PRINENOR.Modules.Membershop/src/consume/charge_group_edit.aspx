<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_group_edit"
    CodeBehind="charge_group_edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_group_edit</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        组套名称 <prn:TextBox ID="txtGroupName" runat="server" />
        项目编码 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <asp:HiddenField ID="txtItemName_CustomParms" runat="server" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <input type="button" id="btnUpdate" runat="server" value="添加项目" onclick="addItem()" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        规格 <asp:DropDownList ID="ddlSpecs" runat="server" />
        数量 <prn:TextBox ID="txtQuantity2" runat="server" />
        <table id="tbItems"><tr><td>项目</td><td>规格</td><td>单位</td><td>单价</td><td>数量</td><td></td></tr></table>
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" /> <a href="charge_group_editlist.aspx">项目组套</a>
        <script type="text/javascript">
            function hidden(name, value) { return '<input type="hidden" name="' + name + '" value="' + String(value).replace(/"/g, '&quot;') + '" />'; }
            // a row per item (datasrc/get_chargeiteminfo_json), its specs from act loadSpecs into the row's list
            function addItem() {
                var code = document.getElementById('txtItemName').value, xhr = new XMLHttpRequest();
                xhr.open('GET', '/modules/membershop/datasrc/get_chargeiteminfo_json.aspx?itemcode=' + encodeURIComponent(code), true);
                xhr.onload = function () {
                    var it = null; try { it = JSON.parse(xhr.responseText); } catch (e) { }
                    if (!it || !it.Item_Code) { showResult('没有该项目：' + code); return; }
                    var row = document.getElementById('tbItems').insertRow(-1);
                    row.innerHTML = '<td>' + it.Item_Name + hidden('hfItemType', it.Item_Type) + hidden('hfItemName', it.Item_Name) + hidden('hfItemCode', it.Item_Code) + hidden('hfUnit', it.Unit) + hidden('hfPrice', it.Price)
                        + '<input type="hidden" name="hfItemSpecCode" value="" /><input type="hidden" name="hfItemSpecValue" value="" /></td><td><select onchange="var r = this.parentNode.parentNode; r.querySelector(\'[name=hfItemSpecCode]\').value = this.value; r.querySelector(\'[name=hfItemSpecValue]\').value = this.value ? this.options[this.selectedIndex].text : \'\';"><option value="">-</option></select></td>'
                        + '<td>' + it.Unit + '</td><td>' + it.Price + '</td><td><input type="text" name="txtQuantity" size="4" value="' + (document.getElementById('txtQuantity2').value || 1) + '" /></td><td><input type="button" value="删除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)" /></td>';
                    var select = row.getElementsByTagName('select')[0], x2 = new XMLHttpRequest();
                    x2.open('POST', location.pathname + '?act=loadSpecs', true);
                    x2.setRequestHeader('Content-Type', 'application/x-www-form-urlencoded');
                    x2.onload = function () { var specs = []; try { specs = JSON.parse(x2.responseText); } catch (e) { } for (var i = 0; i < specs.length; i++) select.options.add(new Option(specs[i].specValue, specs[i].specCode)); };
                    x2.send('itemCode=' + encodeURIComponent(it.Item_Code));
                };
                xhr.send();
            }
        </script>
        <div id="divResult"></div>
    </form>
</body>
</html>
