<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.servicecard_renew_logs"
    CodeBehind="servicecard_renew_logs.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>续期记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        状态 <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="姓名" /><asp:ListItem Value="2" Text="卡号" /><asp:ListItem Value="3" Text="操作员" /><asp:ListItem Value="4" Text="UID" /><asp:ListItem Value="5" Text="项目名称" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>续期时间</th><th>续期金额</th><th>支付方式</th><th>原服务到期日期</th><th>服务续至</th><th>操作员</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Renew_Date") %></td><td><%# Eval("Renew_Amount") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Old_Service_EndDate") %></td><td><%# Eval("Service_EndDate") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤销原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="顾客退货" Text="顾客退货" /><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        <input type="button" value="撤销" onclick="return listAct('CX')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
