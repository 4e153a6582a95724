/*
 * A two-coordinate point that converts to and from the tagged big-endian wire form. The stream
 * constructor reads the coordinates after the tag, and Serialize puts tag 1 in front, giving 9
 * bytes.
 */
using System;
using System.IO;

namespace Playground
{
  public class Point2i : Point
  {
    public Point2i() {
      X = 0;
      Y = 0;
    }

    /// <summary>
    /// Reads no type tag; X and Y follow as two 4-byte big-endian ints.
    /// </summary>
    public Point2i(Stream stream) {
      var sx = new byte[4];
      var sy = new byte[4];
      stream.ReadExactly(sx, 0, 4);
      stream.ReadExactly(sy, 0, 4);
      // BitConverter works in host order, so the bytes are reversed on little-endian hosts; wire
      // bytes 00 00 01 00 then give 256.
      if (BitConverter.IsLittleEndian) { Array.Reverse(sx); Array.Reverse(sy); }
      X = BitConverter.ToInt32(sx, 0);
      Y = BitConverter.ToInt32(sy, 0);
    }

    public Point2i(int x, int y) {
      X = x;
      Y = y;
    }

    public int X { get; set; }

    public int Y { get; set; }

    public override byte[] Serialize() {
      var sx = BitConverter.GetBytes(X);
      var sy = BitConverter.GetBytes(Y);
      if (BitConverter.IsLittleEndian) { Array.Reverse(sx); Array.Reverse(sy); }
      var signature = new byte[sx.Length + sy.Length + 1];
      // Tag 1 marks a Point2i.
      signature[0] = 1;
      Buffer.BlockCopy(sx, 0, signature, 1, sx.Length);
      Buffer.BlockCopy(sy, 0, signature, 1 + sx.Length, sy.Length);
      return signature;
    }
  }
}
