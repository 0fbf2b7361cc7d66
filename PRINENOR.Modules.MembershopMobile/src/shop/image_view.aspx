<%@ Page Language="C#" AutoEventWireup="true" Inherits="PRINENOR.Modules.MembershopMobile.shop.orderrefund_image_view"
    CodeBehind="image_view.aspx.cs" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <script type="text/javascript" src="/js/page.js"></script>
    <title></title>
</head>
<body>
    <form id="Form1" runat="server">
        <asp:Repeater ID="rpOrderRefundImages" runat="server"><ItemTemplate><div><img src="/shop/images/orderrefund/l/<%# Eval("Image_URL") %>" style="max-width:100%" /></div></ItemTemplate></asp:Repeater>
    </form>
</body>
</html>
