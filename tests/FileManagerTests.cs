/*
 * Tests the file helpers, each of which works under the application base folder. XMLFileManager
 * zips coupon XML lists into per-status folders. A byte-array extension gunzips UTF-8 text.
 * BackupFileManager builds backup paths, Manager reads the server and organization conf files and
 * writes a daily log, and SatFileManager round-trips a JSON config. Each test deletes the files or
 * folders it depends on before or after it runs, so the outcome does not depend on earlier runs.
 */
using Fenbenix.MeuDelivery.DataAccess;
using Fenbenix.MeuDelivery.DataAccess.DTO.Sat;
using Fenbenix.MeuDelivery.FileManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace Fenbenix.MeuDelivery.Tests
{
    public class FileManagerTests
    {
        private static readonly string BaseFolder = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void SaveToFolderZipsEachListIntoItsFolderAndRemovesTheTemporaryOne()
        {
            var coupons = new List<XmlCouponFile>
            {
                new XmlCouponFile { Filename = "a.xml", Content = "<CFe>a</CFe>" },
                new XmlCouponFile { Filename = "b.xml", Content = "<CFe>b</CFe>" }
            };
            var cancelled = new List<XmlCouponFile> { new XmlCouponFile { Filename = "c.xml", Content = "<CFe>c</CFe>" } };
            var manager = new XMLFileManager();
            // SaveToFolder works in xmlNotas/<organization>. It is cleared first, so the final
            // check sees only folders from this run.
            var temporaryFolders = Path.Combine(BaseFolder, "xmlNotas", "41");
            if (Directory.Exists(temporaryFolders))
            {
                Directory.Delete(temporaryFolders, true);
            }

            // Directory entries end with "/". Authorized coupons go under Autorizadas and
            // cancelled ones under Canceladas.
            var both = ZipFiles(manager.SaveToFolder(NewFolder(), coupons, cancelled, 41));
            Assert.Equal(new[] { "Autorizadas/", "Autorizadas/a.xml", "Autorizadas/b.xml", "Canceladas/", "Canceladas/c.xml" }, both.Keys.OrderBy(k => k));
            Assert.Equal("<CFe>b</CFe>", both["Autorizadas/b.xml"]);
            Assert.Equal("<CFe>c</CFe>", both["Canceladas/c.xml"]);

            // With an empty cancelled list, the zip has no Canceladas folder at all.
            var onlyAuthorized = manager.SaveToFolder(NewFolder(), coupons, new List<XmlCouponFile>(), 41);
            Assert.Matches(@"notas-MeuDelivery-\d{14}\.zip$", onlyAuthorized);
            Assert.Equal(new[] { "Autorizadas/", "Autorizadas/a.xml", "Autorizadas/b.xml" }, ZipFiles(onlyAuthorized).Keys.OrderBy(k => k));

            // The per-call working folders are gone once each zip is made.
            Assert.Empty(Directory.GetDirectories(temporaryFolders));
        }

        [Fact]
        public void DecompressGivesTheGzippedUtf8TextBack()
        {
            // The non-ASCII characters check that the bytes are decoded as UTF-8.
            var text = "<CFe>Pão de queijo</CFe>";
            using (var ms = new MemoryStream())
            {
                // The gzip stream is disposed before ToArray so its final block is written to the
                // memory stream.
                using (var gzip = new GZipStream(ms, CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(text);
                    gzip.Write(bytes, 0, bytes.Length);
                }

                Assert.Equal(text, ms.ToArray().Decompress());
            }
        }

        [Fact]
        public void CreateNewBackupFilePathIsATimestampedZipInAnExistingOrganizationFolder()
        {
            // Removed first, so the test proves CreateNewBackupFilePath creates the organization
            // folder.
            var folder = Path.Combine(BaseFolder, "backup", "7");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            var path = new BackupFileManager().CreateNewBackupFilePath(7);

            Assert.Equal(folder, Path.GetDirectoryName(path));
            Assert.True(Directory.Exists(folder));
            Assert.Matches(@"^\d{8}_\d{6}\.zip$", Path.GetFileName(path));
        }

        [Fact]
        public void ManagerReadsServerAndOrganizationFilesAndAppendsToTheDayLog()
        {
            var serverFile = Path.Combine(BaseFolder, "server.conf");
            var orgFile = Path.Combine(BaseFolder, "org.conf");
            var manager = new Manager();
            try
            {
                // With no server.conf, this is not the server. An empty value or localhost means
                // it is, and any other host name means it is not.
                Assert.False(manager.IsServer());
                File.WriteAllText(serverFile, "server=");
                Assert.True(manager.IsServer());
                File.WriteAllText(serverFile, "server=localhost");
                Assert.True(manager.IsServer());
                File.WriteAllText(serverFile, "server=caixa01");
                Assert.False(manager.IsServer());

                // A missing org.conf gives an empty string, not null.
                Assert.Equal(string.Empty, manager.GetOrganizationEmail());
                File.WriteAllText(orgFile, "email=loja@example.com\nother=line");
                Assert.Equal("loja@example.com", manager.GetOrganizationEmail());
            }
            finally
            {
                File.Delete(serverFile);
                File.Delete(orgFile);
            }

            // The log is named by today's date. Deleting it first leaves exactly the two lines
            // written below.
            var log = Path.Combine(BaseFolder, "Logs", "ServiceLog_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            if (File.Exists(log))
            {
                File.Delete(log);
            }
            manager.WriteToFile("first");
            manager.WriteToFile("second");
            Assert.Equal(new[] { "first", "second" }, File.ReadAllLines(log));
        }

        [Fact]
        public void SatConfigFileReadsBackWhatWasWritten()
        {
            var manager = new SatFileManager<SatComputer>();
            var guid = Guid.NewGuid();
            try
            {
                // Depends on satConfig.json being absent, which the finally block below guarantees
                // for later runs.
                Assert.False(manager.FileExists);
                manager.SetSatConfigFile(new SatComputer { NumeroCaixa = 3, Guid = guid, CodigoOrganizacao = 9 });
                Assert.True(manager.FileExists);

                var read = manager.GetSatConfigFile();
                Assert.Equal(3, read.NumeroCaixa);
                Assert.Equal(guid, read.Guid);
                Assert.Equal(9, read.CodigoOrganizacao);
            }
            finally
            {
                File.Delete(Path.Combine(BaseFolder, "satConfig.json"));
            }
        }

        private static string NewFolder()
        {
            // A fresh GUID folder per call keeps the two SaveToFolder calls from sharing files.
            var folder = Path.Combine(BaseFolder, "zips", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Maps each zip entry name to its text, with directory entries mapped to an empty string.
        /// </summary>
        private static Dictionary<string, string> ZipFiles(string zipPath)
        {
            using (var zip = Ionic.Zip.ZipFile.Read(zipPath))
            {
                return zip.Entries.ToDictionary(e => e.FileName, e =>
                {
                    if (e.IsDirectory)
                    {
                        return string.Empty;
                    }
                    using (var reader = new StreamReader(e.OpenReader()))
                    {
                        return reader.ReadToEnd();
                    }
                });
            }
        }
    }
}
