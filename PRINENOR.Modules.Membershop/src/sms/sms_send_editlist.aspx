<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.sms.sms_send_editlist"
    CodeBehind="sms_send_editlist.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>sms_send_editlist</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        查询字段 <asp:DropDownList ID="ddlSearchField" runat="server"><asp:ListItem Value="1" Text="短信内容" /><asp:ListItem Value="2" Text="操作员姓名" /><asp:ListItem Value="3" Text="短信接口名称" /></asp:DropDownList>
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        发送原因 <asp:DropDownList ID="ddlSMSSendReason" runat="server" OnSelectedIndexChanged="ddlSMSSendReason_SelectedIndexChanged" AutoPostBack="true" />
        日期 <asp:DropDownList ID="ddlDateRule" runat="server"><asp:ListItem Value="" Text="按日期" /></asp:DropDownList>
        开始日期 <prn:TextBox ID="txtBeginDate" runat="server" />
        结束日期 <prn:TextBox ID="txtEndDate" runat="server" />
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>发送时间</th><th>发送原因</th><th>短信内容</th><th>发送数量</th><th>短信接口名称</th><th>操作员</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("RID") %>" /></td><td><%# Eval("Operate_Date") %></td><td><%# Eval("Send_Reason") %></td><td><%# Eval("SMS_Content") %></td><td><%# Eval("Send_Count") %></td><td><%# Eval("SMS_Interface_Name") %></td><td><%# Eval("Operator_Name") %></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <a href="sms_send.aspx">发送短信</a> <a href="sms_send_free.aspx">发送给手机号</a> <a href="sms_sendfailedlog_list.aspx">发送失败记录</a> <a href="sms_telbookcontactcategory_editlist.aspx">通讯录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
