<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.serviceexpire_notify_bycall"
    CodeBehind="serviceexpire_notify_bycall.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>电话提醒</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="手机号" /><asp:ListItem Value="4" Text="操作员" /><asp:ListItem Value="5" Text="UID" /><asp:ListItem Value="6" Text="项目名称" /><asp:ListItem Value="7" Text="门店" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        到期日期 <asp:DropDownList ID="ddlServiceExpireDate" runat="server"><asp:ListItem Value="" Text="到期日期" /></asp:DropDownList>
        到期日从 <prn:TextBox ID="txtServiceExpireBeginDate" runat="server" />
        到 <prn:TextBox ID="txtServiceExpireEndDate" runat="server" />
        续期意向 <asp:DropDownList ID="ddlRenewIntention" runat="server" OnSelectedIndexChanged="ddlRenewIntention_SelectedIndexChanged" AutoPostBack="true" />
        提醒次数 <asp:DropDownList ID="ddlNotifyTimesOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList>
        提醒次数 <prn:TextBox ID="txtNotifyTimes" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>会员姓名</th><th>手机号</th><th>商品名称</th><th>服务到期日期</th><th>续期通知次数</th><th>最近一次通时间</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Service_EndDate") %></td><td><%# Eval("Last_Notify_Times") %></td><td><%# Eval("Last_Notify_Date") %></td><td><a href="serviceexpire_notify_bycall_register.aspx?rid=<%# Eval("RID") %>">登记电话提醒</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        续期意向 <asp:RadioButtonList ID="rblRenewIntention" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" />
        <input type="button" value="撤销" onclick="return listAct('CX')" />
        <input type="button" value="改续期意向" onclick="var r = document.querySelector('[name=rblRenewIntention]:checked'); if (!r) { showResult('请选择续期意向'); return false; } var ids = checkedIds(); if (!ids) { showResult('请选择要操作的记录！'); return false; } doCallBack('ChangeRenewIntention|' + ids + '$' + r.value + '|' + listPage); return false;" />
        <a href="serviceexpire_notify_bycall_logs.aspx">电话提醒记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
