/*
 * Round-trips paper data through PaperService and JsonService on disk, and checks that a failed
 * image download comes out of ImageToBase64 as a WebException.
 */
using System.IO;
using System.Net;
using BELRERIO.ScoringPaper.Data;
using BELRERIO.ScoringPaper.Data.Service;
using BELRERIO.ScoringPaper.Enums;
using WelvaTia.Runtime;
using Xunit;

namespace WelvaTia.Tests
{
    public class DataServiceTests
    {
        [Fact]
        public void PaperServiceSavesAndLoadsPaperData()
        {
            // A fresh name under the temp folder; this test does not create the folder before Save
            // is called.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            PaperData paper = new PaperData { Name = "期中", PageColumn = 2, SheetType = SheetType.K8 };
            paper.Sheets.Add(new SheetData());

            Assert.True(PaperService.Save(paper, dir));
            // The loaded path is the folder, a backslash, the paper's Name and ".xml", so it has
            // to change whenever the Name set above changes.
            PaperData loaded = PaperService.LoadPaperData(dir + "\\期中.xml");

            Assert.Equal("期中", loaded.Name);
            Assert.Equal(2, loaded.PageColumn);
            Assert.Equal(SheetType.K8, loaded.SheetType);
            Assert.Single(loaded.Sheets);
        }

        [Fact]
        public void JsonServiceReadsWhatItWrote()
        {
            // GetTempFileName creates the file empty, so the read below sees only what
            // SaveJsonFile wrote into it.
            string path = Path.GetTempFileName();
            JsonService.SaveJsonFile(JsonService.CovertToJson(new PaperData { Name = "A" }), path);

            Assert.Equal("A", JsonService.LoadFormJsonFile<PaperData>(path).Name);
        }

        [Fact]
        public void ImageToBase64PassesOnAFailedDownload()
        {
            using (PlatformStandIn platform = new PlatformStandIn())
            {
                // Expects the WebException to leave ConvertImageURLToBase64 as it is, rather than
                // a returned fallback value.
                Assert.Throws<WebException>(() => ImageToBase64.ConvertImageURLToBase64(platform.BaseUrl + "/files/none.png"));
            }
        }
    }
}
