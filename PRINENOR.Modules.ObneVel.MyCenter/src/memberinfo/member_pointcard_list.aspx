<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.mycenter.memberinfo.member_pointcard_list"
    CodeBehind="member_pointcard_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="计次卡名称" /></asp:DropDownList>
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="日期" /></asp:DropDownList>
        从<prn:TextBox ID="txtBeginDate" runat="server" />
        到<prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>计次卡编号</th><th>计次卡类型</th><th>计次卡名称</th><th>可用次数</th><th>剩余次数</th><th>卡生效日期</th><th>卡过期日期</th><th>充次日期</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("PointCard_ID") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.PointCardTypeConverter.Convert_Value_ToText(Eval("PointCard_Type").ToString()) %></td><td><%# Eval("PointCard_Name") %></td><td><%# Eval("PointCard_SrvCount") %></td><td><%# Eval("PointCard_RemainingCount") %></td><td><%# Eval("PointCard_Begin_Date") %></td><td><%# FormatExpireDate(Eval("PointCard_End_Date").ToString(), Eval("PointCard_Type").ToString()) %></td><td><%# Eval("Got_Date") %></td><td><a href="member_pointcardconsume_items.aspx?member_pointcardid=<%# Eval("RID") %>">划次记录</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
