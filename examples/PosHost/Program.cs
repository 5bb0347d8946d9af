// Does the POS program's part: reads a request file and hands it to the add-on.
using System;
using System.IO;
using Paytm;

namespace PosHost
{
    class Program
    {
        static void Main(string[] args)
        {
            // Without an argument the default path resolves from the working directory, so this
            // must run from the repository root.
            string json = File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine("examples", "PosHost", "request.json"));
            Console.WriteLine(new PaytmIntegrationClass().PerformTransaction(json));
        }
    }
}
