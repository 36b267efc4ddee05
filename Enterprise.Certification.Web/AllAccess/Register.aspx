<%@ Page Language="C#" MasterPageFile="~/NoAuthorizationMaster.master" Inherits="Enterprise.Certification.Web.Register" %>
<%@ Register Src="~/EditProfileUserControl.ascx" TagPrefix="uc" TagName="EditProfileUserControl" %>
<asp:Content ContentPlaceHolderID="NoAuthorizationPlaceHolder" runat="server">
    <uc:EditProfileUserControl ID="EditProfileUserControl1" runat="server" />
    <div id="OnSavedMessage" runat="server" visible="false"></div>
</asp:Content>
