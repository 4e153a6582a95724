// Stand-in for the backend's CMS: builds packages and Thrift-compact manifests from the content folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using MessagePack;
using Playground;
using Thrift.Protocol;
using Thrift.Transport;

namespace PlaygroundServer
{
    // Every served file is [16-byte MD5 of payload][4-byte LE length][payload]; a .json file is served as MsgPack without its extension.
    public class Content
    {
        private readonly SortedDictionary<string, SortedDictionary<string, byte[]>> m_packages = new SortedDictionary<string, SortedDictionary<string, byte[]>>();
        private Dictionary<long, Dictionary<string, byte[]>> m_files;

        public Content(string folder)
        {
            foreach (string dir in Directory.GetDirectories(folder))
            {
                SortedDictionary<string, byte[]> files = new SortedDictionary<string, byte[]>();
                foreach (string file in Directory.GetFiles(dir))
                {
                    byte[] payload = File.ReadAllBytes(file);
                    string name = Path.GetFileName(file);
                    if (name.EndsWith(".json"))
                    {
                        payload = MessagePackSerializer.Serialize<object>(FromJson(JsonDocument.Parse(payload).RootElement));
                        name = Path.GetFileNameWithoutExtension(name);
                    }
                    files[name] = payload;
                }
                m_packages[Path.GetFileName(dir)] = files;
            }
            Build();
        }

        // Replaces (or with null removes) one file of a package and rebuilds the manifests.
        public void Set(string package, string file, byte[] payload)
        {
            if (!m_packages.ContainsKey(package))
                m_packages[package] = new SortedDictionary<string, byte[]>();
            if (payload == null)
                m_packages[package].Remove(file);
            else
                m_packages[package][file] = payload;
            Build();
        }

        // Served file (header + payload) by package id and name, or null.
        public byte[] Get(long id, string name)
        {
            Dictionary<string, byte[]> files;
            byte[] data;
            if (m_files.TryGetValue(id, out files) && files.TryGetValue(name, out data))
                return data;
            return null;
        }

        public static string Hash(byte[] wrapped)
        {
            return Convert.ToHexString(wrapped, 0, 16).ToLowerInvariant();
        }

        private void Build()
        {
            Dictionary<long, Dictionary<string, byte[]>> files = new Dictionary<long, Dictionary<string, byte[]>>();
            Manifest master = new Manifest() { Name = "master" };
            long id = 0;
            foreach (KeyValuePair<string, SortedDictionary<string, byte[]>> pkg in m_packages)
            {
                master.Pkgs[pkg.Key] = ++id;
                Manifest man = new Manifest() { Name = pkg.Key };
                Dictionary<string, byte[]> served = new Dictionary<string, byte[]>();
                foreach (KeyValuePair<string, byte[]> file in pkg.Value)
                {
                    served[file.Key] = Wrap(file.Value);
                    man.Files[file.Key] = new AssetFile(Hash(served[file.Key]));
                }
                served["manifest.thrift"] = Wrap(Serialize(man));
                files[id] = served;
            }
            files[0] = new Dictionary<string, byte[]>() { { "manifest.thrift", Wrap(Serialize(master)) } };
            m_files = files;
        }

        private static byte[] Serialize(TBase value)
        {
            TMemoryBuffer buffer = new TMemoryBuffer();
            value.Write(new TCompactProtocol(buffer));
            return buffer.GetBuffer();
        }

        private static byte[] Wrap(byte[] payload)
        {
            return MD5.HashData(payload).Concat(BitConverter.GetBytes(payload.Length)).Concat(payload).ToArray();
        }

        public static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => (object)p.Name, p => FromJson(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(FromJson).ToArray();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
