<%@ WebHandler Language="C#" Class="WebuploaderSample1.image_upload.upload" CodeBehind="upload.ashx.cs" %>
