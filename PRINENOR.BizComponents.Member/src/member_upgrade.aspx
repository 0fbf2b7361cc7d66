<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_upgrade"
    CodeBehind="member_upgrade.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员升级</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        会员ID <%= HttpUtility.HtmlEncode(Request.QueryString["memberid"]) %>
        <asp:Repeater ID="rpMemberLevelUpgradeRules" runat="server"><HeaderTemplate><table><tr><td>升级到级别</td><td>累计充值</td><td>累计消费</td><td>累计充次</td><td>条件关系</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Level_Code") %></td><td><%# Eval("Rule_Min_Charge_Amount") %></td><td><%# Eval("Rule_Min_Consume_Amount") %></td><td><%# Eval("Rule_Min_PointCardCharge_Amount") %></td><td><%# Eval("Rules_LogicalRelationship") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <asp:CheckBox ID="ckbNotify" runat="server" Text="短信通知会员" />
        <input type="hidden" id="hfMemberID" name="hfMemberID" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["memberid"]) %>" />
        <input type="button" value="升级测试" onclick="return postAct('upgradetest')" />
        <input type="button" value="升级" onclick="return postAct('upgrade')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
