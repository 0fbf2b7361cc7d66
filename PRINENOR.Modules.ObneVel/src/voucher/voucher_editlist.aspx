<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.voucher.voucher_editlist"
    CodeBehind="voucher_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>代金券</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" /> <a href="voucher_create_release.aspx">新建并发行代金券</a> <a href="../sale/voucher_donate.aspx">赠送代金券</a><br />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        关键字 代金券名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="1" Text="创建日期" /></asp:DropDownList>
        从 <prn:TextBox ID="txtBeginDate" runat="server" />
        到 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>代码</th><th>代金券名称</th><th>面值</th><th>每日限使用次数</th><th>限最低消费金额</th><th>发行数量</th><th>分发数量</th><th>使用数量</th><th>创建日期</th><th>操作员</th><th>创建门店</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Voucher_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Voucher_Name")) %></td><td><%# Eval("Face_Value", "{0:F2}") %></td><td><%# Eval("Limit_MaxUseTimes_PerDay") %></td><td><%# Eval("Limit_MinConsumeAmount_PerBill", "{0:F2}") %></td><td><%# Eval("Released_Quantity") %></td><td><%# Eval("Distributed_Quantity") %></td><td><%# Eval("Used_Quantity") %></td><td><%# Eval("Create_Date", "{0:yyyy-MM-dd}") %></td><td><%# HttpUtility.HtmlEncode(Eval("Operator_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Operator_Shop_Name")) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("Voucher_Code") %>" /> <a href="voucher_release.aspx?vouchercode=<%# Eval("Voucher_Code") %>">发行</a> <a href="voucher_allocate.aspx?vouchercode=<%# Eval("Voucher_Code") %>">分配门店</a> <a href="voucher_instances.aspx?vouchercode=<%# Eval("Voucher_Code") %>">券号列表</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
