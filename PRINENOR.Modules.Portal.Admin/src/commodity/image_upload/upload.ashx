<%@ WebHandler Language="C#" Class="PRINENOR.Modules.Portal.Admin.commodity.image_upload.upload" CodeBehind="upload.ashx.cs" %>
