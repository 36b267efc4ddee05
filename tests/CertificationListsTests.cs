/*
 * Seeds the data the certification list pages need and checks those pages over HTTP. SeedLists
 * extends the shared CertificationSite: its constructor calls it after creating the main Applicant
 * and saves everything afterwards, so Test can link each test set and attempt to that applicant.
 * Skills of three categories (ACC, ASS, SKL) and several countries carry tests, attempts and
 * training materials, and Test records the keys that later checks need in PassedAttempt and
 * ValuationTest. The test class drives the pages with a Browser, and Click replays an ASP.NET
 * postback link found in the page HTML.
 */
using System;
using System.Text.RegularExpressions;
using CargoWise.EntityFramework;
using CargoWise.Types;
using Enterprise.Certification.Business;
using Enterprise.Recruiter.Business;
using Xunit;
using TestStatus = Enterprise.Recruiter.Business.HRJobApplicantSkillRatingTest.StatusEnum;

namespace Enterprise.Tests
{
    public partial class CertificationSite
    {
        /// <summary>
        /// E-mail and full name of the second seeded applicant, who is allowed skill tests only;
        /// the menu test signs in with it and expects the other sections to be refused.
        /// </summary>
        public const string SkillsOnlyEmail = "sam@example.com";
        /// <summary>
        /// PassedAttempt is overwritten on each Pass attempt, so after the Forwarding 101 pass
        /// seeded last it holds that attempt, whose detail page must show Forwarding 101, Pass and
        /// 90. ValuationTest is the key the exam window name is built from.
        /// </summary>
        public ZGuid PassedAttempt, ValuationTest;

        /// <summary>Ann's accreditations, assessment and skill test with attempts; Sam, who may use skill tests only.</summary>
        partial void SeedLists(BusinessObjectFactory factory)
        {
            var sam = factory.New<CertificateApplicant>();
            sam.HA_FullName = sam.HA_EmailAddress = SkillsOnlyEmail;
            // Uses the fixture's shared Password, so SignIn with only this e-mail works.
            sam.SetPassword(Password);
            sam.AllowSkillTests = true;
            // Country codes decide what a sign-in for AU sees: AU and empty-country skills are
            // listed, the FR skill is not.
            var broking = Skill(factory, "Customs Broking", "ACC", "AU");
            // One pass and one fail on this skill give its list row a pass count of 1 and a fail
            // count of 1.
            Test(factory, broking, "Customs Basics", 0, TestStatus.Pass, 85);
            // The 30-day lockout, with an attempt made today, is what makes Retake answer with the
            // 30 day(s) wait message.
            Test(factory, broking, "Tariff Classification", 30, TestStatus.Fail, 40);
            // No status means no attempt, so the page offers Start Test; the name's 9 characters
            // make the test URL end in 9.
            ValuationTest = Test(factory, broking, "Valuation", 0, null, 0).PK;
            // One material of each type; after the skill is selected they show with the video and
            // document icons, and before that the materials header stays hidden.
            foreach (var type in new[] { "VID", "PDF" })
            {
                var material = factory.New<JobSkillMaterial>();
                material.HM_HS = broking.PK;
                material.HM_Description = material.Type = type;
            }
            // The only test of a skill with an empty country, and it is passed, so the skill
            // counts as completed; seeded after Customs Basics, its attempt is the final
            // PassedAttempt.
            Test(factory, Skill(factory, "Freight Forwarding", "ACC", ""), "Forwarding 101", 0, TestStatus.Pass, 90);
            Test(factory, Skill(factory, "French Customs", "ACC", "FR"), "Douane", 0, null, 0);
            // No attempts at all, so the in-progress page must leave this skill out.
            Test(factory, Skill(factory, "Warehousing", "ACC", "AU"), "Warehouse Safety", 0, null, 0);
            // Category ASS puts it on the assessments page; lockout -1 makes it not certifiable,
            // and its fail at 30 shows as Fail (30%) with pass mark 60 + 13 = 73.
            Test(factory, Skill(factory, "Numeracy", "ASS", "AU"), "Numeracy Test", -1, TestStatus.Fail, 30);
            // Category SKL puts it only on the skill tests page, with pass mark 60 + 12 = 72 and
            // no attempt.
            Test(factory, Skill(factory, "Typing", "SKL", ""), "Typing Speed", 0, null, 0);
        }

        static JobSkill Skill(BusinessObjectFactory factory, string description, string category, string country)
        {
            var skill = factory.New<JobSkill>();
            skill.HS_SkillDescription = description;
            skill.HS_Category = category;
            skill.HS_CountryCode = country;
            return skill;
        }

        /// <summary>A test set for Ann (lockout -1: not certifiable; pass mark and URL from the name's length), with an attempt today if a status is given.</summary>
        AutoHRJobSkillTest Test(BusinessObjectFactory factory, JobSkill skill, string name, int lockout, TestStatus? status, decimal rating)
        {
            var test = factory.New<AutoHRJobSkillTest>();
            test.HT_HS = skill.PK;
            test.HT_TestName = name;
            // The pass mark comes from the name length: Numeracy Test has 13 characters, giving
            // 73, the value the assessments page must show.
            test.HT_PassMark = 60 + name.Length;
            // A negative lockout both marks the test not certifiable and is stored as the lockout
            // days.
            test.HT_IsCertifiable = lockout >= 0;
            test.HT_LockoutDays = lockout;
            test.HT_TestUrl = "http://exam.example/" + name.Length;
            // Every test gets a set linking it to the main Applicant, which must already exist
            // when SeedLists runs; the skills-only applicant gets none.
            var set = factory.New<CertificateApplicantSkillTest>();
            set.HY_HA = Applicant.PK;
            set.HY_HT = test.PK;
            if (status != null)
            {
                var attempt = factory.New<HRJobApplicantSkillRatingTest>();
                attempt.H3_HA = Applicant.PK;
                attempt.H3_HT = test.PK;
                attempt.H3_Status = status.Value;
                attempt.H3_SkillTestRating = rating;
                // Completion is the current time, so the assessments check matches any non-blank
                // date text rather than a fixed value.
                attempt.H3_CompletionDate = DateTime.Now;
                if (status == TestStatus.Pass)
                    PassedAttempt = attempt.PK;
            }
            return test;
        }
    }

    [Collection("certification site")]
    public class CertificationListsTests
    {
        readonly CertificationSite site;

        public CertificationListsTests(CertificationSite site)
        {
            this.site = site;
        }

        /// <summary>Clicks the first postback link with the text after the row text.</summary>
        static string Click(Browser browser, string text, string row = "")
        {
            // Matches the HTML-encoded __doPostBack('target','argument') call directly before the
            // link text, searching from where the row text first appears. An empty row gives index
            // 0 and searches the whole page; row text missing from the page gives -1, and Match
            // then throws.
            var link = new Regex("__doPostBack\\(&#39;([^&]+)&#39;,&#39;([^&]*)&#39;\\)\">" + Regex.Escape(text)).Match(browser.Page, browser.Page.IndexOf(row));
            Assert.True(link.Success, text);
            // Posts the event target and argument taken from the link, as the page's postback
            // script would.
            return browser.Post(null, "__EVENTTARGET", link.Groups[1].Value, "__EVENTARGUMENT", link.Groups[2].Value);
        }

        [Fact]
        public void AccreditationsListSelectsFiltersAndSorts()
        {
            var browser = site.SignIn();
            var page = browser.Get("AllAccreditations.aspx");
            // The two seeded attempts give this row pass and fail counts of 1 each; French Customs
            // is absent because sign-in chose AU.
            Assert.Contains(">Customs Broking</a></td><td>62</td><td class=\"cellTestsPassCount\">1</td><td class=\"cellTestsFailCount\">1</td><td>2</td>", page);
            Assert.Contains(">Warehousing<", page);
            Assert.DoesNotContain("French Customs", page);
            Assert.Contains("TrainingMaterialsHeader\" style=\"display:none", page);
            page = Click(browser, "Customs Broking");
            Assert.Contains("Tariff Classification", page);
            Assert.Contains("<img title=\"Document\" src=\"Images/adobepdf.gif\" />PDF", page);
            Assert.Contains("<img title=\"Video\" src=\"Images/adobeflash.gif\" />VID", page);
            Assert.DoesNotContain("TrainingMaterialsHeader\" style=\"display:none", page);
            // Sorting by the column header drops the selection, so the selected skill's tests
            // disappear.
            page = Click(browser, "Skill Description");
            Assert.DoesNotContain("Tariff Classification", page);
            // The checkbox's full control name is read from the page, then posted as both the
            // event target and a checked value.
            var checkBox = Regex.Match(page, "name=\"([^\"]*ShowNonCompletedOnlyCheckBox)\"").Groups[1].Value;
            page = browser.Post(null, "__EVENTTARGET", checkBox, checkBox, "on");
            // With only non-completed skills shown, Freight Forwarding, whose single test was
            // passed, drops out while Customs Broking stays.
            Assert.DoesNotContain("Freight Forwarding", page);
            Assert.Contains("Customs Broking", page);
        }

        [Fact]
        public void CompletedAndInProgressAccreditations()
        {
            var browser = site.SignIn();
            var page = browser.Get("Completed.aspx");
            Assert.True(page.Contains("Freight Forwarding") && !page.Contains("Customs Broking"));
            page = browser.Get("InProgress.aspx");
            // Customs Broking has a pass and a fail, Freight Forwarding is fully passed and
            // Warehousing has no attempt, so only the first counts as in progress.
            Assert.True(page.Contains("Customs Broking") && !page.Contains("Freight Forwarding") && !page.Contains("Warehousing"));
        }

        [Fact]
        public void AssessmentsAndSkillTestsListTheirCategory()
        {
            var browser = site.SignIn();
            var page = browser.Get("Assessments/AllAssessments.aspx");
            Assert.Contains("<th scope=\"col\">Status</th><th scope=\"col\">Pass Mark</th><th scope=\"col\">Completed Date</th>", page);
            Assert.Matches("Numeracy Test</td><td class=\"cellTestFail\"><a [^>]*>Fail \\(30%\\)</a></td><td>73</td><td>\\S+", page);
            Assert.DoesNotContain("Typing", page);
            // The SKL test appears only on the skill tests page, unattempted, with pass mark 72.
            Assert.Matches("Typing Speed</td><td><a [^>]*>Start Test</a></td><td>72</td>", browser.Get("SkillTests/AllSkillTests.aspx"));
        }

        [Fact]
        public void LaunchingAnExamConfirmsOrExplains()
        {
            var browser = site.SignIn();
            browser.Get("AllAccreditations.aspx");
            Click(browser, "Customs Broking");
            var page = Click(browser, "Start Test", "Valuation");
            // The launch script asks for confirmation, then opens the test URL ending in 9 with a
            // qdata parameter.
            Assert.Contains("Are you sure?')) { slideLoginAndSessionExpiration(); window.open('http://exam.example/9?qdata=", page);
            // The window name joins ExamPage with the Valuation test key, hyphens removed.
            Assert.Contains("', 'ExamPage" + site.ValuationTest.ToString().Replace("-", "") + "'); }", page);
            page = Click(browser, "Retake", "Tariff Classification");
            Assert.Contains("alert('You have to wait for 30 day(s) after your last attempt to resit the exam.')", page);
            browser.Get("Assessments/AllAssessments.aspx");
            Assert.Contains("alert('You have previously attempted this test.')", Click(browser, "Fail (30%)"));

            // A fresh browser signs in through a token whose OC value is an empty Guid, not as the
            // main applicant.
            browser = new Browser(site.Url);
            browser.Get("Login.aspx?qdata=" + System.Net.WebUtility.UrlEncode(site.Token("OC", Guid.Empty.ToString())));
            browser.Post("SigninBtn", "CountryDropDown", "AU");
            browser.Get("SkillTests/AllSkillTests.aspx");
            Assert.Contains("alert('Exams are not available for", Click(browser, "Start Test", "Typing Speed"));
        }

        [Fact]
        public void ExamDetailShowsTheRatingTest()
        {
            var browser = site.SignIn();
            var page = browser.Get("ExamDetail.aspx?PK=" + site.PassedAttempt);
            Assert.True(page.Contains("<span>Forwarding 101</span>") && page.Contains("<span>Pass</span>") && page.Contains("<span>90</span>"));
            // An unknown key still renders the page heading, just with no exam data.
            page = browser.Get("ExamDetail.aspx?PK=" + Guid.NewGuid());
            Assert.Contains("<h1>Exam Detail</h1>", page);
            Assert.DoesNotContain("Forwarding 101", page);
        }

        [Fact]
        public void MenuAndPagesFollowTheAllowFlags()
        {
            var browser = site.SignIn(CertificationSite.SkillsOnlyEmail);
            Assert.Contains("SkillTests/AllSkillTests.aspx", browser.Page);
            Assert.DoesNotContain("AllAccreditations.aspx\"", browser.Page);
            Assert.DoesNotContain("Assessments/AllAssessments.aspx", browser.Page);
            // Opening a section the applicant is not allowed ends on the Error page with the
            // not-authorized message.
            Assert.Contains("You are not authorized to view this page", browser.Get("AllAccreditations.aspx"));
            Assert.Contains("Error.aspx", browser.Address.ToString());
        }
    }
}
