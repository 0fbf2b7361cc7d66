<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.goods.chargeitem_stocktakingbill_editlist"
    CodeBehind="chargeitem_stocktakingbill_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>盘点单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        查询项 <asp:DropDownList ID="ddlSearchField" runat="server" ><asp:ListItem Value="1" Text="单号" /><asp:ListItem Value="2" Text="操作员" /></asp:DropDownList>
        关键词 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server" ><asp:ListItem Value="1" Text="发起日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>单号</th><th>发起日期</th><th>操作员</th><th>完成日期</th><th>状态</th><th>校正</th><th>取消</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Bill_No") %></td><td><%# Eval("Create_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Finish_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.StockManage.StocktakingBillStatusConverter.Convert_Value_ToText(Eval("Status").ToString(), false) %></td><td><%# Eval("Is_Adjusted").ToString() == "1" ? "已校正" : "未校正" %></td><td><%# ShowCancelIcon(Eval("RID").ToString(), Eval("Status").ToString()) %></td><td><a href="chargeitem_stocktakingbill_view.aspx?rid=<%# Eval("RID") %>">查看</a> <a href="chargeitem_stocktaking_fillresult.aspx?rid=<%# Eval("RID") %>">录入结果</a> <a href="chargeitem_stocktaking_result.aspx?rid=<%# Eval("RID") %>">结果与校正</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <a href="chargeitem_stocktaking_step1.aspx">发起盘点</a>
        <input type="button" value="取消选中的盘点" onclick="return listAct('Cancel')" />
        <script type="text/javascript">function cancel(key) { if (confirm('取消该盘点单？')) doCallBack('Cancel|' + key + '$|' + listPage); return false; }</script>
        <div id="divResult"></div>
    </form>
</body>
</html>
