<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.goods.chargeitem_donate_editlist"
    CodeBehind="chargeitem_donate_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>项目赠送单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDonateType" runat="server" OnSelectedIndexChanged="ddlDonateType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="6" Text="单号" /><asp:ListItem Value="1" Text="项目代码" /><asp:ListItem Value="2" Text="项目名称" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="会员卡号" /><asp:ListItem Value="5" Text="操作员" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="赠送日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td></td><td>赠送单号</td><td>赠送类型</td><td>代码</td><td>品名</td><td>单位</td><td>单价</td><td>数量</td><td>金额</td><td>日期</td><td>会员卡号</td><td>会员姓名</td><td>业务单号</td><td>操作员</td><td>备注</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# ShowCXIcon(Eval("MasterID").ToString(), Eval("BizNo").ToString(), Eval("Bill_Status").ToString(), Eval("Bill_Type").ToString()) %></td><td><%# Eval("BizNo") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemDonateTypeConverter.Convert_Value_ToText(Eval("Donate_Type").ToString()) %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount", "{0:F2}") %></td><td><%# Eval("Operate_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("Donate_BizNo") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤单原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="客户要求" Text="客户要求" /><asp:ListItem Value="其他" Text="其他" /></asp:DropDownList>
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <div>赠送金额合计 <%= TotalDonateAmount.ToString("F2") %></div>
        <div id="divResult"></div>
        <a href="chargeitem_donate.aspx">项目赠送</a>
    </form>
</body>
</html>
