<%@ Page Language="C#" MasterPageFile="~/AuthorizedMaster.master" Inherits="Enterprise.Certification.Web.EditProfile" %>
<%@ Register Src="~/EditProfileUserControl.ascx" TagPrefix="uc" TagName="EditProfileUserControl" %>
<asp:Content ContentPlaceHolderID="AuthorizedPlaceHolder" runat="server">
    <div id="ProfileUpdatedMessage" runat="server" visible="false">Your profile has been updated.</div>
    <uc:EditProfileUserControl ID="EditProfileUserControl1" runat="server" />
</asp:Content>
