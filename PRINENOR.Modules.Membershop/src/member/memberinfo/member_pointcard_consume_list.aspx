<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.member.memberinfo.member_pointcard_consume_list"
    CodeBehind="member_pointcard_consume_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>member_pointcard_consume_list</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div id="searchBar" runat="server"></div>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>单号</th><th>日期</th><th>计次卡</th><th>划次数量</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Charge_ID") %>" /></td><td><%# Eval("BizNo") %></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("PointCard_ConsumeQuantity") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
