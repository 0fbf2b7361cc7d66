<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.salestrategy_config_setdonateamountrule"
    CodeBehind="salestrategy_config_setdonateamountrule.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>充值送金额</title>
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
        充值金额 <prn:TextBox ID="txtCharges" runat="server" />
        赠送金额 <prn:TextBox ID="txtDonateAmount" runat="server" />
        <input type="button" id="Button1" runat="server" value="添加规则" onclick="return addRule()" />
        <input type="button" id="btnUpdate" runat="server" value="保存" onclick="return saveRules()" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <table id="tbRules"><tr><td>充值金额</td><td>赠送金额</td><td></td></tr>
        <% if (!string.IsNullOrEmpty(strategyCode)) foreach (var r in strategy.GetDonateAmountRules(strategyCode)) { %><tr><td><input type="text" name="txtChargeAmount" value="<%= r.Charges %>" readonly="readonly" /></td><td><input type="text" name="txtDonateAmount" value="<%= r.Donate_Amount %>" readonly="readonly" /></td><td><a href="#" onclick="return delRule(this)">删除</a></td></tr><% } %>
        </table>
        <div id="divResult"></div>
        <a href="salestrategy_config_nav.aspx?strategycode=<%= HttpUtility.UrlEncode(strategyCode) %>">返回策略配置</a>
        <script type="text/javascript">
            // The rules as the page reads them: one row of inputs a rule, under the names the code reads.
            var ruleEntry = ['txtCharges','txtDonateAmount'];
            function addRule() {
                var tr = document.getElementById('tbRules').insertRow(-1);
                tr.innerHTML = '<td><input type="text" name="txtChargeAmount" value="' + document.getElementById('txtCharges').value + '" readonly="readonly" /></td>' + '<td><input type="text" name="txtDonateAmount" value="' + document.getElementById('txtDonateAmount').value + '" readonly="readonly" /></td>' + '<td><a href="#" onclick="return delRule(this)">删除</a></td>';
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
