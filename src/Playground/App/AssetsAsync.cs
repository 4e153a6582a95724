/*
 * Downloads, verifies and caches asset packages that Thrift manifests describe. Init asks the CMS
 * for the asset host, port and URI prefix, then fetches the master manifest, which maps package
 * names to ids; each package manifest maps file names to hash strings. The Load and
 * LoadAssetBundle methods check the cached file against its hash, download it when it is missing
 * or stale, and report through callbacks, retrying a set number of times. Every download goes
 * through DownloadAsset, which caps how many run at once. Each cached file starts with a 16-byte
 * MD5 of the bytes after a 20-byte header, then a 4-byte length, then the data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Thrift.Protocol;
using Thrift.Transport;
using Playground.Transport;
using Playground.Utils;
using UnityEngine;

namespace Playground.App
{
    /// <summary>
    /// Callback for requests that yield a value; the loaders below pass null results together with
    /// any error other than Error.NONE.
    /// </summary>
    public delegate void ReqResultsDel<T>(T results, Error error);

    public static partial class Assets
    {
        /// <summary>
        /// Arguments of a DownloadAsset call that is held back while the download limit is reached.
        /// A default value, whose uri is null, means nothing was dequeued.
        /// </summary>
        private struct QueuedDownload
        {
            public string uri;
            public string path;
            public ReqDel del;
            public ReqFloatDel progDel;
            
            public QueuedDownload(string uri, string path, ReqDel del, ReqFloatDel progDel)
            {
                this.uri = uri;
                this.path = path;
                this.del = del;
                this.progDel = progDel;
            }
        }

        /// <summary>
        /// Coroutine component that fills BasePath from the playground_assets folder under
        /// streamingAssets, reading each file through WWW by its path.
        /// </summary>
        private class StreamingAssetCopy : MonoBehaviour
        {
            public ReqDel del;

            public StreamingAssetCopy()
            {

            }

            /// <summary>
            /// Unity runs an IEnumerator Start as a coroutine. This one copies every manifest named
            /// in manifests.csv, then every file listed in each package manifest, and calls del at
            /// the end.
            /// </summary>
            public IEnumerator Start()
            {
                String streamPath = Path.Combine(Application.streamingAssetsPath, "playground_assets");
                String manifestList = Path.Combine(streamPath, "manifests.csv");
                String basePath = BasePath();
                // manifests.csv holds comma-separated file names, for example
                // "master.manifest,ui.manifest", and each name is copied to the same name under
                // BasePath.
                WWW www = new WWW(manifestList);

                yield return www;

                if(null != www.bytes)
                {
                    UnityEngine.Debug.Log("[Assets Android] We should be good to go!");
                    String list = Encoding.UTF8.GetString(www.bytes);
                    Directory.CreateDirectory(basePath);

                    string[] manifests = list.Split(',');
                    for (int i = 0; i < manifests.Length; ++i)
                    {
                        String curSrc = Path.Combine(streamPath, manifests[i]);
                        WWW curData = new WWW(curSrc);
                        yield return curData;

                        String curDst = Path.Combine(basePath, manifests[i]);
                        // Any name that resolves outside BasePath, such as one containing "..", is
                        // skipped.
                        if(IsInsideBasePath(curDst))
                        {
                            File.WriteAllBytes(curDst, curData.bytes);
                        }
                    }

                    // The master manifest copied above is read back here to find the packages.
                    // Asset files are written byte for byte with their header, so ProcessFile
                    // later verifies them the same way it verifies downloaded files.
                    Manifest masterMF = LoadManifest("master");
                    Dictionary<string, long> packages = masterMF.Pkgs;
                    foreach(KeyValuePair<string, long> pkg in packages)
                    {
                        String pkgName = pkg.Key;
                        Manifest packageMF = LoadManifest(pkgName);
                        
                        String packagePath = Path.Combine(basePath, pkgName);
                        String packageSAPath = Path.Combine(streamPath, pkgName);
                        if(!IsInsideBasePath(packagePath))
                        {
                            continue;
                        }
                        Directory.CreateDirectory(packagePath);

                        foreach(KeyValuePair<string, AssetFile> asset in packageMF.Files)
                        {
                            String assetName = asset.Key;
                            String assetDst = Path.Combine(packagePath, assetName);
                            if(!IsInsideBasePath(assetDst))
                            {
                                continue;
                            }
                            WWW curAssetData = null;

                            curAssetData = new WWW(Path.Combine(packageSAPath, assetName));
                            yield return curAssetData;
                            File.WriteAllBytes(assetDst, curAssetData.bytes);
                        }
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("[Assets Android] Failed to find th path or it already exists");
                    UnityEngine.Debug.Log("[Assets Android] Streaming Assets Exists? " + (null != www.bytes));
                    UnityEngine.Debug.Log("[Assets Android] Base Path Exists? " + Directory.Exists(basePath));
                }

                // Error.NONE is reported on both branches, including when manifests.csv could not
                // be read.
                if(null != del)
                {
                    del.Invoke(Error.NONE);
                }
            }
        }

        /// <summary>
        /// Seeds the cache only when BasePath does not exist yet, and otherwise calls back at once.
        /// Init and Wipe both create BasePath, so this must run before either of them or it skips
        /// the copy. The coroutine needs a GameObject to run on; DontDestroyOnLoad keeps that
        /// object alive across scene loads until the wrapped callback destroys it.
        /// </summary>
        public static void CopyStreamingAsset(ReqDel del = null)
        {
            String path = BasePath();

            if(false == Directory.Exists(path))
            {
                GameObject theGO = new GameObject();
                GameObject.DontDestroyOnLoad(theGO);
                theGO.name = "Streaming Assets Loader";
                StreamingAssetCopy copier = theGO.AddComponent<StreamingAssetCopy>();
                // The loader object is destroyed before the caller's callback runs.
                copier.del = (Error err) =>
                {
                    GameObject.Destroy(theGO);
                    if(null != del)
                    {
                        del(err);
                    }
                };
            }
            else if(null != del)
            {
                del(Error.NONE);
            }
        }
        
        /// <summary>
        /// Copies the files of sourceDirName into destDirName, and with copySubDirs set recurses
        /// into every subfolder. It throws DirectoryNotFoundException when the source is missing.
        /// </summary>
        private static void DirectoryCopy(String sourceDirName, String destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                // With overwrite set to false, a destination file that already exists makes CopyTo
                // throw.
                file.CopyTo(temppath, false);
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }


        #region Init


        /// <summary>
        /// Requests "/cms/info/{game}/{stage}/{build}" in lower case. A reply such as "h,8443,/p"
        /// sets _host to "h", _port to 8443 and _uri to "/p", and then the master manifest is
        /// validated. The reply "failed" gives GAME_SERVER_UNAVAILABLE, and any other field count
        /// gives NET_GENERIC.
        /// </summary>
        public static void Init(ReqDel del = null)
        {
            string uri = "/cms/info/" + Manager.GameID.ToLower() + "/" + Manager.StageID.ToLower() + "/" + Manager.ClientBuild.ToLower();
            
            string path = BasePath();
            
            if(!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // This request always uses 443, because _port is not known until the reply sets it.
            int port = 443;
            Http.Get(_proto + Manager.ServerIP, port, uri, (byte[] data, Error err) =>
            {
                if(Error.NONE == err)
                {
                    string respStr = Encoding.UTF8.GetString(data, 0, data.Length);
                    if(respStr != "failed")
                    {
                        string[] result = respStr.Split(',');
                        if(3 == result.Length)
                        {
                            _host = result[0];
                            _port = int.Parse(result[1]);
                            _uri = result[2];
                            ValidateMasterManifest(del);
                        }
                        else if(null != del)
                        {
                            del(Error.NET_GENERIC);
                        }
                    }
                    else if(null != del)
                    {
                        del(Error.GAME_SERVER_UNAVAILABLE);
                    }
                }
                else if(null != del)
                {
                    del(err);
                }
            });
        }
        #endregion

        /// <summary>
        /// Fetches the master manifest again using the host settings that Init stored, so Init must
        /// have succeeded first.
        /// </summary>
        public static void Update(ReqDel del = null)
        {
            ValidateMasterManifest(del);
        }

        /// <summary>
        /// Clean does nothing until a master manifest is loaded.
        /// </summary>
        public static void ManualClean()
        {
            Clean();
        }

        #region Packages

        /// <summary>
        /// Brings a whole package up to date. InitPkg makes sure the master and package manifests
        /// are current. CleanManifest then deletes local files the manifest no longer lists, and
        /// ProcessFiles verifies or downloads every listed file one at a time. Both branches
        /// process all keys; the first one also creates the folder.
        /// </summary>
        public static void Load(string pkgName, ReqDel del = null)
        {
            InitPkg(pkgName, (Error error) =>
            {
                if(Error.NONE == error)
                {
                    // InitPkg reports Error.NONE only after it has found pkgName in Pkgs, so this
                    // lookup finds the key.
                    long pkgId = _manifest.Pkgs[pkgName];
                    Manifest man = LoadManifest(pkgName);
                    CleanManifest(man);

                    string path = BasePath() + "/" + pkgName;
                    if(!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                        List<string> keys = new List<string>(man.Files.Keys);
                        ProcessFiles(pkgName, pkgId, keys, man, del);
                    }
                    else
                    {
                        List<string> keys = new List<string>(man.Files.Keys);
                        ProcessFiles(pkgName, pkgId, keys, man, del);
                    }
                }
                else if(null != del)
                {
                    del(error);
                }
            });
        }

        /// <summary>
        /// Uses _retryCount (3), which allows up to four attempts.
        /// </summary>
        public static void Load(string pkgName, string assetName, ReqStreamDel del)
        {
            Load(pkgName, assetName, _retryCount, del);
        }

        /// <summary>
        /// Does not call Init, so without a master manifest it fails with NET_INVALID_ASSET. An
        /// unknown package or an unreadable package manifest gives NET_INVALID_PACKAGE, and an
        /// asset missing from the manifest gives NET_INVALID_PACKAGE_ASSET. With retryCount 3, a
        /// failing ProcessFile reruns the whole lookup with 2, 1 and 0 before it passes the error
        /// out.
        /// </summary>
        public static void Load(string pkgName, string assetName, int retryCount, ReqStreamDel del)
        {
            if(null != _manifest)
            {
                long pkgId = -1;
                if(_manifest.Pkgs.TryGetValue(pkgName, out pkgId))
                {
                    Manifest man = LoadManifest(pkgName);
                    AssetFile file = null;
                    if(null == man)
                    {
                        del(null, Error.NET_INVALID_PACKAGE);
                    }
                    else if(man.Files.TryGetValue(assetName, out file))
                    {
                        //Manifest is valid, and we have the asset in the manifest

                        string hash = file.Hash;
                        ProcessFile(pkgName, pkgId, assetName, hash, (Error errorFile) => 
                        {
                            if(Error.NONE == errorFile)
                            {
                                // The stream is positioned after the 20-byte header. Nothing here
                                // closes it, so the callback receives an open file.
                                del(LoadStreamRaw(pkgName, assetName), Error.NONE);
                            }
                            else if(retryCount > 0)
                            {
                                Load(pkgName, assetName, retryCount - 1, del);
                            }
                            else
                            {
                                del(null, errorFile);
                            }
                        });
                    }
                    else
                    {
                        del(null, Error.NET_INVALID_PACKAGE_ASSET);
                    }
                }
                else
                {
                    del(null, Error.NET_INVALID_PACKAGE);
                }
            }
            else
            {
                del(null, Error.NET_INVALID_ASSET);
            }
        }

        public static void Load(string pkgName, string assetName, ReqByteDel del)
        {
            Load(pkgName, assetName, _retryCount, del);
        }

        /// <summary>
        /// Same checks and retries as the stream overload, but delivers the payload as a byte array
        /// read by LoadBytesRaw.
        /// </summary>
        public static void Load(string pkgName, string assetName, int retryCount, ReqByteDel del)
        {
            if(null != _manifest)
            {
                long pkgId = -1;
                if(_manifest.Pkgs.TryGetValue(pkgName, out pkgId))
                {
                    Manifest man = LoadManifest(pkgName);
                    if(man != null)
                    {
                        AssetFile file = null;
                        if(man.Files.TryGetValue(assetName, out file))
                        {
                            //Manifest is valid, and we have the asset in the manifest

                            string hash = file.Hash;
                            ProcessFile(pkgName, pkgId, assetName, hash, (Error errorFile) => 
                            {
                                if(Error.NONE == errorFile)
                                {
                                    del(LoadBytesRaw(pkgName, assetName), Error.NONE);
                                }
                                else if(retryCount > 0)
                                {
                                    Load(pkgName, assetName, retryCount - 1, del);
                                }
                                else
                                {
                                    del(null, errorFile);
                                }
                            });
                        }
                        else
                        {
                            del(null, Error.NET_INVALID_PACKAGE_ASSET);
                        }
                    }
                    else
                    {
                        del(null, Error.NET_INVALID_PACKAGE);
                    }
                }
                else
                {
                    del(null, Error.NET_INVALID_PACKAGE);
                }
            }
            else
            {
                del(null, Error.NET_INVALID_ASSET);
            }
        }

        /// <summary>
        /// Reads the payload after the 16-byte hash and the length field, sizing the buffer from
        /// that length. When platformBased is set, the folder gets the platform string and "_" as a
        /// prefix, so if GetPlatformString returns "X", package "ui" is read from "X_ui". Returns
        /// null when the file is missing or reading throws.
        /// </summary>
        public static byte[] LoadBytesRaw(string pkgName, string assetName, bool platformBased = false)
        {
            byte[] data = null;
            FileStream stream = null;
            try
            {
                var platformPkg = platformBased ? Utils.Convert.GetPlatformString() + "_" : string.Empty;
                string path = BasePath() + "/" + platformPkg + pkgName + "/" + assetName;
                byte[] hash = new byte[16];
                byte[] length = new byte[4];
                
                if(File.Exists(path))
                {
                    stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                    stream.Read(hash, 0, 16);
                    stream.Read(length, 0, 4);
                    int bytesToRead = BitConverter.ToInt32(length, 0); //swap indexes if converting to big-endian
                    data = new byte[bytesToRead];
                    bytesToRead = stream.Read(data, 0, bytesToRead);
                    stream.Close();
                }
                else 
                {
                    Debug.Log("[Playground] Attempted to load raw bytes for a package that doesn't exist: " + pkgName + ", " + assetName + "\n" + path);
                    data = null;
                }
            }
            catch (Exception e)
            {
                if(null != stream)
                {
                    stream.Close();
                }
                Debug.Log("[Playground] Unable to load raw bytes for package '" + pkgName + "', asset '" + assetName + "'\n" + e.Message + "\n" + e.StackTrace);
                data = null;
            }
            return data;
        }
        

        /// <summary>
        /// Never adds a platform prefix. A missing file makes the FileStream constructor throw,
        /// which is caught, so the method returns null.
        /// </summary>
        public static Stream LoadStreamRaw(string pkgName, string assetName)
        {
            Stream stream;
            try
            {
                string path = BasePath() + "/" + pkgName + "/" + assetName;
                byte[] hash = new byte[16];
                byte[] length = new byte[4];
                
                stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                stream.Read(hash, 0, 16);
                stream.Read(length, 0, 4);
            }
            catch
            {
                Debug.Log("[Playground] Unable to load raw stream for package '" + pkgName + "', asset '" + assetName + "'");
                stream = null;
            }
            return stream;
        }

        #region  Asset Bundles

        /// <summary>
        /// These overloads set the asset name to the package name when none is given, and set
        /// platformBased to true unless told otherwise. All of them end in the five-argument
        /// version with _retryCount.
        /// </summary>
        public static void LoadAssetBundle(string package, ReqResultsDel<AssetBundle> cb)
        {
            LoadAssetBundle(package, package, true, cb);
        }

        public static void LoadAssetBundle(string package, bool platformBased, ReqResultsDel<AssetBundle> cb)
        {
            LoadAssetBundle(package, package, platformBased, cb);
        }

        public static void LoadAssetBundle(string package, string asset, ReqResultsDel<AssetBundle> cb)
        {
            LoadAssetBundle(package, asset, true, cb);
        }

        public static void LoadAssetBundle(string package, string asset, bool platformBased, ReqResultsDel<AssetBundle> del)
        {
            LoadAssetBundle(package, asset, platformBased, _retryCount, del);
        }

        /// <summary>
        /// The manifest lookup and ProcessFile use the prefixed packageName. LoadBytesRaw gets the
        /// unprefixed package plus the flag and adds the same prefix itself, so both read the same
        /// folder.
        /// </summary>
        public static void LoadAssetBundle(string package, string asset, bool platformBased, int retryCount, ReqResultsDel<AssetBundle> del)
        {
            var packageName = package;
            if (platformBased)
            {
                packageName = Utils.Convert.GetPlatformString() + "_" + packageName;
            }

            if(null != _manifest)
            {
                long pkgId = -1;
                if(_manifest.Pkgs.TryGetValue(packageName, out pkgId))
                {
                    Manifest man = LoadManifest(packageName);
                    if(man != null)
                    {
                        AssetFile file = null;
                        if(man.Files.TryGetValue(asset, out file))
                        {
                            //Manifest is valid, and we have the asset in the manifest

                            string hash = file.Hash;
                            ProcessFile(packageName, pkgId, asset, hash, (Error errorFile) =>
                            {
                                if(Error.NONE == errorFile)
                                {
                                    byte[] data = LoadBytesRaw(package, asset, platformBased);
                                    del(AssetBundle.LoadFromMemory(data), Error.NONE);
                                }
                                else if(retryCount > 0)
                                {
                                    LoadAssetBundle(package, asset, platformBased, retryCount - 1, del);
                                }
                                else
                                {
                                    del(null, errorFile);
                                }
                            });
                        }
                        else
                        {
                            del(null, Error.NET_INVALID_PACKAGE_ASSET);
                        }
                    }
                    else
                    {                        
                        // When the package manifest is missing or unreadable, it is fetched again
                        // and the load restarts with one retry fewer, failing once none are left.
                        ValidateManifest(pkgId, packageName, retryCount - 1, (Error errManifest) => 
                        {
                            // Whether or not the refetch succeeded, any retry left runs the whole
                            // lookup again.
                            if(retryCount > 0)
                            {
                                LoadAssetBundle(package, asset, platformBased, retryCount - 1, del);
                            }
                            else
                            {
                                del(null, errManifest);
                            }
                        });
                    }
                }
                else
                {
                    del(null, Error.NET_INVALID_PACKAGE);
                }
            }
            else
            {
                del(null, Error.NET_INVALID_ASSET);
            }
        }

        #endregion

        #endregion

        #region Helpers

        /// <summary>
        /// Recursively deletes each folder directly under BasePath whose name is not a key in the
        /// master Pkgs. For folders that are tracked, it deletes files their manifest no longer
        /// lists. Only folders are considered, so the .manifest files at the root stay.
        /// </summary>
        private static void Clean()
        {
            if(null == _manifest)
            {
                return;//We can't clean anything
                //since we don't have any of the info from the master manifest
            }

            String path = BasePath();
            String[] subDirs = Directory.GetDirectories(path);
            List<string> pkgKeys = new List<string>(_manifest.Pkgs.Keys);

            for(int i = 0; i < subDirs.Length; ++i)
            {
                string localDir = Path.GetFileName(subDirs[i]);
                if(!pkgKeys.Contains(localDir))
                {
                    //This directory doesn't exist in our master manifest
                    //We should delete it, it's not needed anymore
                    Directory.Delete(subDirs[i], true);
                }
                else
                {
                    //This is a directory we're tracking
                    //We can clean it of files that aren't in its manifest anymore
                    Manifest man = LoadManifest(localDir);
                    if(null != man)
                    {
                        CleanManifest(man);
                    }
                }
            }
        }

        #region  Download
        
        // Packages

        private static void InitPkg(string pkgName, ReqDel del = null)
        {
            // Runs Init first when no master manifest is loaded, then validates the package
            // manifest. A package missing from Pkgs gives NET_INVALID_PACKAGE.
            if(null == _manifest)
            {
                Init((Error error) =>
                {
                    if(Error.NONE != error)
                    {
                        if(null != del)
                        {
                            del(error);
                        }
                    }
                    else if(null != _manifest.Pkgs && _manifest.Pkgs.ContainsKey(pkgName))
                    {
                        long pkgId = _manifest.Pkgs[pkgName];
                        ValidateManifest(pkgId, pkgName, _retryCount, del);
                    }
                    else if(null != del)
                    {
                        del(Error.NET_INVALID_PACKAGE);
                    }
                });
            }
            else if(null != _manifest.Pkgs && _manifest.Pkgs.ContainsKey(pkgName))
            {
                long pkgId = _manifest.Pkgs[pkgName];
                ValidateManifest(pkgId, pkgName, _retryCount, del);
            }
            else if(null != del)
            {
                del(Error.NET_INVALID_PACKAGE);
            }
        }

        /// <summary>
        /// Starts at most maxSimultaneousDownloads (5) transfers. A sixth call while five are
        /// running is queued, and when any download finishes it starts the next queued one, so the
        /// queue drains one for one. The count drops before del runs, so a download started from
        /// inside del can take the freed slot ahead of queued entries.
        /// </summary>
        private static void DownloadAsset(string uri, string path, ReqDel del, ReqFloatDel progDel = null)
        {
            #region Downloads Queue

            bool canDLNow = false;
            lock(downloadQueue)
            {
                if(Assets.currentSimultaneousDownloads < Assets.maxSimultaneousDownloads)
                {
                    canDLNow = true;
                }
                else
                {
                    downloadQueue.Enqueue(new QueuedDownload(uri, path, del, progDel));
                }
            }

            #endregion

            if(canDLNow)
            {
                Assets.currentSimultaneousDownloads++;
                Playground.Transport.Http.Download(_proto + _host, _port, uri, path, (Dictionary<string, string> info, Error error) =>
                {
                    Assets.currentSimultaneousDownloads--;
                    if(null != del)
                    {
                        del(error);
                    }

                    #region Pull from the queue
                    QueuedDownload nextToDL = new QueuedDownload();
                    lock(downloadQueue)
                    {
                        if(downloadQueue.Count > 0)
                        {
                            nextToDL = downloadQueue.Dequeue();
                        }
                    }
                    #endregion

                    // A null uri means the queue was empty.
                    if(!string.IsNullOrEmpty(nextToDL.uri))
                    {
                        DownloadAsset(nextToDL.uri, nextToDL.path, nextToDL.del, nextToDL.progDel);
                    }
                }, null);
            }
        }

        /// <summary>
        /// The master manifest is validated as package id 0 under the name "master". _manifest is
        /// set only after validation succeeds, and it stays null if the file then fails to parse.
        /// </summary>
        private static void ValidateMasterManifest(ReqDel del = null)
        {
            ValidateManifest(0, "master", _retryCount, (Error error) =>
            {
                if(Error.NONE == error)
                {
                    _manifest = LoadManifest("master");
                    if(null != del)
                    {
                        del(error);
                    }
                }
                else if(null != del)
                {
                    del(error);
                }
            });
        }

        /// <summary>
        /// Checks that the path stays inside BasePath, then keeps a local file only if both its
        /// internal MD5 and the manifest hash match. Otherwise the file is deleted and downloaded
        /// again. After a download the file is checked again, and a mismatch is deleted and
        /// reported as NET_DOWNLOAD_FAILED. A download error with no file on disk is passed through
        /// unchanged.
        /// </summary>
        private static void ProcessFile(string pkgName, long pkgID, string fileName, string hash, ReqDel del)
        {
            string path = BasePath() + "/" + pkgName + "/" + fileName;

            if(!IsInsideBasePath(path))
            {
                if(null != del)
                {
                    del(Error.NET_DOWNLOAD_FAILED);
                }
                return;
            }

            bool downloadFile = true;
            if(File.Exists(path))
            {
                if(VerifyFileHash(path, hash))
                {
                    downloadFile = false;
                }
                else
                {
                    File.Delete(path);
                }
            }

            if(downloadFile)
            {
                // For example, _uri "/p", pkgID 7 and "a.bin" give "/p/7/a.bin".
                string uri = _uri + "/" + pkgID + "/" + fileName;
                DownloadAsset(uri, path, (Error error) =>
                {
                    if(File.Exists(path) && !VerifyFileHash(path, hash))
                    {
                        File.Delete(path);
                        error = Error.NET_DOWNLOAD_FAILED;
                    }

                    if(null != del)
                    {
                        del(error);
                    }
                }, null);
            }
            else if(null != del)
            {
                del(Error.NONE);
            }
        }
 
        /// <summary>
        /// Starts a pass over every key with an empty failure list and _retryCount retries.
        /// </summary>
        private static void ProcessFiles(string pkgName, long pkgID, List<string> keys, Manifest man, ReqDel del = null)
        {
            ProcessFiles(pkgName, pkgID, keys, new List<string>(), _retryCount, man, del);
        }
    
        /// <summary>
        /// Handles one key at a time and removes it from keys, so the caller's list is used up.
        /// Failed names are collected and then retried in passes over only those names. If 2 of 10
        /// files fail, the next pass tries just those 2, and after three retry passes that still
        /// fail the result is NET_DOWNLOAD_FAILED without the names.
        /// </summary>
        private static void ProcessFiles(string pkgName, long pkgID, List<string> keys, List<string> failed, int retryCount, Manifest man, ReqDel del = null)
        {
            if(keys.Count > 0)
            {
                string fileName = keys[0];
                keys.RemoveAt(0);

                //Crudely exclude the package zip because we should only be downloading what's needed

                if(_pkgZipName != fileName)
                {
                    ProcessFile(pkgName, pkgID, fileName, man.Files[fileName].Hash, (Error error) =>
                    {
                        if(Error.NONE == error)
                        {
                            ProcessFiles(pkgName, pkgID, keys, failed, retryCount, man, del);
                        }
                        else
                        {
                            failed.Add(fileName);
                            ProcessFiles(pkgName, pkgID, keys, failed, retryCount, man, del);
                        }
                    });
                }
                else
                {
                    ProcessFiles(pkgName, pkgID, keys, failed, retryCount, man, del);
                }
            }
            else if(failed.Count > 0)
            {
                if(retryCount > 0)
                {
                    ProcessFiles(pkgName, pkgID, failed, new List<string>(), retryCount - 1, man, del);
                }
                else if(null != del)
                {
                    del(Error.NET_DOWNLOAD_FAILED);
                }
            }
            else if (null != del)
            {
                del(Error.NONE);
            }
        }

        /// <summary>
        /// Downloads the package's pkg.zip into its folder and passes on the download error without
        /// checking a hash.
        /// </summary>
        private static void ProcessPackage(string pkgName, long pkgId, Manifest man, ReqDel del = null)
        {
            string path = BasePath() + "/" + pkgName + "/" + _pkgZipName;

            string uri = _uri + "/" + pkgId + "/" + _pkgZipName;

            DownloadAsset(uri, path, (Error error) =>
            {
                if(File.Exists(path))
                {

                }

                if(null != del)
                {
                    del(error);
                }
            }, null);
        }

        /// <summary>
        /// Validates the manifests of the listed packages one after another and stops at the first
        /// error. The key is removed inside the callback, so keys[0] still names the current
        /// package while its request is running.
        /// </summary>
        private static void ProcessPackages(List<string> keys, ReqDel del = null)
        {
            if(keys.Count > 0)
            {
                string curPkg = keys[0];
                long pkgId = _manifest.Pkgs[curPkg];

                ValidateManifest(pkgId, curPkg, _retryCount, (Error error) => 
                {
                    keys.RemoveAt(0);
                    if(Error.NONE == error)
                    {
                        ProcessPackages(keys, del);
                    }
                    else if(null != del)
                    {
                        del(error);
                    }
                });
            }
            else if(null != del)
            {
                del(Error.NONE);
            }
        }


        #endregion

        #region Cleaning

        /// <summary>
        /// Deletes only top-level files in the package folder whose names are not keys in
        /// man.Files; subfolders are left alone.
        /// </summary>
        private static void CleanManifest(Manifest man)
        {
            string path = Path.Combine(BasePath(), man.Name);
            if(!IsInsideBasePath(path))
            {
                return;
            }
            if(Directory.Exists(path))
            {
                string[] files = Directory.GetFiles(path);
                for(int i = 0, iMax = files.Length; i < iMax; ++i)
                {
                    string fileName = Path.GetFileName(files[i]);
                    if(!man.Files.ContainsKey(fileName))
                    {
                        File.Delete(files[i]);
                    }
                }
            }
        }

        #endregion Cleaning

        #region Manifest

        /// <summary>
        /// Reads "&lt;package&gt;.manifest": 20 header bytes, which are the hash and the length,
        /// followed by a Thrift compact-encoded Manifest. If parsing fails, the file is deleted and
        /// null is returned so that a later ValidateManifest copies a fresh one into place.
        /// </summary>
        private static Manifest LoadManifest(string package)
        {
            string path = BasePath() + "/" + package + ".manifest";
            Manifest man = null;

            if(File.Exists(path))
            {
                FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);

                byte[] hash = new byte[20];
                TStreamTransport stransport = new TStreamTransport(fileStream, null);
                TCompactProtocol iprot = new TCompactProtocol(stransport);

                try
                {
                    stransport.ReadAll(hash, 0, 20);
                    man = TMemoryBuffer.DeSerialize<Manifest>(iprot);
                }
                catch
                {
                    stransport.Close();
                    File.Delete(path);
                    man = null;
                }
                stransport.Close();

            }
            return man;
        }

        /// <summary>
        /// Reads the etag for the package's manifest.thrift and stores the manifest as
        /// "&lt;etag&gt;.manifest", so each server version is downloaded once. It then copies that
        /// file to "&lt;pkgName&gt;.manifest", which LoadManifest reads. With retry 3 there are up
        /// to four attempts, and a negative retry fails at once with NET_DOWNLOAD_FAILED.
        /// </summary>
        private static void ValidateManifest(long pkgId, string pkgName, int retry, ReqDel del = null)
        {
            if(retry >= 0)
            {
                string uri = _uri + "/" + pkgId + "/manifest.thrift";
                Http.Info(_proto + _host, _port, uri, pkgName, (Dictionary<string, string> info, Error error) =>
                {
                    if(Error.NONE == error)
                    {
                        // Quotes are removed from the etag, so "\"abc\"" becomes abc.
                        string etag = info["etag"].Replace("\"", string.Empty);
                        string pathEtag = BasePath() + "/" + etag + ".manifest";
                        string pathName = BasePath() + "/" + pkgName + ".manifest";

                        if(!IsInsideBasePath(pathEtag) || !IsInsideBasePath(pathName))
                        {
                            if(null != del)
                            {
                                del(Error.NET_DOWNLOAD_FAILED);
                            }
                            return;
                        }

                        if(!File.Exists(pathEtag))
                        {
                            DownloadAsset(uri, pathEtag, (Error error2) =>
                            {
                                if(Error.NONE == error2)
                                {
                                    if(VerifyFileHash(pathEtag))
                                    {
                                        File.Copy(pathEtag, pathName, true);
                                        if(null != del)
                                        {
                                            // error is Error.NONE on this path.
                                            del(error);
                                        }
                                    }
                                    else
                                    {
                                        File.Delete(pathEtag);
                                        if(retry > 0)
                                        {
                                            ValidateManifest(pkgId, pkgName, retry - 1, del);
                                        }
                                        else if(null != del)
                                        {
                                            del(Error.NET_DOWNLOAD_FAILED);
                                        }
                                    }
                                }
                                else if(null != del)
                                {
                                    del(error2);
                                }
                            });
                        }
                        else if(VerifyFileHash(pathEtag))
                        {
                            File.Copy(pathEtag, pathName, true);
                            if(null != del)
                            {
                                del(error);
                            }
                        }
                        else
                        {
                            // A cached etag file that fails its check is deleted and refetched.
                            // Once retry reaches 0, the recursive call with -1 ends in the failure
                            // branch.
                            File.Delete(pathEtag);
                            ValidateManifest(pkgId, pkgName, retry - 1, del);
                        }
                    }
                    else if(retry > 0)
                    {
                        ValidateManifest(pkgId, pkgName, retry - 1, del);
                    }
                    else if(null != del)
                    {
                        del(error);
                    }
                });
            }
            else if(null != del)
            {
                del(Error.NET_DOWNLOAD_FAILED);
            }
        }
        #endregion
        
        public static string BasePath()
        {
            return Path.Combine(Manager.BasePath, "playground_assets");
        }

        /// <summary>
        /// GetFullPath resolves "..", and the root gets a trailing separator, so a sibling folder
        /// like "playground_assets2" does not match. The comparison is ordinal and case-sensitive.
        /// </summary>
        private static bool IsInsideBasePath(string path)
        {
            string root = Path.GetFullPath(BasePath()).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Checks only that the file agrees with itself: the MD5 of everything after the 20-byte
        /// header must equal the first 16 bytes. Files shorter than 20 bytes fail, and the length
        /// field is not checked against the data.
        /// </summary>
        private static bool VerifyFileHash(string filePath)
        {
            using(MD5 md5 = MD5.Create())
            {
                using(FileStream fileStream = File.OpenRead(filePath))
                {
                    //Assumes the file uses a prefix length for the hash check
                    byte[] hash = new byte[16];

                    if(fileStream.Read(hash, 0, 16) == 16)
                    {
                        byte[] prefixLength = new byte[4];
                        if(fileStream.Read(prefixLength, 0, 4) == 4)
                        {
                            return Compare.Binary(md5.ComputeHash(fileStream), hash);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the same self-check as above and also requires the stored hash, written as hex, to
        /// equal the manifest's hash string.
        /// </summary>
        private static bool VerifyFileHash(string filePath, string hash)
        {
            using(MD5 md5 = MD5.Create())
            {
                using(FileStream fileStream = File.OpenRead(filePath))
                {
                    //Assumes the file uses a prefix length for the hash check
                    byte[] hashBuf = new byte[16];

                    if(fileStream.Read(hashBuf, 0, 16) == 16)
                    {
                        byte[] prefixLength = new byte[4];
                        if(fileStream.Read(prefixLength, 0, 4) == 4)
                        {                            
                            return Compare.Binary(md5.ComputeHash(fileStream), hashBuf)
                            && HashCompare(hashBuf, hash);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Writes each byte as two lowercase hex digits, so bytes 0x0A, 0xFF give "0aff". The
        /// comparison is case-sensitive, so a manifest hash in upper case does not match.
        /// </summary>
        private static bool HashCompare(byte[] hashBuf, string hash)
        {
            StringBuilder sb = new StringBuilder(); 

            for (int i = 0; i < hashBuf.Length; i++)
            {
                sb.Append(hashBuf[i].ToString("x2"));
            }

            string hashStr = sb.ToString();
            return 0 == string.Compare(hashStr, hash);            
        }

        #endregion

    }
}
