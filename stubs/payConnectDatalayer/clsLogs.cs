// Stand-in for the POS maker's logger (clsLogs in payConnectDatalayer.dll): appends a
// timestamped line to <name>.log in the application's folder.
using System;
using System.IO;

namespace payConnectDatalayer
{
    public class clsLogs
    {
        private readonly string path;

        public clsLogs(string name)
        {
            path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".log");
        }

        public void info(string msg)
        {
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
        }
    }
}
