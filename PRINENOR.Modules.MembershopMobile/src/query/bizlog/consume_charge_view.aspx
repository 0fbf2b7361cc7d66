<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.query.bizlog.consume_charge_view"
    CodeBehind="consume_charge_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>消费单</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        单号 <%= chargeInfo.BizNo %><br />
        会员 <%= chargeInfo.Name %> <%= chargeInfo.MemberID %><br />
        消费金额 <%= chargeInfo.Costs.ToString("F2") %>，实收 <%= chargeInfo.Charges.ToString("F2") %>，支付 <%= chargeInfo.PayType_Desc %><br />
        日期 <%= chargeInfo.Operate_Date.ToString("yyyy-MM-dd HH:mm") %>，收银员 <%= chargeInfo.Operator_Name %><br />
        备注 <%= chargeInfo.Remark %>
        <table><tr><th>代码</th><th>项目</th><th>规格</th><th>单位</th><th>单价</th><th>数量</th><th>金额</th><th>服务人员</th></tr><asp:Repeater ID="rpMain" runat="server"><ItemTemplate><tr><td><%# Eval("Item_Code") %></td><td><%# Eval("Item_Name") %></td><td><%# Eval("Item_Spec") %></td><td><%# Eval("Unit") %></td><td><%# Eval("Price") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("Charges") %></td><td><%# Eval("Waiter_Name") %></td></tr></ItemTemplate></asp:Repeater></table>
        <a href="consume_charge_list.aspx">消费记录</a>
    </form>
</body>
</html>
