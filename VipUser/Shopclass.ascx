<%@ Control Language="C#" AutoEventWireup="true" CodeFile="Shopclass.ascx.cs" Inherits="VipUser_Shopclass" %>
<select name="sShopClassid"><option value="0">不分类</option><%= Options() %></select>
