<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.memberservice.servicecard_detail"
    CodeBehind="servicecard_detail.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>服务卡详情</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        <asp:Repeater ID="rpRenewLogs" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>续期时间</th><th>续期金额</th><th>续期时长</th><th>服务续至</th><th>操作员</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="radio" name="rbRenewLog" value="<%# Eval("RID") %>" onclick="document.getElementById('hfKey').value = this.value" /></td><td><%# Eval("Renew_Date") %></td><td><%# Eval("Renew_Amount") %></td><td><%# Eval("Renew_Number") %><%# Eval("Renew_Unit") %></td><td><%# Eval("Service_EndDate") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <asp:Repeater ID="rpOprLogs" runat="server"><HeaderTemplate><table class="list"><tr><th>操作时间</th><th>操作员</th><th>操作描述</th></tr></HeaderTemplate><ItemTemplate><tr><td><%# Eval("Opr_Date") %></td><td><%# Eval("Operator_Name") %></td><td><%# Eval("Opr_Desc") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:Label ID="Label1" runat="server" />
        原因 <asp:DropDownList ID="ddlReason" runat="server"><asp:ListItem Value="顾客退货" Text="顾客退货" /><asp:ListItem Value="操作失误" Text="操作失误" /><asp:ListItem Value="其他原因" Text="其他原因" /></asp:DropDownList>
        <input type="hidden" id="hfKey" name="hfKey" /><input type="hidden" id="reason" name="reason" />
        <input type="button" value="撤销选中的续期" onclick="if (!document.getElementById('hfKey').value) { showResult('请选择要撤销的续期记录'); return false; } document.getElementById('reason').value = document.getElementById('ddlReason').value; return postAct('cxrenew')" />
        <a href="usercenter_servicecard_renew.aspx?rid=<%= HttpUtility.UrlEncode(Request.QueryString["rid"]) %>">续期</a> <a href="servicecard_edit.aspx?rid=<%= HttpUtility.UrlEncode(Request.QueryString["rid"]) %>">修改</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
