<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.salestrategy_config_setdonategiftrule"
    CodeBehind="salestrategy_config_setdonategiftrule.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>送礼品</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        业务类型 <asp:Label ID="lblBizType" runat="server" />
        策略 <asp:Label ID="lblStrategyName" runat="server" />
        启用规则 <asp:RadioButtonList ID="rbnEnableRule" runat="server" RepeatLayout="Flow"><asp:ListItem Value="1" Text="启用" /><asp:ListItem Value="0" Text="不启用" /></asp:RadioButtonList>
        金额 <prn:TextBox ID="txtCharges" runat="server" />
        礼品 <prn:TextBox ID="txtItemName" runat="server" />
        <asp:HiddenField ID="txtItemName_hiddenValue" runat="server" />
        <input type="button" id="btnUpdate" runat="server" value="保存" onclick="return saveRules()" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        单位 <input type="text" id="ruleUnit" readonly="readonly" /> 数量 <input type="text" id="ruleQty" value="1" /> <input type="button" value="添加规则" onclick="return addRule()" />
        <input type="button" value="查找" onclick="return pickItems()" />
        <div id="divPick"></div>
        <script type="text/javascript">
            function el(id) { return document.getElementById(id); }
            function set(id, v) { if (el(id)) el(id).value = v; }
            function pickItems() {
                var x = new XMLHttpRequest();
                x.open('GET', '/modules/member/smartdropdownlist_datasrc/get_gifts.aspx?keywords=' + encodeURIComponent(el('txtItemName').value), true);
                x.onload = function () { var p = x.responseText.split('|'); el('divPick').innerHTML = p.length > 1 ? p[1] : (p[0] == '0' ? '没有找到' : x.responseText); };
                x.send();
                return false;
            }
            function ObvaLinSmartDropDownList_DataItem_MouseOverHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseOutHandler(tr) { }
            function ObvaLinSmartDropDownList_DataItem_MouseDownHandler(tr) {
                var c = tr.cells;
                set('txtItemName_hiddenValue', c[0].innerText.trim()); set('txtItemName', c[1].innerText.trim()); set('ruleUnit', c[2].innerText.trim());
                el('divPick').innerHTML = '';
            }
        </script>
        <table id="tbRules"><tr><td>金额</td><td>礼品</td><td>代码</td><td>单位</td><td>数量</td><td></td></tr>
        <% if (!string.IsNullOrEmpty(strategyCode)) foreach (var r in strategy.GetDonateGiftRules(strategyCode)) { %><tr><td><input type="text" name="txtChargeAmount" value="<%= r.Charges %>" readonly="readonly" /></td><td><input type="text" name="hfItemName" value="<%= r.Item_Name %>" readonly="readonly" /></td><td><input type="text" name="hfItemCode" value="<%= r.Item_Code %>" readonly="readonly" /></td><td><input type="text" name="hfUnit" value="<%= r.Unit %>" readonly="readonly" /></td><td><input type="text" name="txtQuantity" value="<%= r.Quantity %>" readonly="readonly" /></td><td><a href="#" onclick="return delRule(this)">删除</a></td></tr><% } %>
        </table>
        <div id="divResult"></div>
        <a href="salestrategy_config_nav.aspx?strategycode=<%= HttpUtility.UrlEncode(strategyCode) %>">返回策略配置</a>
        <script type="text/javascript">
            // The rules as the page reads them: one row of inputs a rule, under the names the code reads.
            var ruleEntry = ['txtCharges','txtItemName','txtItemName_hiddenValue','ruleUnit','ruleQty'];
            function addRule() {
                var tr = document.getElementById('tbRules').insertRow(-1);
                tr.innerHTML = '<td><input type="text" name="txtChargeAmount" value="' + document.getElementById('txtCharges').value + '" readonly="readonly" /></td>' + '<td><input type="text" name="hfItemName" value="' + document.getElementById('txtItemName').value + '" readonly="readonly" /></td>' + '<td><input type="text" name="hfItemCode" value="' + document.getElementById('txtItemName_hiddenValue').value + '" readonly="readonly" /></td>' + '<td><input type="text" name="hfUnit" value="' + document.getElementById('ruleUnit').value + '" readonly="readonly" /></td>' + '<td><input type="text" name="txtQuantity" value="' + document.getElementById('ruleQty').value + '" readonly="readonly" /></td>' + '<td><a href="#" onclick="return delRule(this)">删除</a></td>';
                return false;
            }
            function delRule(a) { var tr = a.parentNode.parentNode; tr.parentNode.removeChild(tr); return false; }
            function saveRules() {
                for (var i = 0; i < ruleEntry.length; i++) document.getElementById(ruleEntry[i]).disabled = true;
                postAct('update');
                for (var i = 0; i < ruleEntry.length; i++) document.getElementById(ruleEntry[i]).disabled = false;
                return false;
            }
        </script>
    </form>
</body>
</html>
