<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.BizComponents.Member.memberinfo.member_pointbook_list"
    CodeBehind="member_pointbook_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>积分明细</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        截止日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server">
            <HeaderTemplate><table class="listTable"><tr><td>日期</td><td>发生数</td><td>发生前</td><td>发生后</td><td>操作员</td><td>门店</td><td>说明</td></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("Operate_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("This_Quantity") %></td><td><%# Eval("Pre_Quantity") %></td><td><%# Eval("After_Quantity") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Shop_Name") %></td><td><%# Eval("Remark") %></td></tr></ItemTemplate>
            <FooterTemplate></table><%= pageInfo %></FooterTemplate>
        </asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
