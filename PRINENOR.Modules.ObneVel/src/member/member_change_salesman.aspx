<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_change_salesman"
    CodeBehind="member_change_salesman.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>变更客户经理</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        原客户经理 <asp:Label ID="lblOldSalesmanName" runat="server" />
        <asp:HiddenField ID="hfOldSalesmanCode" runat="server" />
        <br />新客户经理 <asp:TextBox ID="txtSalesmanName" runat="server" />
        <asp:HiddenField ID="hfSalesmanCode" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        新客户经理代码 <input type="text" onchange="document.getElementById('hfSalesmanCode').value=this.value" />
        <input type="hidden" name="hfCardNo" value="<%= HttpUtility.HtmlAttributeEncode(Request.QueryString["cardno"]) %>" />
        <br /><input type="button" value="保存" onclick="return postAct('update')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
