<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MyCenterMobile.personal.upgrade"
    CodeBehind="upgrade.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员升级</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMemberLevelUpgradeRules" runat="server"><HeaderTemplate><table><tr><th>会员级别</th><th>累计充值满</th><th>累计消费满</th><th>累计计次卡充值满</th><th>条件关系</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Level_Name") %></td><td><%# Eval("Rule_Min_Charge_Amount", "{0:F2}") %></td><td><%# Eval("Rule_Min_Consume_Amount", "{0:F2}") %></td><td><%# Eval("Rule_Min_PointCardCharge_Amount", "{0:F2}") %></td><td><%# Eval("Rules_LogicalRelationship").ToString() == "1" ? "并且" : "或者" %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <input type="button" value="检测可否升级" onclick="return postAct('upgradetest')" /> <input type="button" value="升级" onclick="return postAct('upgrade')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
