<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Membershop.basic.merchant_editlist"
    CodeBehind="merchant_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title>商户管理</title>
    <script type="text/javascript" src="/js/page.js"></script>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:LinkButton ID="lbnExportToExcel" runat="server" OnClick="lbnExportToExcel_Click" Text="导出Excel" />
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        分类 <asp:DropDownList ID="ddlCategory" runat="server" OnSelectedIndexChanged="ddlCategory_SelectedIndexChanged" AutoPostBack="true" />
        商户状态 <asp:DropDownList ID="ddlMerchantStatus" runat="server" OnSelectedIndexChanged="ddlMerchantStatus_SelectedIndexChanged" AutoPostBack="true" />
        关键字 <asp:TextBox ID="txtKeyWords" runat="server" />
        <asp:Button ID="btnSearch" runat="server" OnClick="btnSearch_Click" Text="查询" />
        <div id="divMainData">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="list"><tr><th></th><th>商户编号</th><th>商户名称</th><th>负责人</th><th>联系电话</th><th>店铺位置</th><th>状态</th><th></th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="chkItem" value="<%# Eval("Merchant_Code") %>" /></td><td><%# Eval("Merchant_Code") %></td><td><%# Eval("Merchant_Name") %></td><td><%# Eval("Merchant_Manager") %></td><td><%# Eval("Merchant_Phone") %></td><td><%# Eval("Merchant_Address") %></td><td><%# PRINENOR.BizComponents.CommonEntities.Enums.DictDataStatusConverter.Convert_Value_ToText(Eval("Merchant_Status").ToString()) %></td><td><a href="merchant_edit.aspx?merchantCode=<%# Eval("Merchant_Code") %>">修改</a></td></tr></ItemTemplate><FooterTemplate></table><%= pageInfo %></FooterTemplate></asp:Repeater>
        </div>
        <asp:HiddenField ID="hfCurrPage" runat="server" />
        <input type="button" value="删除" onclick="return listAct('Del')" />
        <input type="button" value="启用" onclick="return listAct('Enable')" />
        <input type="button" value="停用" onclick="return listAct('Disable')" />
        <a href="merchant_edit.aspx">添加商户</a> <a href="merchant_import.aspx">商户导入</a> <a href="supplier_import.aspx">供应商导入</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
