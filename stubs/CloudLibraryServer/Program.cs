/*
 * Stand-in for the cloud library service (the server behind WebServiceClient, the sign-in, the
 * upload contexts and the media server upload services). It is not the real service: it keeps
 * its records (users, channels, collections, upload contexts, uploaded files) in memory, accepts
 * every sign-in with a user name, and never reports a paid subscription unless test code sets one.
 * Usage: CloudLibraryServer PORT [STORAGE_FOLDER]. It listens on http://127.0.0.1:PORT/; the S3
 * bucket, region and keys it hands out for direct uploads come from its App.config, and so does
 * the account it opens at once (user name and automatic login id), whose personal channel is 2.
 */
using System;
using System.Configuration;
using System.IO;

namespace Renmevik.Stubs.CloudLibraryServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: CloudLibraryServer PORT [STORAGE_FOLDER]");
                return 2;
            }
            string storage = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "CloudLibraryServer");
            using (CloudLibraryHost host = new CloudLibraryHost(int.Parse(args[0]), storage))
            {
                host.S3Bucket = ConfigurationManager.AppSettings["S3Bucket"];
                host.S3Region = ConfigurationManager.AppSettings["S3Region"];
                host.S3AccessKeyId = ConfigurationManager.AppSettings["S3AccessKeyId"];
                host.S3SecretAccessKey = ConfigurationManager.AppSettings["S3SecretAccessKey"];
                host.Start();
                Console.WriteLine("Cloud library stand-in listening on {0}", host.BaseAddress);
                // An account open from the start, for a program that signs in with its automatic login id (the uploader).
                string accountUserName = ConfigurationManager.AppSettings["AccountUserName"];
                if (!string.IsNullOrEmpty(accountUserName))
                {
                    UserRecord account = host.Service.OpenAccount(accountUserName, ConfigurationManager.AppSettings["AccountAutomaticLoginId"]);
                    Console.WriteLine("Account {0}: automatic login id {1}, personal channel {2}", account.UserName, account.AutomaticLoginId, account.PersonalChannelId);
                }
                Console.ReadLine();
            }
            return 0;
        }
    }
}
