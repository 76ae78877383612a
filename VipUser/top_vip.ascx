<%@ Control Language="C#" AutoEventWireup="true" CodeFile="top_vip.ascx.cs" Inherits="VipUser_top_vip" %>
<div class="top_vip">
    会员中心：
    <a href="UserDetail.aspx">品牌管理</a> |
    <a href="Vipuseryz.aspx">会员认证</a> |
    <a href="violation_commodity.aspx">违规商品</a> |
    <a href="BatchInduction.aspx">批量导入商品</a>
</div>
