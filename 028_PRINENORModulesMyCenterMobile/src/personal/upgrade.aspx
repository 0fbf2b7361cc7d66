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
        <asp:Repeater ID="rpMemberLevelUpgradeRules" runat="server"><ItemTemplate><div class="row"><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem.ToString() %></div></ItemTemplate></asp:Repeater>
        <input type="button" value="检测可否升级" onclick="return postAct('upgradetest')" /> <input type="button" value="升级" onclick="return postAct('upgrade')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
