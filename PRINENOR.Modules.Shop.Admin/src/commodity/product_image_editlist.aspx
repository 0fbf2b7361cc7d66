<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.Shop.Admin.commodity.product_image_editlist"
    CodeBehind="product_image_editlist.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpMain" runat="server"><HeaderTemplate><table class="listTable"><tr><th></th><th>图片</th><th>封面</th></tr></HeaderTemplate><ItemTemplate><tr><td><input type="checkbox" name="ckbImage" value="<%# Eval("Image_ID") %>" /></td><td><img src="/shop/images/product/s/<%# Eval("Product_Image") %>" alt="" /></td><td><%# Eval("Is_Cover").ToString() == "1" ? "封面" : "" %></td></tr></ItemTemplate><FooterTemplate></table></FooterTemplate></asp:Repeater>
        <h4><%= productInfo.Product_Name %> 的图片</h4>
        <asp:HiddenField ID="hfKey" runat="server" />
        <input type="button" value="删除" onclick="return postAct('deleteImage', location.href)" /> <input type="button" value="设为封面" onclick="return postAct('setCover', location.href)" />
        <a href="product_edit_uploadimage.aspx?productID=<%= productInfo.Product_ID %>">上传图片</a>
        <div id="divResult"></div>
    </form>
</body>
</html>
