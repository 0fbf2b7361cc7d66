<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.datasrc.get_employee_list"
    CodeBehind="get_employee_list.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:DropDownList ID="ddlEmployeeStatus" runat="server" OnSelectedIndexChanged="ddlEmployeeStatus_SelectedIndexChanged" AutoPostBack="true" />
        <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" />
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>员工编号</th><th>员工姓名</th><th>性别</th><th>手机号</th><th>门店</th><th>员工类型</th><th>职务</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Employee_Code") %>" /></td><td><%# Eval("Employee_Code") %></td><td><%# Eval("Employee_Name") %></td><td><%# Eval("Sex") %></td><td><%# Eval("MobileNo") %></td><td><%# Eval("Shop_Name") %></td><td><%# Eval("Type_Name") %></td><td><%# Eval("Duty_Name") %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <asp:HiddenField ID="hfShopCode" runat="server" />
    </form>
</body>
</html>
