/*
 * Exports an organization's coupon XML as a zip. SaveToFolder writes authorized and cancelled
 * coupons into a working folder under xmlNotas/{orgId} named after the current time. It then zips
 * the subfolders that got files into the chosen folder and deletes the working folder.
 */
using Ionic.Zip;
using Fenbenix.MeuDelivery.DataAccess;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Fenbenix.MeuDelivery.FileManager
{
    public class XMLFileManager : FileManagerBase
    {
        public const string XML_FILE_FORMAT = "yyyyMMdd_HHmmss";

        public string GetXmlTempFolder(int organizationId)
        {
            var organizationXmlsFolder = GetXmlFolder(organizationId);
            string folderName = DateTime.Now.ToString(XML_FILE_FORMAT);
            var folder = Path.Combine(organizationXmlsFolder, folderName);
            Directory.CreateDirectory(folder);
            return folder;
        }

        private string GetXmlFolder(int organizationId)
        {
            string organizationXmlsFolder = Path.Combine(_baseFolder, "xmlNotas", organizationId.ToString());
            Directory.CreateDirectory(organizationXmlsFolder);
            return organizationXmlsFolder;
        }

        public string SaveToFolder(string selectedFolder, IEnumerable<XmlCouponFile> authorizedCupons, IEnumerable<XmlCouponFile> cancelledCoupons, int orgId)
        {
            string temporaryXmlArchivingFolder = GetXmlTempFolder(orgId);
            string authorizedFolder = Path.Combine(temporaryXmlArchivingFolder, "Autorizadas");
            SaveXmlToFolder(authorizedFolder, authorizedCupons);

            string cancelledFolder = Path.Combine(temporaryXmlArchivingFolder, "Canceladas");
            SaveXmlToFolder(cancelledFolder, cancelledCoupons);

            string date = DateTime.Now.ToString("ddMMyyyyHHmmss");
            string filePath = Path.Combine(selectedFolder, $"notas-MeuDelivery-{date}.zip");
            using (ZipFile zip = new ZipFile())
            {
                // A category with no coupons has no folder on disk, so it is left out of the zip.
                // When both are empty, the zip is saved with no entries.
                if (authorizedCupons.Any())
                {
                    zip.AddDirectoryByName("Autorizadas");
                    zip.AddDirectory(authorizedFolder, "Autorizadas");
                }

                if (cancelledCoupons.Any())
                {
                    zip.AddDirectoryByName("Canceladas");
                    zip.AddDirectory(cancelledFolder, "Canceladas");
                }

                zip.Save(filePath);
            }
            // This runs after the using block, so the zip is saved and released before the folder
            // and its files are deleted recursively.
            Directory.Delete(temporaryXmlArchivingFolder, true);

            return filePath;
        }

        private void SaveXmlToFolder(string targetFolder, IEnumerable<XmlCouponFile> couponFiles)
        {
            // Empty input creates no folder. Each sequence is enumerated more than once here and
            // in SaveToFolder, so a lazy query runs again each time.
            if (couponFiles.Any())
            {
                Directory.CreateDirectory(targetFolder);

                foreach (var couponFile in couponFiles)
                {
                    // A repeated Filename overwrites the earlier file.
                    File.WriteAllText(Path.Combine(targetFolder, couponFile.Filename), couponFile.Content);
                }
            }
        }
    }
}
