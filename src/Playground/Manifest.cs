/*
 * Describes one asset manifest: a required name, a map from package id to a number, and a map from
 * file name to AssetFile. It reads and writes these as a Thrift struct with field ids 1 to 3. Both
 * maps are created empty in the constructor. Read therefore adds entries to the existing maps, and
 * Write can always count them. Each AssetFile value is read and written through the AssetFile's
 * own Read and Write, nested inside this struct.
 */
using System;
using System.Collections.Generic;
using Thrift.Protocol;

namespace Playground
{
  /// <summary>
  /// The master manifest lists packages by id in Pkgs; a package manifest lists its files in Files.
  /// </summary>
  [Serializable]
  public class Manifest : TBase, TAbstractBase
  {
    public string Name { get; set; }

    public Dictionary<string, long> Pkgs { get; set; }

    public Dictionary<string, AssetFile> Files { get; set; }

    /// <summary>
    /// The maps start empty rather than null, so a manifest read without field 2 or 3 still has
    /// usable empty maps.
    /// </summary>
    public Manifest() {
      Pkgs = new Dictionary<string, long>();
      Files = new Dictionary<string, AssetFile>();
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_name = false;
        iprot.ReadStructBegin();
        while (true)
        {
          TField field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop)
            break;
          // Fields are dispatched by id, and each case also checks the wire type, skipping a known
          // id that carries an unexpected type.
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.String) {
                Name = iprot.ReadString();
                isset_name = true;
              } else {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 2:
              if (field.Type == TType.Map) {
                TMap map = iprot.ReadMapBegin();
                // map.Count comes from the wire header, and exactly that many key and value pairs
                // must be consumed to stay aligned with the stream.
                for (int i = 0; i < map.Count; ++i)
                {
                  string key = iprot.ReadString();
                  // Indexer assignment means a repeated key keeps its last value. For example,
                  // keys a=1 then a=2 leave one entry, a=2.
                  Pkgs[key] = iprot.ReadI64();
                }
                iprot.ReadMapEnd();
              } else {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            case 3:
              if (field.Type == TType.Map) {
                TMap map = iprot.ReadMapBegin();
                for (int i = 0; i < map.Count; ++i)
                {
                  string key = iprot.ReadString();
                  // Each file value is a nested struct, read by a fresh AssetFile that enforces
                  // its own required hash.
                  AssetFile file = new AssetFile();
                  file.Read(iprot);
                  // Entries are added to any already in Files, so reading into a reused Manifest
                  // merges with its old contents.
                  Files[key] = file;
                }
                iprot.ReadMapEnd();
              } else {
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default:
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
        // Only the name is required; a manifest with neither map still reads successfully, with
        // empty maps.
        if (!isset_name)
          throw new TProtocolException(TProtocolException.INVALID_DATA);
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("Manifest"));
        oprot.WriteFieldBegin(new TField("name", TType.String, 1));
        oprot.WriteString(Name);
        oprot.WriteFieldEnd();
        oprot.WriteFieldBegin(new TField("pkgs", TType.Map, 2));
        // The map header carries the entry count, so the count must match the number of pairs
        // written after it.
        oprot.WriteMapBegin(new TMap(TType.String, TType.I64, Pkgs.Count));
        foreach (KeyValuePair<string, long> pkg in Pkgs)
        {
          oprot.WriteString(pkg.Key);
          oprot.WriteI64(pkg.Value);
        }
        oprot.WriteMapEnd();
        oprot.WriteFieldEnd();
        // Both maps are written even when empty, with a count of 0, so a reader always receives
        // fields 2 and 3.
        oprot.WriteFieldBegin(new TField("files", TType.Map, 3));
        oprot.WriteMapBegin(new TMap(TType.String, TType.Struct, Files.Count));
        foreach (KeyValuePair<string, AssetFile> file in Files)
        {
          oprot.WriteString(file.Key);
          // Each file value is written as its own nested struct, matching the nested
          // AssetFile.Read on the other side.
          file.Value.Write(oprot);
        }
        oprot.WriteMapEnd();
        oprot.WriteFieldEnd();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      // Prints the map sizes rather than their contents.
      return "Manifest(Name: " + Name + ", Pkgs: " + Pkgs.Count + ", Files: " + Files.Count + ")";
    }
  }
}
