<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_discountsetting_memberlevel"
    CodeBehind="chargeitem_discountsetting_memberlevel.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员级别折扣</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        项目 <asp:Label ID="lblItemName" runat="server" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><td>会员级别</td><td>折扣</td><td>会员价</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Level_Name") %><input type="hidden" name="hfMemberLevelCode" value="<%# Eval("Level_Code") %>" /></td><td><input type="text" name="txtDiscount" value="<%# GetDiscount(Eval("Level_Code").ToString()) %>" /></td><td><input type="text" name="txtPrice" value="<%# GetPrice(Eval("Level_Code").ToString()) %>" /></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfKey" runat="server" />
        <asp:HiddenField ID="hfItemPrice" runat="server" />
        <input type="button" value="保存" onclick="return postAct('update')" /> <input type="button" value="清除折扣" onclick="return postAct('clear')" /> <a href="chargeitem_discountsetting_itemlist.aspx">项目列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
