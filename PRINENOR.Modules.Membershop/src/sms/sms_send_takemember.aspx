<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.sms_send_takemember"
    CodeBehind="sms_send_takemember.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>sms_send_takemember</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        会员状态 <asp:DropDownList ID="ddlMemberStatus" runat="server" OnSelectedIndexChanged="ddlMemberStatus_SelectedIndexChanged" AutoPostBack="true" />
        会员级别 <asp:DropDownList ID="ddlMemberLevel" runat="server" OnSelectedIndexChanged="ddlMemberLevel_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员卡号" /><asp:ListItem Value="2" Text="手机号" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="会员ID" /><asp:ListItem Value="5" Text="出生日期" /><asp:ListItem Value="6" Text="操作员" /><asp:ListItem Value="7" Text="推荐人ID" /><asp:ListItem Value="8" Text="客户经理" /><asp:ListItem Value="9" Text="办理门店" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        账户余额 <asp:DropDownList ID="ddlAccountBalanceOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /></asp:DropDownList>
        账户余额 <prn:TextBox ID="txtAccountBalance" runat="server" />
        积分 <asp:DropDownList ID="ddlPointOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /></asp:DropDownList>
        积分 <prn:TextBox ID="txtPoints" runat="server" />
        累计消费 <asp:DropDownList ID="ddlTotalConsumeAmountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /></asp:DropDownList>
        <prn:TextBox ID="txtTotalConsumeAmount" runat="server" />
        累计充值 <asp:DropDownList ID="ddlTotalChargeAmountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /></asp:DropDownList>
        <prn:TextBox ID="txtTotalChargeAmount" runat="server" />
        累计充次 <asp:DropDownList ID="ddlTotalPointCardChargeAmountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /></asp:DropDownList>
        <prn:TextBox ID="txtTotalPointCardChargeAmount" runat="server" />
        充值次数 <asp:DropDownList ID="ddlTotalChargeCountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /></asp:DropDownList>
        <prn:TextBox ID="txtTotalChargeCount" runat="server" />
        消费次数 <asp:DropDownList ID="ddlTotalConsumeCountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="$" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;$" Text="&gt;=" /><asp:ListItem Value="&lt;$" Text="&lt;=" /></asp:DropDownList>
        <prn:TextBox ID="txtTotalConsumeCount" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>会员ID</th><th>会员姓名</th><th>性别</th><th>手机号</th><th>会员卡号</th><th>会员级别</th><th>账户余额</th><th>账户积分</th><th>办卡日期</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("MemberID") %>" /></td><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Sex") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Level_Name") %></td><td><%# Eval("Account_Balance") %></td><td><%# Eval("Account_Points") %></td><td><%# Eval("Create_Date") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        选取方式 <asp:RadioButtonList ID="rbnTakeOption" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="选中的会员" Selected="True" /><asp:ListItem Value="2" Text="查询到的全部会员" /></asp:RadioButtonList>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfOrderBy" runat="server" />
        <asp:HiddenField ID="hfSQLCondition" runat="server" />
        <asp:HiddenField ID="hfMemberIDStorage" runat="server" />
        <input type="button" value="添加到发送名单" onclick="document.getElementById('hfMemberIDStorage').value = checkedIds(); return postAct('add')" /> <a href="sms_send.aspx">发送短信</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
