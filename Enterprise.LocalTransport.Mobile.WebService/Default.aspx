<%@ Page Language="C#" MasterPageFile="~/LocalTransportWeb.Master" Inherits="Enterprise.LocalTransport.Mobile.WebService.Default" Title="Local Transport" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Local Transport</h1>
    <p><a href="LocalTransportService.svc">LocalTransportService.svc</a></p>
</asp:Content>
