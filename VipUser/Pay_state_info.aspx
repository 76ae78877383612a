<%@ Page Language="C#" AutoEventWireup="true" CodeFile="~/001_part/src/Pay_state_info.aspx.cs" Inherits="Vipuser_Pay_state_info" %>
