<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.servicecard_editlist"
    CodeBehind="servicecard_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>服务卡</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        状态 <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="手机号" /><asp:ListItem Value="4" Text="会员ID" /><asp:ListItem Value="5" Text="操作员" /><asp:ListItem Value="6" Text="UID" /><asp:ListItem Value="7" Text="项目名称" /><asp:ListItem Value="8" Text="门店" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        到期日期 <asp:DropDownList ID="ddlServiceExpireDate" runat="server"><asp:ListItem Value="" Text="到期日期" /></asp:DropDownList>
        到期日从 <prn:TextBox ID="txtServiceExpireBeginDate" runat="server" />
        到 <prn:TextBox ID="txtServiceExpireEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>会员姓名</th><th>商品名称</th><th>商品金额</th><th>服务期-截止日期</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Name") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Charges") %></td><td><%# Eval("Service_EndDate") %></td><td><a href="servicecard_detail.aspx?rid=<%# Eval("RID") %>">详情</a> <a href="servicecard_edit.aspx?rid=<%# Eval("RID") %>">修改</a> <a href="usercenter_servicecard_renew.aspx?rid=<%# Eval("RID") %>">续期</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="顾客退货" Text="顾客退货" /><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        续期意向 <asp:RadioButtonList ID="rblRenewIntention" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="不确定" /><asp:ListItem Value="2" Text="不续期" /><asp:ListItem Value="3" Text="续期" /></asp:RadioButtonList>
        <input type="button" value="撤销" onclick="return listAct('CX')" />
        <input type="button" value="改续期意向" onclick="var r = document.querySelector('[name=rblRenewIntention]:checked'); if (!r) { showResult('请选择续期意向'); return false; } var ids = checkedIds(); if (!ids) { showResult('请选择要操作的记录！'); return false; } doCallBack('ChangeRenewIntention|' + ids + '$' + r.value + '|' + listPage); return false;" />
        <a href="servicecard_add.aspx">添加服务卡</a> <a href="servicecard_renew_logs.aspx">续期记录</a> <a href="serviceexpire_notify_nav.aspx">到期提醒</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
