/*
 * Shows an applicant's skill tests in a grid and lets the user start or retake an exam from it.
 * OnInit uses the Show* and UseAccreditationStyle flags to choose which columns are visible and
 * whether the status header is renamed. RowDataBound then fills each data row's status and
 * take-exam placeholders with plain text or LinkButtons. On postback, OnLoad rebinds the grid so
 * those buttons are created again. A button click loads the test from the key stored on it, picks
 * a message and registers a startup script that either shows an alert or asks for confirmation and
 * opens the exam in a named window. With no rows, RowCreated builds a header-like row and adds an
 * empty-data row at PreRender.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.Certification.Business;
using Enterprise.ZArchitecture.Core;
using Enterprise.ZArchitecture.Schema;
using Enterprise.ZArchitecture.Web.GUI.WebControls;
using Enterprise.Recruiter.Business;
using Enterprise.ZArchitecture.Web.Business;


namespace Enterprise.Certification.Web
{

	public class ExaminationListUserControl : UserControl
	{
		#region Constants

		/// <summary>
		/// TestName column index
		/// </summary>
		private const int TestNameColumn = 0;

		/// <summary>
		/// Column index of the pass mark shown before Status
		/// </summary>
		private const int PassMarkBeforeStatusColumn = 1;

		/// <summary>
		/// Status column index
		/// </summary>
		private const int StatusColumn = 2;

		/// <summary>
		/// Column index of the pass mark shown after Status
		/// </summary>
		private const int PassMarkAfterStatusColumn = 3;

		/// <summary>
		/// CompletedDate column index
		/// </summary>
		private const int CompletedDateColumn = 4;

		/// <summary>
		/// SkillName column index
		/// </summary>
		private const int SkillNameColumn = 5;

		/// <summary>
		/// TakeExam column index
		/// </summary>
		private const int TakeExamColumn = 6;

		/// <summary>
		/// TimesSat column index
		/// </summary>
		private const int TimesSatColumn = 7;

		#endregion

		/// <summary>
		/// Grid declared in the markup; the column index constants above must match the order of
		/// its columns, or OnInit and the row handlers touch the wrong cells.
		/// </summary>
		protected GridView TestsGridView;

		#region Public Properties

		/// <summary>
		/// Passes straight through to the grid, so the grid binds itself from the named data source
		/// control.
		/// </summary>
		public string DataSourceID
		{
			get
			{
				return TestsGridView.DataSourceID;
			}

			set
			{
				TestsGridView.DataSourceID = value;
			}
		}

		/// <summary>
		/// Has no effect on the Completed Date column in accreditation style; there the date is
		/// appended to the last-result text by GetLastResultString instead.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowCompletedDate { get; set; }

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(true)]
		public bool ShowSkillName { get; set; }

		/// <summary>
		/// Which of the two pass-mark columns is shown depends on UseAccreditationStyle.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowPassMark { get; set; }

		/// <summary>
		/// Renames the status header, shows the take-exam and times-sat columns, and replaces the
		/// status links with last-result text.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public bool UseAccreditationStyle { get; set; }

		/// <summary>
		/// Also used as the text of the custom empty row that SetupEmptyDataRows adds.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Browsable(true)]
		public string EmptyDataText
		{
			get { return TestsGridView.EmptyDataText; }
			set { TestsGridView.EmptyDataText = value; }
		}

        #endregion

		#region Private Properties

		/// <summary>
		/// Shared by the status column header in accreditation style and by the empty-data header
		/// row in both styles.
		/// </summary>
		private static String StatusHeaderText
		{
			get { return Res._GetString(57393, "f1b3673a-0c32-4702-b6a9-f4634e7d5cff", "Last Result"); }
		}

		#endregion

		#region Protected methods

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// These column changes are made only on the first request and are not repeated on
			// postbacks.
			if (!IsPostBack)
			{
				if (UseAccreditationStyle)
				{
					TestsGridView.Columns[StatusColumn].HeaderText = StatusHeaderText;
				}
				if (ShowPassMark)
				{
					// For example, ShowPassMark with accreditation style shows column 1; without
					// it, column 3 is shown.
					var passMarkColumnIndex = UseAccreditationStyle
						                          ? PassMarkBeforeStatusColumn
						                          : PassMarkAfterStatusColumn;

					TestsGridView.Columns[passMarkColumnIndex].Visible = true;
				}
				if (ShowCompletedDate && !UseAccreditationStyle)
				{
					TestsGridView.Columns[CompletedDateColumn].Visible = true;
				}

				if (ShowSkillName)
				{
					TestsGridView.Columns[SkillNameColumn].Visible = true;
				}

				if (UseAccreditationStyle)
				{
					TestsGridView.Columns[TakeExamColumn].Visible = true;
					TestsGridView.Columns[TimesSatColumn].Visible = true;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			RebindTestDetailsViewOnLoadIfRequired();
		}
		
		private void RebindTestDetailsViewOnLoadIfRequired()
		{
			if (IsPostBack)
			{
				// Rebinding on postback creates the row LinkButtons again, so a click on one can
				// reach launchExamButton_Click.
				TestsGridView.DataBind();
			}
		}

		#endregion

		#region Grid build events

		protected void TestsGridView_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			// Only data rows carry a DataItem; header, footer and pager rows are skipped.
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
				// The data source must supply CertificateApplicantSkillTest items whose SkillTest
				// is an AutoHRJobSkillTest, or these casts throw.
				var applicantSkillTest = (CertificateApplicantSkillTest)e.Row.DataItem;
                
				e.Row.Cells[TestNameColumn].ToolTip = ((AutoHRJobSkillTest)applicantSkillTest.SkillTest).HT_TestDetail;

				var statusPlaceHolder = (PlaceHolder)e.Row.FindControl("statusPlaceHolder");
				SetupStatusPlaceHolder(statusPlaceHolder, applicantSkillTest);

				if (UseAccreditationStyle)
				{
					// The same variable now holds the take-exam placeholder.
					statusPlaceHolder = (PlaceHolder)e.Row.FindControl("takeExamPlaceHolder");
					SetupTakeExamPlaceHolder(statusPlaceHolder, applicantSkillTest);
					// The cell already holds the bound attempt count when this runs, and the
					// method may increase it by one.
					AdjustTimesSatForLastTest(e.Row.Cells[TimesSatColumn], applicantSkillTest);
				}
			}
		}

		protected void TestsGridView_RowCreated(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.EmptyDataRow)
			{
				SetupEmptyDataRows(e.Row);
			}
		}

		private void SetupEmptyDataRows(GridViewRow row)
		{
			// An empty-data row starts with one cell; its span is reset to 1 so the cells added
			// below line up as a header. With ShowPassMark, accreditation style and ShowSkillName,
			// the row gets Test Name, Pass Mark, Last Result and Accreditations, so the empty cell
			// spans 4.
			row.Cells[TestNameColumn].ColumnSpan = 1;
			row.CssClass = "gridHeader";
			row.Cells[TestNameColumn].Text = Res._GetString(57393, "be2a976d-084c-443b-9039-d37be2216d47", "Test Name");

			// As in OnInit, the pass mark comes before Status only in accreditation style.
			if (ShowPassMark && UseAccreditationStyle)
			{
				AddNewCell(row.Cells, Res._GetString(57393, "557d6e14-3822-4781-abbf-2f7989800e59", "Pass Mark"));
			}

			AddNewCell(row.Cells, StatusHeaderText);

			if (ShowPassMark && !UseAccreditationStyle)
			{
				AddNewCell(row.Cells, Res._GetString(57393, "557d6e14-3822-4781-abbf-2f7989800e59", "Pass Mark"));
			}

			if (ShowCompletedDate && !UseAccreditationStyle)
			{
				AddNewCell(row.Cells, Res._GetString(57393, "3acd3638-91bb-493c-999f-ca9f1e0a49d8", "Completed Date"));
			}

			if (ShowSkillName)
			{
				AddNewCell(row.Cells, Res._GetString(57393, "89127de9-e81c-4445-b66f-63790fac6b73", "Accreditations"));
			}

			// The extra row goes after the header row and has no data item, hence -1.
			var newRow = new GridViewRow(row.RowIndex + 1, -1,
				DataControlRowType.EmptyDataRow, DataControlRowState.Normal);

			var emptyDataCell = AddNewCell(newRow.Cells, EmptyDataText);
			emptyDataCell.ColumnSpan = row.Cells.Count;

			// The handler is declared first so the lambda can unsubscribe itself, which limits it
			// to a single run.
			EventHandler preRenderHandler = null;
			preRenderHandler = (sender, e) =>
				{
					/* To get a consistent row order, adding the empty data row
					 * is deferred until the PreRender event.
					 */
					((Table)row.Parent).Rows.Add(newRow);
					TestsGridView.PreRender -= preRenderHandler;
				};
			TestsGridView.PreRender += preRenderHandler;
		}

		/// <summary>
		/// Returns the cell so the caller can adjust it, e.g. set its ColumnSpan.
		/// </summary>
		private TableCell AddNewCell(TableCellCollection cells, string innerText)
		{
			var newCell = new TableCell();
			newCell.Text = innerText;
			cells.Add(newCell);
			return newCell;
		}

		/// <summary>
		/// When the last test is Marked, Fail or Pass, one is added to the shown count, so "2"
		/// becomes "3". Text that does not parse counts as 0 and becomes "1". With any other
		/// status, or no RatingTest, the cell is left as it is.
		/// </summary>
		private void AdjustTimesSatForLastTest(TableCell cell, CertificateApplicantSkillTest applicantSkillTest)
		{
			var lastTest = applicantSkillTest.RatingTest;

			if (lastTest != null)
			{
				int testsCount = 0;
				int.TryParse(cell.Text, out testsCount);

				var testStatus = lastTest.StatusAsEnum;
				if (testStatus == HRJobApplicantSkillRatingTest.StatusEnum.Marked ||
						testStatus == HRJobApplicantSkillRatingTest.StatusEnum.Fail ||
						testStatus == HRJobApplicantSkillRatingTest.StatusEnum.Pass)
				{
					testsCount += 1;
					cell.Text = testsCount.ToString();
				}
			}
		}

		private void SetupTakeExamPlaceHolder(PlaceHolder statusPlaceHolder, CertificateApplicantSkillTest applicantSkillTest)
		{
			statusPlaceHolder.Controls.Add(CreateTestHyperlink(applicantSkillTest, GetTakeExamString(applicantSkillTest)));
		}

		private void SetupStatusPlaceHolder(PlaceHolder statusPlaceHolder, CertificateApplicantSkillTest applicantSkillTest)
		{
			((TableCell)statusPlaceHolder.Parent).CssClass = GetCssClass(applicantSkillTest);
			if (UseAccreditationStyle)
			{
				var lastResultLiteral = new LiteralControl();
				lastResultLiteral.Text = GetLastResultString(applicantSkillTest);

				statusPlaceHolder.Controls.Add(lastResultLiteral);
				return;
			}

			// Booked, Selected and Fail tests get a clickable link; every other status is plain
			// text.
			switch (applicantSkillTest.StatusAsEnum)
			{
				case HRJobApplicantSkillRatingTest.StatusEnum.Booked:
				case HRJobApplicantSkillRatingTest.StatusEnum.Selected:
				case HRJobApplicantSkillRatingTest.StatusEnum.Fail:
					statusPlaceHolder.Controls.Add(CreateTestHyperlink(applicantSkillTest, GetStatusString(applicantSkillTest)));
					break;
				default:
					statusPlaceHolder.Controls.Add(CreateTestLiteralControl(applicantSkillTest));
					break;
			}
		}

		private LiteralControl CreateTestLiteralControl(CertificateApplicantSkillTest applicantSkillTest)
		{
			return new LiteralControl() { Text = GetStatusString(applicantSkillTest) };
		}

		private LinkButton CreateTestHyperlink(CertificateApplicantSkillTest applicantSkillTest, string text)
		{
			var linkButton = new LinkButton();
			linkButton.ToolTip = Res._GetString(57393, "bf01ce21-2c0e-401f-b1a3-a2059ba03a6a", "Click here to take the exam");
			linkButton.Text = text;
			// The key is carried here and parsed back in launchExamButton_Click.
			linkButton.CommandArgument = applicantSkillTest.PK.ToString();
			linkButton.Click += new EventHandler(launchExamButton_Click);
			return linkButton;
		}

		#endregion

		#region Events

		private void launchExamButton_Click(object sender, EventArgs e)
		{
			LinkButton linkButton = sender as LinkButton;

			// Nothing happens unless the key parses to a non-empty value and the record loads.
			ZGuid pk = new ZGuid();
			ZGuid.TryParse(linkButton.CommandArgument, out pk);
			if (!pk.IsEmpty)
			{
				var applicantSkillTest = (this.Page as ZPage).Factory.Load<CertificateApplicantSkillTest>(pk);
				if (applicantSkillTest != null)
				{
					var shouldLaunchExam = false;
					String message;

					// A super user only gets an alert; no exam window is opened.
					if (((BasePage)this.Page).AppInstance.SiteUser.IsSuperUser)
					{
						message = Res._GetString(57393,
							"036dfcbe-fcc4-4cda-8e13-173eb920e142",
							"Exams are not available for CargoWise support user - No actual user record in the database");
					}
					else if ((applicantSkillTest.StatusAsEnum == HRJobApplicantSkillRatingTest.StatusEnum.Fail)
					         && !applicantSkillTest.RatingTest.CanResitTest)
					{
						// A failed test that cannot be resat shows the lockout-days wait for
						// certifiable skills and a plain "previously attempted" notice otherwise.
						message = applicantSkillTest.SkillTest.IsCertifiable
							          ? Res._GetString(57393,
								          "a5a184e3-a743-4d26-b9cd-cf5bb8d2fb02",
								          "You have to wait for {0} day(s) after your last attempt to resit the exam.",
								          applicantSkillTest.SkillTest.LockoutDays)
							          : Res._GetString(57393,
								          "e3b87112-5846-4148-81d5-028f85037744",
								          "You have previously attempted this test.");
					}
					else
					{
						message = Res._GetString(57393,
							"6ddc8c9a-a622-4239-ab74-48247834044d",
							"This will open the Examination page in a new window. Are you sure?");
						shouldLaunchExam = true;
					}

					LaunchExamHandler(applicantSkillTest, message, shouldLaunchExam);
				}
			}
		}

		private void LaunchExamHandler(CertificateApplicantSkillTest applicantSkillTest, string message, bool shouldLaunchExam)
		{
			string script;
			// Escaping lets the message sit inside the single-quoted JavaScript string literals
			// below.
			string encodedMessage = HttpUtility.JavaScriptStringEncode(message);
			if (shouldLaunchExam)
			{
				string redirectUrl = GetRedirectUrl(applicantSkillTest);

				// The name comes from the skill test key with hyphens removed, so opening the same
				// skill again reuses its window and different skills get separate windows.
				string windowName = "ExamPage" + GetUniqueStringFromGUID(applicantSkillTest.SkillTest.PK);
				// The braces are passed as arguments so they need no escaping in the format
				// string. Both calls run only if the user confirms.
				script = string.Format("javascript: if (window.confirm('{0}')) {1} slideLoginAndSessionExpiration(); window.open('{2}', '{3}'); {4}",
				                       encodedMessage, "{", redirectUrl, windowName, "}");

			}
			else
			{
				script = string.Format("javascript:alert('{0}');", encodedMessage);
			}

			(this.Page as ZPage).ZClientScript.RegisterStartupScript(GetType(), "LaunchSurvey", script, true);
		}

		private string GetUniqueStringFromGUID(ZGuid pk)
		{
			return pk.ToString().Replace("-", String.Empty);
		}

		#endregion

		#region Helpers

		private string ExamQuestionsCountryCode
		{
			get
			{
				var user = ((BasePage)this.Page).AppInstance.SiteUser;
				// Without a site user, an empty country code is passed to GetTestUrl.
				if (user == null) return string.Empty;

				return user.CountryCode;
			}
		}

		private string GetRedirectUrl(CertificateApplicantSkillTest applicantSkillTest)
		{
			return applicantSkillTest.Applicant.GetTestUrl(applicantSkillTest.SkillTest, ExamQuestionsCountryCode);
		}

		/// <summary>
		/// Only Pass and Fail get a colour class; other statuses leave the cell unstyled.
		/// </summary>
		private string GetCssClass(CertificateApplicantSkillTest applicantSkillTest)
		{
			switch (applicantSkillTest.StatusAsEnum)
			{
				case HRJobApplicantSkillRatingTest.StatusEnum.Pass:
					return "cellTestPass";
				case HRJobApplicantSkillRatingTest.StatusEnum.Fail:
					return "cellTestFail";
				default:
					return "";
			}
		}

		private string GetLastResultString(CertificateApplicantSkillTest applicantSkillTest)
		{
			var lastTest = applicantSkillTest.RatingTest;
			string lastResultString = string.Empty;

			if (lastTest != null)
			{
				// For a Pass or Fail with a rating of 85, this gives the status text followed by "
				// (85%)".
				if (applicantSkillTest.StatusAsEnum == HRJobApplicantSkillRatingTest.StatusEnum.Pass ||
				    applicantSkillTest.StatusAsEnum == HRJobApplicantSkillRatingTest.StatusEnum.Fail)
				{
					lastResultString = string.Format("{0} ({1}%)", applicantSkillTest.Status,
					                                 lastTest.H3_SkillTestRating);
				}

				if (ShowCompletedDate)
				{
					if (lastTest.CompletionDate.IsValid)
					{
						// The dash is added only when a result precedes it; otherwise the date
						// stands alone.
						if (lastResultString.Length > 0)
							lastResultString += " - ";
						lastResultString += lastTest.CompletionDate.ToShortDateString();
					}
				}
			}

			return lastResultString;
		}

		private string GetTakeExamString(CertificateApplicantSkillTest applicantSkillTest)
		{
			// Pass and Fail both offer a retake here, whether or not a resit is allowed; the click
			// handler checks that.
			switch (applicantSkillTest.StatusAsEnum)
			{
				case HRJobApplicantSkillRatingTest.StatusEnum.Pass:
				case HRJobApplicantSkillRatingTest.StatusEnum.Fail:
					return Res._GetString(57393, "b799cf1b-e5c9-402d-b68d-5b229447ad40", "Retake");
				case HRJobApplicantSkillRatingTest.StatusEnum.Booked:
				case HRJobApplicantSkillRatingTest.StatusEnum.Selected:
				default:
					return Res._GetString(57393, "ae24dff3-5cf7-4009-a024-9a71874ff4b7", "Start Test");
			}
		}

		private string GetStatusString(CertificateApplicantSkillTest applicantSkillTest)
		{
			switch (applicantSkillTest.StatusAsEnum)
			{
				case HRJobApplicantSkillRatingTest.StatusEnum.Pass:
					return string.Format("{0} ({1}%)", applicantSkillTest.Status, applicantSkillTest.RatingTest.H3_SkillTestRating);
				case HRJobApplicantSkillRatingTest.StatusEnum.Fail:
					// A failed test that can be resat shows Retake; otherwise it shows the result
					// with its percentage.
					return applicantSkillTest.RatingTest.CanResitTest
											? Res._GetString(57393, "b799cf1b-e5c9-402d-b68d-5b229447ad40", "Retake")
											: string.Format("{0} ({1}%)", applicantSkillTest.Status, applicantSkillTest.RatingTest.H3_SkillTestRating);
				case HRJobApplicantSkillRatingTest.StatusEnum.Booked:
				case HRJobApplicantSkillRatingTest.StatusEnum.Selected:
					return Res._GetString(57393, "ae24dff3-5cf7-4009-a024-9a71874ff4b7", "Start Test");
				default:
					// Any other status is shown as its raw Status text.
					return applicantSkillTest.Status;
			}
		}

		#endregion

		public void ResetGridPagingAndSelectedIndex()
		{
			// -1 clears the selection and page 0 goes back to the first page, e.g. after the data
			// source changes.
			TestsGridView.SelectedIndex = -1;
			TestsGridView.PageIndex = 0;
		}
	}
}
