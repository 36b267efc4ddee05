<%@ Page Language="C#" MasterPageFile="~/NoAuthorizationMaster.master" Inherits="Enterprise.Certification.Web.SignOut" %>
<asp:Content ContentPlaceHolderID="NoAuthorizationPlaceHolder" runat="server">
    <p>You have signed out. <a href="Login.aspx">Sign in</a> again.</p>
</asp:Content>
