<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.sale.gift_exchange_editlist"
    CodeBehind="gift_exchange_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>礼品兑换单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="6" Text="单号" /><asp:ListItem Value="1" Text="礼品代码" /><asp:ListItem Value="2" Text="礼品名称" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="会员卡号" /><asp:ListItem Value="5" Text="操作员" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="兑换日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td></td><td>单号</td><td>代码</td><td>礼品</td><td>单位</td><td>分值</td><td>数量</td><td>积分</td><td>日期</td><td>会员卡号</td><td>会员姓名</td><td>操作员</td><td>备注</td></tr></HeaderTemplate><ItemTemplate><tr><td><%# ShowCXIcon(Eval("MasterID").ToString(), Eval("BizNo").ToString(), Eval("Bill_Status").ToString(), Eval("Bill_Type").ToString()) %></td><td><a href="gift_exchange_detail.aspx?masterid=<%# Eval("MasterID") %>"><%# Eval("BizNo") %></a></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price", "{0:F0}") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Amount", "{0:F0}") %></td><td><%# Eval("Operate_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        撤单原因 <asp:DropDownList ID="ddlCXReason" runat="server"><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="客户要求" Text="客户要求" /><asp:ListItem Value="其他" Text="其他" /></asp:DropDownList>
        短信通知 <asp:CheckBox ID="ckbNotify" runat="server" />
        <div id="divResult"></div>
        <a href="gift_exchange.aspx">礼品兑换</a>
    </form>
</body>
</html>
