<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.serviceexpire_notify_bycall_register"
    CodeBehind="serviceexpire_notify_bycall_register.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>登记电话提醒</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        操作员 <prn:TextBox ID="txtOperator" runat="server" /> 操作员编码
        <asp:HiddenField ID="txtOperator_hiddenValue" runat="server" /><input type="text" onchange="document.getElementById('txtOperator_hiddenValue').value = this.value" value="<%= HttpUtility.HtmlAttributeEncode(EmployeeID) %>" /><script type="text/javascript">window.addEventListener('load', function () { var h = document.getElementById('txtOperator_hiddenValue'), t = document.getElementById('txtOperator'); if (!h.value) h.value = '<%= HttpUtility.JavaScriptStringEncode(EmployeeID) %>'; if (!t.value) t.value = '<%= HttpUtility.JavaScriptStringEncode(EmployeeName) %>'; });</script>
        续期意向 <asp:RadioButtonList ID="rblRenewIntention" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal" />
        备注 <prn:TextBox ID="txtRemark" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <asp:ValidationSummary ID="ValidationSummary1" runat="server" />
        <asp:Repeater ID="rpNotfyLogs" runat="server"><HeaderTemplate><table class="list"><tr><th>通知时间</th><th>通知方式</th><th>续期意向</th><th>备注</th><th>通知人</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Notify_Date") %></td><td><%# Eval("Notify_Way") %></td><td><%# PRINENOR.Modules.Membershop.Core.Enums.MemberService.ProductServiceConverter.RenewIntentionConverter.Convert_Value_ToText(Eval("Customer_Intention").ToString()) %></td><td><%# Eval("Remark") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Label ID="Label1" runat="server" />
        选择 <prn:SmartDropDownList ID="SmartDropDownList1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('add')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
