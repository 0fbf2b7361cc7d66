<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.memberinfo.member_chargeitem_list"
    CodeBehind="member_chargeitem_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>会员消费项目</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        只看可用的 <asp:CheckBox ID="ckbViewAvaiable" runat="server" OnCheckedChanged="ckbViewAvaiable_CheckedChanged" AutoPostBack="true" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>类型</th><th>代码</th><th>品名</th><th>单位</th><th>数量</th><th>已用数量</th><th>过期日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(Eval("Item_Type").ToString()) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Unit")) %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Consumed_Quantity") %></td><td><%# Eval("Expire_Date") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
