/*
 * Checks that signing profiles saved through RiskHelper come back onto fresh DSCParameters, and
 * that profile ids and selection behave as the assertions require. Clear deletes every stored
 * profile first, so each test starts from an empty store. Both tests use the same store, which is
 * why parallel runs are turned off for the whole assembly.
 */
using System.Collections.Generic;
using System.Linq;
using DigitalSignature;
using DigitalSignature.Contract;
using DigitalSignature.Contract.Enumeration;
using Xunit;

namespace SignPdf.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// Deletes each profile that ReadTemplate returns, one at a time, so the later Single() and
        /// id checks see only what the test itself saved.
        /// </summary>
        static void Clear()
        {
            var helper = new RiskHelper();
            foreach (var item in helper.ReadTemplate())
                helper.DeleteTemplates(item);
        }

        [Fact]
        public void GetRisk_puts_a_saved_profile_back_on_the_parameters()
        {
            Clear();
            string folder = TestFiles.NewFolder();
            FileDoamin fd = TestFiles.MakePdf(folder, "a.pdf", 3);
            var saved = new DSCParameters { Page = PageNumber.Last, Txt_Reason = "Approved", ImagePosition = imgPosition.Stretch };
            saved.Sourcefile.Add(fd);
            // Builds three pages with only the second (Index 1) enabled. Each page gets one rect
            // whose Left is 100 times its index, so page two has Left 100 and Bottom 200, the
            // values checked after the round trip.
            for (int i = 0; i < 3; i++)
                fd.Page_List.Add(new PageLists { PageNumber = i + 1, Index = i, Enable = i == 1, rects = new List<Rects> { new Rects { Left = 100 * i, Bottom = 200 } } });
            var helper = new RiskHelper { parameters = saved };
            // fd's Page_List is filled after fd was added to Sourcefile, and the assertions show
            // the saved profile still carries those pages.
            helper.SaveTemplates("Approval", "last page");

            TemplateModel template = helper.ReadTemplate().Single();
            var restored = new DSCParameters();
            // The restored parameters name the same file but carry no page list. The assertions
            // require GetRisk to rebuild all three pages from the profile at template.Url.
            restored.Sourcefile.Add(new FileDoamin { FullName = fd.FullName, FileName = fd.FileName });
            new RiskHelper { parameters = restored }.GetRisk(template.Url);

            Assert.Equal("Approval", template.Name);
            Assert.Equal(PageNumber.Last, restored.Page);
            Assert.Equal("Approved", restored.Txt_Reason);
            Assert.Equal(imgPosition.Stretch, restored.ImagePosition);
            PageLists page2 = restored.Sourcefile[0].Page_List[1];
            Assert.Equal(3, restored.Sourcefile[0].Page_List.Count);
            Assert.True(page2.Enable);
            Assert.False(restored.Sourcefile[0].Page_List[0].Enable);
            Assert.Equal(100, page2.rects[0].Left);
            Assert.Equal(200, page2.rects[0].Bottom);
        }

        [Fact]
        public void Ids_are_one_above_the_highest_and_one_profile_is_selected()
        {
            Clear();
            var helper = new RiskHelper { parameters = new DSCParameters() };
            helper.SaveTemplates("one", "");
            helper.SaveTemplates("two", "");
            helper.SaveTemplates("three", "");
            helper.DeleteTemplates(new TemplateModel { Id = 1 });
            helper.DeleteTemplates(new TemplateModel { Id = 3 });
            // The ids are expected to be 1, 2 and 3. Deleting 1 and 3 leaves only 2, the highest
            // remaining id, so "four" must get 3, giving [2, 3].
            helper.SaveTemplates("four", "");

            Assert.Equal(new[] { 2, 3 }, helper.ReadTemplate().Select(e => e.Id).ToArray());

            // Selecting 2 and then 3 must leave only 3 flagged, so selecting one profile has to
            // clear the flag on any other.
            helper.IsSelected(new TemplateModel { Id = 2 });
            TemplateModel selected = helper.IsSelected(new TemplateModel { Id = 3 });

            Assert.True(selected.IsSelected);
            Assert.Equal(new[] { 3 }, helper.ReadTemplate().Where(e => e.IsSelected).Select(e => e.Id).ToArray());
        }
    }
}
