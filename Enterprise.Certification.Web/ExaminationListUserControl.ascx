<%@ Control Language="C#" Inherits="Enterprise.Certification.Web.ExaminationListUserControl" %>
<asp:GridView ID="TestsGridView" runat="server" AutoGenerateColumns="false"
    OnRowDataBound="TestsGridView_RowDataBound" OnRowCreated="TestsGridView_RowCreated">
    <Columns>
        <asp:BoundField HeaderText="Test Name" DataField="SkillTest+HT_TestName" />
        <asp:BoundField HeaderText="Pass Mark" DataField="SkillTest+HT_PassMark" Visible="false" />
        <asp:TemplateField HeaderText="Status"><ItemTemplate><asp:PlaceHolder ID="statusPlaceHolder" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField HeaderText="Pass Mark" DataField="SkillTest+HT_PassMark" Visible="false" />
        <asp:BoundField HeaderText="Completed Date" DataField="RatingTest+CompletionDate" Visible="false" />
        <asp:BoundField HeaderText="Accreditations" DataField="SkillTest+JobSkill+HS_SkillDescription" Visible="false" />
        <asp:TemplateField Visible="false"><ItemTemplate><asp:PlaceHolder ID="takeExamPlaceHolder" runat="server" /></ItemTemplate></asp:TemplateField>
        <asp:BoundField HeaderText="Times Sat" DataField="TimesSat" Visible="false" />
    </Columns>
</asp:GridView>
