<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.salestrategy_edit"
    CodeBehind="salestrategy_edit.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>营销策略</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        策略名称 <asp:TextBox ID="txtStrategyName" runat="server" />
        策略类型 <asp:DropDownList ID="ddlBizType" runat="server" />
        限定人群 <asp:DropDownList ID="ddlLimitCustomerType" runat="server" />
        限定会员级别 <asp:Repeater ID="rpMemberLevel" runat="server"><HeaderTemplate><table><tr><td>会员级别</td></tr></HeaderTemplate><ItemTemplate><tr><td><label><input type="checkbox" name="ckbMemberLevel" value="<%# Eval("Level_Code") %>" <%# SetChecked(Eval("Level_Code").ToString()) %> /><%# Eval("Level_Name") %></label></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        有效日期 <asp:TextBox ID="txtBeginDate" runat="server" />
        至 <asp:TextBox ID="txtEndDate" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        策略说明 <textarea name="txtStrategyDesc" rows="3" cols="40"></textarea>
        <input type="button" value="保存" onclick="return postAct(document.getElementById('hfKey').value ? 'update' : 'add')" />
        <div id="divResult"></div>
        <a href="salestrategy_editlist.aspx">返回列表</a>
    </form>
</body>
</html>
