<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Portal.Admin.commodity.productcategory_edit"
    CodeBehind="ProductCategory_Edit.aspx.cs" %>
<%@ Register Assembly="PRINENOR.Controls" Namespace="PRINENOR.Controls" TagPrefix="prn" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Label ID="lblFormTitle" runat="server" />
        上级分类：<asp:DropDownList ID="ddlCategories" runat="server" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="txtCategoryName" />
        分类名称：<prn:TextBox ID="txtCategoryName" runat="server" />
        分类图片：<prn:TextBox ID="txtCategoryImage" runat="server" /> <a href="ProductCategory_Edit_UploadPic.aspx" target="_blank" rel="opener">上传图片</a>
        SEO标题：<prn:TextBox ID="txtSEOTitle" runat="server" />
        SEO关键字：<prn:TextBox ID="txtSEOKeywords" runat="server" />
        SEO描述：<prn:TextBox ID="txtSEODescription" runat="server" />
        <asp:HiddenField ID="hfKey" runat="server" />
        <prn:Hint ID="Hint1" runat="server" />
        <prn:ValidationSummary ID="ValidationSummary1" runat="server" />
        <input type="button" value="保存" onclick="return postAct('<%= editMode == 1 ? "update" : "add" %>')" /> <a href="ProductCategory_EditList.aspx">返回分类列表</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
