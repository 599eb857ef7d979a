/*
 * Reads single-value settings from conf files in the application base directory and appends
 * messages to a log file under Logs, one file per day.
 */
using System;
using System.IO;
using System.Linq;

namespace Fenbenix.MeuDelivery.FileManager
{
    public class Manager : FileManagerBase
    {
        public bool IsServer()
        {
            var serverFile = Path.Combine(_baseFolder, "server.conf");
            if (File.Exists(serverFile))
            {
                var server = ReadParamFromFile(serverFile);
                // A missing value also counts as server. An empty file, a first line without '='
                // or a blank value gives true, as does exactly "localhost" (case-sensitive).
                return string.IsNullOrWhiteSpace(server) || server.Equals("localhost");
            }

            return false;
        }

        public string GetOrganizationEmail()
        {
            var orgFile = Path.Combine(_baseFolder, "org.conf");
            if (!File.Exists(orgFile))
            {
                return string.Empty;
            }

            return ReadParamFromFile(orgFile);
        }

        public void WriteToFile(string message)
        {
            string path = Path.Combine(_baseFolder, "Logs");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string filepath = Path.Combine(path, "ServiceLog_" + DateTime.Now.Date.ToString("yyyyMMdd") + ".txt");
            using (StreamWriter writer = new StreamWriter(filepath, true))
            {
                writer.WriteLine(message);
            }
        }

        private string ReadParamFromFile(string file)
        {
            using (var reader = new StreamReader(file))
            {
                // Only the first line is read, and only the text between its first and second '='
                // is returned, so "k=a=b" gives "a". Null comes back when the file has no line or
                // the line has no '='.
                return reader.ReadLine()?.Split('=').Skip(1).FirstOrDefault();
            }
        }
    }
}
