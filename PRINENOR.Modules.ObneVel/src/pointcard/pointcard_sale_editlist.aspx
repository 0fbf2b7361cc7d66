<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.pointcard.pointcard_sale_editlist"
    CodeBehind="pointcard_sale_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>计次卡销售记录</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" /> <a href="pointcard_sale.aspx">售卡</a><br />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlPointCardType" runat="server" OnSelectedIndexChanged="ddlPointCardType_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlPointCards" runat="server" OnSelectedIndexChanged="ddlPointCards_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员姓名" /><asp:ListItem Value="2" Text="会员卡号" /><asp:ListItem Value="3" Text="计次卡名称" /><asp:ListItem Value="4" Text="操作员" /><asp:ListItem Value="5" Text="单号" /><asp:ListItem Value="6" Text="支付方式" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="售卡日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        日结 <asp:DropDownList ID="ddlDayAccountFlag" runat="server"><asp:ListItem Value="" Text="全部" /><asp:ListItem Value="1" Text="未结账" /><asp:ListItem Value="2" Text="已结账" /></asp:DropDownList>
        结账ID <prn:TextBox ID="txtDayAccountID" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>销售单号</th><th>单据类型</th><th>状态</th><th>卡类型</th><th>卡名称</th><th>卡生效日期</th><th>卡过期日期</th><th>销售金额</th><th>支付方式</th><th>会员卡号</th><th>会员姓名</th><th>售卡日期</th><th>操作员</th><th>门店</th><th>备注</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("BizNo")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.BillTypeConverter.Convert_Value_ToText(Eval("Bill_Type").ToString()) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.BillStatusConverter.Convert_Value_ToText(Eval("Bill_Status").ToString()) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.PointCardTypeConverter.Convert_Value_ToText(Eval("PointCard_Type").ToString()) %></td><td><%# HttpUtility.HtmlEncode(Eval("PointCard_Name")) %></td><td><%# Eval("PointCard_Begin_Date", "{0:yyyy-MM-dd}") %></td><td><%# Eval("PointCard_End_Date", "{0:yyyy-MM-dd}") %></td><td><%# Eval("Pay_Amount", "{0:F2}") %></td><td><%# HttpUtility.HtmlEncode(Eval("PayType_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("CardNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# Eval("Charge_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# HttpUtility.HtmlEncode(Eval("Operator_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Remark")) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤单原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="录入错误" Text="录入错误" /><asp:ListItem Value="会员要求" Text="会员要求" /><asp:ListItem Value="其它" Text="其它" /></asp:DropDownList>
        <input type="button" value="撤单" onclick="return listAct('CX')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
