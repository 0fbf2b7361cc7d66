<%@ WebHandler Language="C#" Class="PRINENOR.Modules.Shop.Admin.commodity.product_edit_uploadimage_ashx" CodeBehind="product_edit_uploadimage.ashx.cs" %>
