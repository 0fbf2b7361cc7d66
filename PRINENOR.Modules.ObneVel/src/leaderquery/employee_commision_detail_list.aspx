<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.leaderquery.employee_commision_detail_list"
    CodeBehind="employee_commision_detail_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>员工提成明细</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <div id="divMainData"><asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>收银单号</th><th>项目类型</th><th>项目代码</th><th>项目名称</th><th>单位</th><th>单价</th><th>数量</th><th>优惠金额</th><th>优惠后金额</th><th>提成类型</th><th>提成系数</th><th>提成金额</th><th>顾客类型</th><th>会员姓名</th><th>会员卡号</th><th>收银日期</th><th>备注</th><th>操作员</th><th>门店</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("BizNo")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemTypeConverter.Convert_Value_ToText(Eval("Item_Type").ToString()) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Item_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Unit")) %></td><td><%# Eval("Price", "{0:F2}") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("ItemDiscounts", "{0:F2}") %></td><td><%# Eval("ItemCharges", "{0:F2}") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ChargeItemCommisionTypeConverter.Convert_Value_ToText(Eval("Commision_Type").ToString()) %></td><td><%# Eval("Commision_XS") %></td><td><%# Eval("Commision_Amount", "{0:F2}") %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.ConsumeChargeConverter.CustomerTypeConverter.Convert_Value_ToText(Eval("Customer_Type").ToString()) %></td><td><%# HttpUtility.HtmlEncode(Eval("Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("CardNo")) %></td><td><%# Eval("Operate_Date", "{0:yyyy-MM-dd HH:mm}") %></td><td><%# HttpUtility.HtmlEncode(Eval("Remark")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Operator_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Name")) %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %><%= ShowNoRecordInfo() %></FooterTemplate></asp:Repeater></div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
    </form>
</body>
</html>
