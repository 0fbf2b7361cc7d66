<%@ WebHandler Language="C#" Class="PRINENOR.Modules.MyCenter.shop.order_refund_imageupload" %>
