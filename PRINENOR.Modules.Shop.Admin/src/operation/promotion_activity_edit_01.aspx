<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.operation.promotion_activity_edit_01"
    CodeBehind="promotion_activity_edit_01.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        活动类型：<asp:Label ID="lblActivityType" runat="server" /><br />
        活动名称：<prn:TextBox ID="txtActivityName" runat="server" /><br />
        打折规则：满 <prn:TextBox ID="txtOrderAmount" runat="server" /> 元 打 <prn:TextBox ID="txtDiscountRate" runat="server" /> 折
        <input type="button" id="Button1" runat="server" value="添加规则" onclick="addRule()" />
        <div id="divRules"><% foreach (var r in activityInfo.MEDZRules) { %><div>满 <%= r.Order_Amount.ToString("0.##") %> 元 打 <%= r.Discount_Rate.ToString("0.##") %> 折 <input type="hidden" name="txtAmount" value="<%= r.Order_Amount.ToString("0.##") %>" /><input type="hidden" name="txtDiscount" value="<%= r.Discount_Rate.ToString("0.##") %>" /> <a href="#" onclick="this.parentNode.parentNode.removeChild(this.parentNode); return false;">删除</a></div><% } %></div>
        活动说明：<prn:TextBox ID="txtActivityDesc" runat="server" /><br />
        活动开始时间：<prn:TextBox ID="txtActivityBeginDate" runat="server" />
        活动结束时间：<prn:TextBox ID="txtActivityEndDate" runat="server" />
        <table><tr id="trStatus" runat="server"><td>状态</td><td><asp:RadioButtonList ID="rblActivityStatus" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="启用" Selected="True" /><asp:ListItem Value="0" Text="停用" /></asp:RadioButtonList></td></tr></table>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfActivityType" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="savePage('')" />
        <script type="text/javascript">
            // a rule row: its hidden fields post as the comma-joined lists the page reads (txtAmount, txtDiscount)
            function addRule() {
                var a = document.getElementById('txtOrderAmount').value, d = document.getElementById('txtDiscountRate').value;
                var row = document.createElement('div');
                row.innerHTML = '满 ' + a + ' 元 打 ' + d + ' 折 <input type="hidden" name="txtAmount" /><input type="hidden" name="txtDiscount" /> <a href="#" onclick="this.parentNode.parentNode.removeChild(this.parentNode); return false;">删除</a>';
                row.getElementsByTagName('input')[0].value = a;
                row.getElementsByTagName('input')[1].value = d;
                document.getElementById('divRules').appendChild(row);
            }
            // add or update by whether the page holds a key (hfKey)
            function savePage(act) { var key = document.getElementById('hfKey'); return postAct(act || (key && key.value ? 'update' : 'add')); }
        </script>
    </form>
</body>
</html>
