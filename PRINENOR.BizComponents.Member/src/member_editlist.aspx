<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_editlist"
    CodeBehind="member_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员列表</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlMemberCreateType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMemberCreateType_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlMemberStatus" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMemberStatus_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlMemberLevel" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlMemberLevel_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlGotMemberCardFlag" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlGotMemberCardFlag_SelectedIndexChanged" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员卡号" /><asp:ListItem Value="2" Text="手机号" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="会员ID" /><asp:ListItem Value="5" Text="出生日期" /><asp:ListItem Value="6" Text="操作员" /><asp:ListItem Value="7" Text="推荐人ID" /><asp:ListItem Value="8" Text="客户经理" /><asp:ListItem Value="9" Text="办理门店" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="办卡日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        截止日期 <prn:TextBox ID="txtEndDate" runat="server" />
        账户余额 <asp:DropDownList ID="ddlAccountBalanceOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList><prn:TextBox ID="txtAccountBalance" runat="server" />
        积分 <asp:DropDownList ID="ddlPointOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList><prn:TextBox ID="txtPoints" runat="server" />
        累计消费 <asp:DropDownList ID="ddlTotalConsumeAmountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList><prn:TextBox ID="txtTotalConsumeAmount" runat="server" />
        累计充值 <asp:DropDownList ID="ddlTotalChargeAmountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList><prn:TextBox ID="txtTotalChargeAmount" runat="server" />
        累计充次 <asp:DropDownList ID="ddlTotalPointCardChargeAmountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList><prn:TextBox ID="txtTotalPointCardChargeAmount" runat="server" />
        充值次数 <asp:DropDownList ID="ddlTotalChargeCountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList><prn:TextBox ID="txtTotalChargeCount" runat="server" />
        消费次数 <asp:DropDownList ID="ddlTotalConsumeCountOperator" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="=" Text="=" /><asp:ListItem Value="&gt;" Text="&gt;" /><asp:ListItem Value="&lt;" Text="&lt;" /><asp:ListItem Value="&gt;=" Text="&gt;=" /><asp:ListItem Value="&lt;=" Text="&lt;=" /><asp:ListItem Value="&lt;&gt;" Text="&lt;&gt;" /></asp:DropDownList><prn:TextBox ID="txtTotalConsumeCount" runat="server" />
        <asp:DropDownList ID="ddlOrderBy" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged"><asp:ListItem Value="RID|DESC" Text="按办卡先后（新→旧）" /><asp:ListItem Value="RID|ASC" Text="按办卡先后（旧→新）" /><asp:ListItem Value="Account_Balance|DESC" Text="按账户余额" /><asp:ListItem Value="Account_Points|DESC" Text="按积分" /><asp:ListItem Value="Total_Consume_Amount|DESC" Text="按累计消费" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div>共 <%= RdCnt %> 位会员，账户余额合计 <%= TotalAccountBalance.ToString("F2") %></div>
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server" OnItemDataBound="myRepeater_ItemDataBound">
            <HeaderTemplate><table class="listTable"><tr><td>会员ID</td><td>姓名</td><td>卡号</td><td>手机号</td><td>级别</td><td>余额</td><td>积分</td><td>状态</td><%# ShowExtendColumnHeaders() %><td>办卡日期</td><td>操作</td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("MemberID") %></td><td><a href="detail.aspx?memberid=<%# Eval("MemberID") %>"><%# Eval("Member_Name") %></a></td><td><%# Eval("CardNo") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Level_Name") %></td><td><%# Eval("Account_Balance", "{0:F2}") %></td><td><%# Eval("Account_Points") %></td><td><%# PRINENOR.BizComponents.Member.Entities.Enums.MemberStatusConverter.Convert_Value_ToText(Eval("Status").ToString(), true) %></td><asp:Literal ID="ltExtendColumns" runat="server" /><td><%# Eval("Create_Date", "{0:yyyy-MM-dd}") %></td>
                <td><a href="member_modify.aspx?memberid=<%# Eval("MemberID") %>">修改</a> <a href="member_upgrade.aspx?memberid=<%# Eval("MemberID") %>">升级</a> <a href="changeLevel.aspx?memberid=<%# Eval("MemberID") %>&levelcode=<%# Eval("Level_Code") %>">调级</a> <a href="member_freeze.aspx?memberid=<%# Eval("MemberID") %>">挂失</a> <a href="member_unfreeze.aspx?memberid=<%# Eval("MemberID") %>">解挂</a> <a href="member_modify.aspx?memberid=<%# Eval("MemberID") %>">上传照片</a> <a href="member_reset_password.aspx?memberid=<%# Eval("MemberID") %>">重置密码</a> <a href="member_getcard.aspx?memberid=<%# Eval("MemberID") %>">领卡</a> <a href="member_change_cardno.aspx?memberid=<%# Eval("MemberID") %>&cardno=<%# HttpUtility.UrlEncode(Eval("CardNo").ToString()) %>">换卡</a> <a href="change_salesman.aspx?memberid=<%# Eval("MemberID") %>&cardno=<%# HttpUtility.UrlEncode(Eval("CardNo").ToString()) %>">变更客户经理</a> <a href="member_change_introducer.aspx?memberid=<%# Eval("MemberID") %>">变更推荐人</a> <a href="member_account_correct.aspx?memberid=<%# Eval("MemberID") %>">账户校正</a> <a href="member_relationship_tree.aspx?memberid=<%# Eval("MemberID") %>">关系树</a></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="member_register.aspx">新会员登记</a> <a href="member_import.aspx">会员导入</a> <a href="member_upgradelog_list.aspx">升级记录</a> <a href="member_gotcardlog_list.aspx">领卡记录</a> <a href="member_managelog_editlist.aspx">会员管理日志</a>
    </form>
</body>
</html>
