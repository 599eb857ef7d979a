/*
 * Builds a MySQL connection string once per instance. Only the server address comes from
 * server.conf in the application's base directory, with the loopback address as the fallback.
 * GetConnection returns that string, and GetLocalConnection wraps it in a new, unopened connection
 * that the caller disposes.
 */
using MySql.Data.MySqlClient;
using System.IO;
using System.Linq;

namespace Fenbenix.MeuDelivery.DataAccess
{
    public class Connector
    {
        private readonly string _conexaoBase;
        private string _serverFile = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "server.conf");

        public Connector()
        {
            var serverIP = ReadParamFromFile(_serverFile);
            serverIP = string.IsNullOrEmpty(serverIP) ? "127.0.0.1" : serverIP;

            _conexaoBase = "Server=" + serverIP + ";Port=3307;Database=superdelivery_local;Uid=root;Pwd=<password>;charset=latin1;Old Guids=true";
        }

        public string GetConnection()
        {
            return _conexaoBase;
        }

        public MySqlConnection GetLocalConnection()
        {
            return new MySqlConnection(_conexaoBase);
        }

        private string ReadParamFromFile(string file)
        {
            if (File.Exists(file))
            {
                using (StreamReader sr = new StreamReader(file))
                {
                    var serverAddress = sr.ReadLine()?.Split('=').Skip(1).FirstOrDefault();
                    return serverAddress;
                }
            }
            return string.Empty;
        }
    }
}
