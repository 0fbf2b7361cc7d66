<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.saleactivity_config_setdonateamountrule"
    CodeBehind="SaleActivity_Config_SetDonateAmountRule.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>充值赠送规则</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <table><tr id="trEditResult" runat="server"><td></td></tr></table>
        <asp:Literal ID="litEditResult" runat="server" />
        活动类型 <asp:Label ID="lblBizType" runat="server" />
        活动 <asp:Label ID="lblStrategyName" runat="server" /><br />
        规则 <asp:RadioButtonList ID="rbnEnableRule" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="启用" /><asp:ListItem Value="0" Text="不启用" /></asp:RadioButtonList><br />
        <span id="entry">满（金额） <prn:TextBox ID="txtCharges" runat="server" />
        赠送金额 <prn:TextBox ID="txtDonateAmount" runat="server" /></span>
        <table id="tbRules"><tr><td>满（金额）</td><td>赠送金额</td><td></td></tr>
        <% if (!string.IsNullOrEmpty(activityCode)) foreach (var r in activity.GetDonateAmountRules(activityCode)) { %><tr><td><input type="text" name="txtChargeAmount" value="<%= r.Charges %>" /></td><td><input type="text" name="txtDonateAmount" value="<%= r.Donate_Amount %>" /></td><td><input type="button" value="移除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)" /></td></tr><% } %>
        </table>
        <input type="button" id="Button1" runat="server" value="加入规则" onclick="return addRule()" />
        <input type="button" id="btnUpdate" runat="server" value="保存" onclick="return saveRules()" />
        <asp:Label ID="lblNote" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <script type="text/javascript">
            // a rule row: the amounts the page's update reads, one of each per row
            function addRule() {
                var c = document.getElementById('txtCharges'), d = document.getElementById('txtDonateAmount');
                var tr = document.getElementById('tbRules').insertRow(-1);
                tr.innerHTML = '<td><input type="text" name="txtChargeAmount" value="' + c.value + '" /></td><td><input type="text" name="txtDonateAmount" value="' + d.value + '" /></td><td><input type="button" value="移除" onclick="this.parentNode.parentNode.parentNode.removeChild(this.parentNode.parentNode)" /></td>';
                c.value = ''; d.value = '';
                return false;
            }
            function saveRules() {
                var entry = document.getElementById('entry').querySelectorAll('input');
                for (var i = 0; i < entry.length; i++) entry[i].disabled = true;
                postAct('update');
                for (var i = 0; i < entry.length; i++) entry[i].disabled = false;
                return false;
            }
        </script>
        <a href="saleactivity_config_nav.aspx?activitycode=<%= Request.QueryString["activitycode"] %>">返回</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
