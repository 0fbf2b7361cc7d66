<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.member_managelog_editlist"
    CodeBehind="member_managelog_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>会员管理日志</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员ID" /><asp:ListItem Value="2" Text="操作员" /><asp:ListItem Value="3" Text="说明" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        截止日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"><tr><td>会员ID</td><td>姓名</td><td>原值</td><td>新值</td><td>操作人类型</td><td>操作员</td><td>门店</td><td>说明</td><td>日期</td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("MemberID") %></td><td><%# Eval("Member_Name") %></td><td><%# Eval("Old_Value") %></td><td><%# Eval("New_Value") %></td><td><%# PRINENOR.BizComponents.CommonEntities.Enums.BasicData.OperatorTypeConverter.Convert_Value_ToText(Eval("Operator_Type").ToString()) %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Shop_Name") %></td><td><%# Eval("Remark") %></td><td><%# Eval("Operate_Date", "{0:yyyy-MM-dd HH:mm}") %></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
