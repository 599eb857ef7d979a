/*
 * Gives the derived file managers the application base directory as the root for their files.
 */
using System;

namespace Fenbenix.MeuDelivery.FileManager
{
    public abstract class FileManagerBase
    {
        protected static string _baseFolder => AppDomain.CurrentDomain.BaseDirectory;
    }
}
