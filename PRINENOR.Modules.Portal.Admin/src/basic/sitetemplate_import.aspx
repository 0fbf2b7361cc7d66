<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.basic.sitetemplate_import"
    CodeBehind="sitetemplate_import.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <div>可导入的模板（/portal/temptemplates 下的目录）：</div>
        <asp:Repeater ID="rpMain" runat="server">
            <HeaderTemplate><table class="listTable"><tr><th></th><th>模板</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><input type="checkbox" name="ckb_dataItem" value="<%# Eval("Template_Code") %>" /></td><td><%# Eval("Template_Code") %></td></tr></ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:Label ID="lblHidden" runat="server" />
        <input type="button" value="校验" onclick="return postAct('check')" /> <input type="button" value="导入" onclick="return postAct('import')" /> <a href="sitetemplate_importlog.aspx">导入记录</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
