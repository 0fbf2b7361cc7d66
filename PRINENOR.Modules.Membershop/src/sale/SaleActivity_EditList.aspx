<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sale.saleactivity_editlist"
    CodeBehind="SaleActivity_EditList.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>促销活动</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        活动类型 <asp:DropDownList ID="ddlBizType" runat="server" OnSelectedIndexChanged="ddlBizType_SelectedIndexChanged" AutoPostBack="true" />
        状态 <asp:DropDownList ID="ddlStatus" runat="server" OnSelectedIndexChanged="ddlStatus_SelectedIndexChanged" AutoPostBack="true" />
        有效期 <asp:DropDownList ID="ddlIsValid" runat="server" OnSelectedIndexChanged="ddlIsValid_SelectedIndexChanged" AutoPostBack="true" ><asp:ListItem Value="" Text="有效期" /><asp:ListItem Value="1" Text="有效期内" /><asp:ListItem Value="2" Text="已过期" /></asp:DropDownList>
        活动名称 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>活动代码</th><th>活动名称</th><th>活动类型</th><th>参与对象</th><th>开始日期</th><th>结束日期</th><th>活动状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Activity_Code") %>" /></td><td><%# Eval("Activity_Code") %></td><td><%# Eval("Activity_Name") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.SaleActivityConverter.BizTypeConverter.Convert_Value_ToText(Eval("Biz_Type").ToString()) %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.SaleActivityConverter.LimitCustomerTypeConverter.Convert_Value_ToText(Eval("Limit_Customer_Type").ToString()) %></td><td><%# Eval("Begin_Date") %></td><td><%# Eval("End_Date") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.SaleActivityConverter.StrategyStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><a href="saleactivity_edit.aspx?activitycode=<%# Eval("Activity_Code") %>">修改</a> <a href="saleactivity_config_nav.aspx?activitycode=<%# Eval("Activity_Code") %>">规则</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
        <a href="SaleActivity_EditList.aspx">全局活动</a> <a href="SaleActivity_EditList.aspx?range=1">本店活动</a> <a href="saleactivity_edit.aspx?shopcode=<%= hfShopCode.Value %>">新增活动</a>
        <input type="button" value="删除" onclick="return listAct('Del')" /> <input type="button" value="启用" onclick="return listAct('Enable')" /> <input type="button" value="停用" onclick="return listAct('Disable')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
