<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.ObneVel.basic.employee_editlist"
    CodeBehind="employee_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
    <title>员工</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <a href="employee_edit.aspx">新增员工</a>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlShops" runat="server" OnSelectedIndexChanged="ddlShops_SelectedIndexChanged" AutoPostBack="true" />
        <asp:DropDownList ID="ddlEmployeeStatus" runat="server" OnSelectedIndexChanged="ddlEmployeeStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字 关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="myRepeater" runat="server"><HeaderTemplate><table><tr><th>员工代码</th><th>姓名</th><th>性别</th><th>手机号</th><th>门店代码</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><%# HttpUtility.HtmlEncode(Eval("Employee_Code")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Employee_Name")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Sex")) %></td><td><%# HttpUtility.HtmlEncode(Eval("MobileNo")) %></td><td><%# HttpUtility.HtmlEncode(Eval("Shop_Code")) %></td><td><%# PRINENOR.Modules.ObneVel.Core.Enums.EmployeeStatusConverter.Convert_Value_ToText(Eval("Status").ToString()) %></td><td><input type="checkbox" name="chkItem" value="<%# Eval("Employee_Code") %>" /> <a href="employee_edit.aspx?employeecode=<%# Eval("Employee_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="设为在职" onclick="return listAct('SetOnTheJob')" />
        <input type="button" value="设为离职" onclick="return listAct('SetDimission')" />
        <div id="divResult"></div>
    </form>
</body>
</html>
