/*
 * Stores one configuration object of type T as JSON in satConfig.json in the application base
 * directory.
 */
using Newtonsoft.Json;
using System.IO;

namespace Fenbenix.MeuDelivery.FileManager
{
    public class SatFileManager<T> : FileManagerBase
    {
        private static readonly string FILE_NAME = "satConfig.json";
        private string FilePath => Path.Combine(_baseFolder, FILE_NAME);

        public bool FileExists => File.Exists(FilePath);

        public T GetSatConfigFile()
        {
            // File.ReadAllText throws when the file is missing, so callers should check FileExists
            // first.
            var fileStr = File.ReadAllText(FilePath);
            return JsonConvert.DeserializeObject<T>(fileStr);
        }

        public void SetSatConfigFile(T file)
        {
            var json = JsonConvert.SerializeObject(file);
            // Each save replaces the whole file.
            File.WriteAllText(FilePath, json);
        }
    }
}
