<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.serviceexpire_notify_logs"
    CodeBehind="valexpire_notify_logs.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>到期提醒记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        提醒方式 <asp:DropDownList ID="ddlNotifyWay" runat="server" OnSelectedIndexChanged="ddlNotifyWay_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="" Text="提醒方式" /><asp:ListItem Value="电话" Text="电话" /><asp:ListItem Value="短信" Text="短信" /></asp:DropDownList>
        续期意向 <asp:DropDownList ID="ddlRenewIntention" runat="server" OnSelectedIndexChanged="ddlRenewIntention_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员ID" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="姓名" /><asp:ListItem Value="4" Text="手机号" /><asp:ListItem Value="5" Text="操作员" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>通知时间</th><th>会员姓名</th><th>手机号</th><th>商品名称</th><th>服务到期日期</th><th>续期意向</th><th>通知人</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Notify_Date") %></td><td><%# Eval("Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Service_EndDate") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(Eval("Customer_Intention").ToString()) %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
