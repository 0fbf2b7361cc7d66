<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.customer.debt_editlist"
    CodeBehind="debt_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>挂账单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        是否已结账 <asp:DropDownList ID="ddlIsRepaied" runat="server" OnSelectedIndexChanged="ddlIsRepaied_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="挂账人姓名" /><asp:ListItem Value="2" Text="手机号" /><asp:ListItem Value="3" Text="消费单号" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="挂账日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><td></td><td>消费单号</td><td>姓名</td><td>手机号</td><td>挂账金额</td><td>挂账时间</td><td>挂账操作员</td><td>是否已结账</td><td>结账时间</td><td>结账操作员</td><td></td></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Consume_BizNo") %></td><td><%# Eval("Customer_Name") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Consume_Amount", "{0:F2}") %></td><td><%# Eval("Consume_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Consume_Operator_Name") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.CustomerDebtIsRepaiedConverter.Convert_Value_ToText(Eval("Is_Repaied").ToString()) %></td><td><%# Eval("Repay_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# Eval("Repay_Operator_Name") %></td><td><%# ShowSettleIcon(Eval("RID").ToString(), Eval("Consume_BizNo").ToString(), Eval("Is_Repaied").ToString()) %> <%# ShowCxSettleIcon(Eval("RID").ToString(), Eval("Consume_BizNo").ToString(), Eval("Is_Repaied").ToString()) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="结账" onclick="return listAct('JZ')" /> <input type="button" value="取消结账" onclick="return listAct('CXJZ')" />
        <div id="divResult"></div>
        <script type="text/javascript">
            function settle(key, bizNo) { if (confirm('结账 ' + bizNo + '？')) doCallBack('JZ|' + key + '$|' + listPage); }
            function cxSettle(key, bizNo) { if (confirm('取消结账 ' + bizNo + '？')) doCallBack('CXJZ|' + key + '$|' + listPage); }
        </script>
    </form>
</body>
</html>
