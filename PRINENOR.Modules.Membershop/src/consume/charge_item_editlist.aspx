<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.consume.charge_item_editlist"
    CodeBehind="charge_item_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>charge_item_editlist</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        消费方式 <asp:DropDownList ID="ddlChargeBizType" runat="server" OnSelectedIndexChanged="ddlChargeBizType_SelectedIndexChanged" AutoPostBack="true" />
        顾客类型 <asp:DropDownList ID="ddlCustomerType" runat="server" OnSelectedIndexChanged="ddlCustomerType_SelectedIndexChanged" AutoPostBack="true" />
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="项目代码" /><asp:ListItem Value="2" Text="项目名称" /><asp:ListItem Value="3" Text="会员姓名" /><asp:ListItem Value="4" Text="会员卡号" /><asp:ListItem Value="5" Text="操作员" /><asp:ListItem Value="6" Text="单号" /><asp:ListItem Value="7" Text="服务人员代码" /><asp:ListItem Value="8" Text="服务人员" /><asp:ListItem Value="9" Text="商户代码" /><asp:ListItem Value="10" Text="商户名称" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        结账状态 <asp:DropDownList ID="ddlDayAccountFlag" runat="server"><asp:ListItem Value="" Text="全部" /><asp:ListItem Value="1" Text="未结账" /><asp:ListItem Value="2" Text="已结账" /></asp:DropDownList>
        结账ID <prn:TextBox ID="txtDayAccountID" runat="server" />
        排序 <asp:DropDownList ID="ddlOrderBy" runat="server" OnSelectedIndexChanged="ddlOrderBy_SelectedIndexChanged" AutoPostBack="true"><asp:ListItem Value="RID|DESC" Text="新→旧" /><asp:ListItem Value="RID|ASC" Text="旧→新" /></asp:DropDownList>
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>消费时间</th><th>交易流水号</th><th>会员姓名</th><th>会员卡号</th><th>项目编码</th><th>项目名称</th><th>规格</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th><th>优惠金额</th><th>优惠后金额</th><th>支付方式</th><th>服务人员</th><th>操作员</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("BizNo") %></td><td><%# Eval("Name") %></td><td><%# Eval("CardNo") %></td><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Costs") %></td><td><%# Eval("Discounts") %></td><td><%# Eval("Charges") %></td><td><%# Eval("PayType_Name") %></td><td><%# Eval("Waiter_Name") %></td><td><%# Eval("Operator_Name") %></td><asp:Literal ID="ltExtendColumns" runat="server" /><td><a href="charge_view.aspx?bizNo=<%# Eval("BizNo") %>">查看</a> <a href="charge_item_deviceID_list.aspx?itemid=<%# Eval("RID") %>">设备ID</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divResult"></div>
    </form>
</body>
</html>
