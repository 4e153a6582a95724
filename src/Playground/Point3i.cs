/*
 * Holds three integers and converts them to and from a big-endian binary form. Serialize writes a
 * tag byte of 2 followed by X, Y and Z. The Stream constructor reads only the three integers, so
 * the caller must consume the tag byte before calling it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using Stores;

namespace Playground
{
        public class Point3i : Point2i
        {

            public Point3i() {
                X = 0;
                Y = 0;
                Z = 0;
            }
            public Point3i(Stream stream) {
                var sx = new byte[4];
                var sy = new byte[4];
                var sz = new byte[4];
                // ReadExactly throws if the stream ends before four bytes arrive, so a truncated
                // record fails instead of giving partial values.
                stream.ReadExactly(sx, 0, 4);
                stream.ReadExactly(sy, 0, 4);
                stream.ReadExactly(sz, 0, 4);

                // Reversing only on little-endian hosts keeps the wire order big-endian on every
                // host. For example, the bytes 00 00 00 05 decode to 5.
                if (BitConverter.IsLittleEndian) { Array.Reverse(sx); Array.Reverse(sy); Array.Reverse(sz); }

                X = BitConverter.ToInt32(sx, 0);
                Y = BitConverter.ToInt32(sy, 0);
                Z = BitConverter.ToInt32(sz, 0);
            }

            public Point3i(int x, int y, int z) {
                X = x;
                Y = y;
                Z = z;
            }
            public int Z { get; set; }

            public override byte[] Serialize() {
                var sx = BitConverter.GetBytes(X);
                var sy = BitConverter.GetBytes(Y);
                var sz = BitConverter.GetBytes(Z);

                if (BitConverter.IsLittleEndian) { Array.Reverse(sx); Array.Reverse(sy); Array.Reverse(sz); }

                // The result is 13 bytes: the tag at offset 0, X at 1–4, Y at 5–8 and Z at 9–12.
                var signature = new byte[sx.Length + sy.Length + sz.Length + 1];
                signature[0] = 2;

                Buffer.BlockCopy(sx, 0, signature, 1, sx.Length);
                Buffer.BlockCopy(sy, 0, signature, 1 + sx.Length, sy.Length);
                Buffer.BlockCopy(sz, 0, signature, 1 + sx.Length + sy.Length, sz.Length);

                return signature;
            }
        }
}
