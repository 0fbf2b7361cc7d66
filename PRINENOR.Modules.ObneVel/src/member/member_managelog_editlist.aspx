<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.member.member_managelog_editlist"
    CodeBehind="member_managelog_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>会员管理日志</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" /> <a href="member_editlist.aspx">会员列表</a><br />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="会员ID" /><asp:ListItem Value="2" Text="操作员" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="操作日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>操作时间</th><th>会员ID</th><th>会员姓名</th><th>修改内容</th><th>原值</th><th>新值</th><th>操作员</th><th>门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Operate_Date") %></td><td><%# HttpUtility.HtmlEncode(Eval("MemberID")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Member_Name")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.MemberKeyInfoTypeConverter.Convert_Value_ToText(Eval("Info_Type").ToString()) %></td><td><%# Eval("Info_Type").ToString() == ((int)PRINENOR.Modules.ObneVel.Core.Enums.MemberKeyInfoType.Password).ToString() ? "******" : HttpUtility.HtmlEncode(Eval("Old_Value")) %></td><td><%# Eval("Info_Type").ToString() == ((int)PRINENOR.Modules.ObneVel.Core.Enums.MemberKeyInfoType.Password).ToString() ? "******" : HttpUtility.HtmlEncode(Eval("New_Value")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Operator_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
