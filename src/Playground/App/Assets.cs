/*
 * Shared state of the static Assets class: the master manifest that isInited checks, the server
 * protocol, host, port and URI prefix that Init fills in, and the counters and queue that limit
 * concurrent downloads. Release and Wipe reset this state and the on-disk asset folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using Thrift.Protocol;
using Thrift.Transport;
using Playground.Transport;
using Playground.Utils;

namespace Playground.App
{
    public static partial class Assets
    {
        private static Manifest _manifest;

        public static bool isInited
        {
            // True once a master manifest is loaded.
            get { return null != _manifest; }
        }

        public static void Release()
        {
            _manifest = null;
            // A new queue drops queued downloads that have not yet started.
            downloadQueue = new Queue<QueuedDownload>();
        }

        public static void Wipe()
        {
            string path = BasePath();
            if(Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            // The folder is recreated empty so later writes under BasePath find it in place.
            Directory.CreateDirectory(path);
        }

        private static string _proto = "https://";

        private static int _port = 443;
        private static string _host = String.Empty;
        private static string _uri = String.Empty;

        private static int currentSimultaneousDownloads = 0;
        private static int maxSimultaneousDownloads = 5;

        private static Queue<QueuedDownload> downloadQueue = new Queue<QueuedDownload>();

        private const int _retryCount = 3;
        private const string _pkgZipName = "pkg.zip";
    }
}
