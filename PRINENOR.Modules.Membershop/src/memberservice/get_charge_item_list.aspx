<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.get_charge_item_list"
    CodeBehind="get_charge_item_list.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>选择项目</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        消费方式 <asp:DropDownList ID="ddlChargeBizType" runat="server" OnSelectedIndexChanged="ddlChargeBizType_SelectedIndexChanged" AutoPostBack="true" />
        顾客类型 <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="项目编码" /><asp:ListItem Value="2" Text="项目名称" /><asp:ListItem Value="3" Text="姓名" /><asp:ListItem Value="4" Text="卡号" /><asp:ListItem Value="5" Text="操作员" /><asp:ListItem Value="6" Text="单号" /><asp:ListItem Value="7" Text="服务人员编码" /><asp:ListItem Value="8" Text="服务人员" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server" OnItemDataBound="rpMain_ItemDataBound"><HeaderTemplate><table class="list"><tr><th></th><th>消费时间</th><th>交易流水号</th><th>项目编码</th><th>项目名称</th><th>数量</th><th>优惠金额</th><th>实收金额</th><%# ShowExtendColumnHeaders() %></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("BizNo") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Discounts") %></td><td><%# Eval("Charges") %></td><asp:Literal ID="ltExtendColumns" runat="server" /></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
