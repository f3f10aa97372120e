using System;
using System.IO;
using System.Threading;
using DigitalSignature;
using DigitalSignature.Contract;
using Xunit;

namespace SignPdf.Tests
{
    public class LogAndLicenceTests
    {
        [Fact]
        public void GetData_lists_the_log_latest_first_and_numbered()
        {
            new ReadWriteData().WriteFile("first.pdf", "PFX");
            Thread.Sleep(1100);
            new ReadWriteData().WriteFile("second.pdf", "Token");

            var data = new ReadWriteData().GetData();

            Assert.Equal("second.pdf", data[0].File);
            Assert.Equal("first.pdf", data[1].File);
            Assert.Equal(new[] { 1, 2 }, new[] { data[0].SNo, data[1].SNo });
            // The stamp runs from year to second, so a later day always sorts higher.
            Assert.Equal(Convert.ToInt64(DateTime.Now.ToString("yyyyMMdd")), data[0].Trnx / 1000000);
        }

        [Fact]
        public void VersionCheck_gives_a_new_user_the_trial()
        {
            var para = new DSCParameters();
            para.VersionCheck(new UserModel());

            Assert.True(para.FreeVersion);
            Assert.False(para.EnablePaidVersion);
            Assert.Equal(3, para.TrailCount);
            Assert.False(para.ExpireKey);
        }

        [Fact]
        public void VersionCheck_marks_a_key_past_its_expiry()
        {
            var para = new DSCParameters();
            para.VersionCheck(new UserModel { Licencekey = "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE-B20200131" });

            Assert.False(para.FreeVersion);
            Assert.True(para.VersionB);
            Assert.True(para.ExpireKey);
        }

        [Fact]
        public void DuplicateFolder_keeps_a_free_name_and_numbers_a_taken_one()
        {
            string target = TestFiles.NewFolder();

            Assert.Equal("Signed", Directorys.DuplicateFolder("", "Signed"));
            Assert.Equal("Signed", Directorys.DuplicateFolder(target, "Signed"));
            Directory.CreateDirectory(Path.Combine(target, "Signed"));
            Assert.Equal("Signed_1", Directorys.DuplicateFolder(target, "Signed"));
            Directory.CreateDirectory(Path.Combine(target, "Signed_1"));
            Assert.Equal("Signed_2", Directorys.DuplicateFolder(target, "Signed_1"));
        }
    }
}
