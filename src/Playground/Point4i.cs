/*
 * Holds four integers, X, Y, W and H, and converts them to and from a big-endian binary form.
 * Serialize writes a tag byte of 3 and then the four integers in that order. The Stream
 * constructor reads those 16 bytes back in the same order. Like the three-value layout, it does
 * not read the tag byte, so the caller must consume that byte first.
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
        public class Point4i : Point2i
        {

            public Point4i() {
                X = 0;
                Y = 0;
                W = 0;
                H = 0;
            }
            public Point4i(Stream stream) {
                var sx = new byte[4];
                var sy = new byte[4];
                var sw = new byte[4];
                var sh = new byte[4];
                // The reads must follow Serialize's order of X, Y, W, H. Swapping any two would
                // give each field another field's value without any error.
                stream.ReadExactly(sx, 0, 4);
                stream.ReadExactly(sy, 0, 4);
                stream.ReadExactly(sw, 0, 4);
                stream.ReadExactly(sh, 0, 4);

                // Each value arrives big-endian and is reversed on little-endian hosts before
                // ToInt32. For example, FF FF FF FE becomes -2.
                if (BitConverter.IsLittleEndian) { Array.Reverse(sx); Array.Reverse(sy); Array.Reverse(sw); Array.Reverse(sh); }

                X = BitConverter.ToInt32(sx, 0);
                Y = BitConverter.ToInt32(sy, 0);
                W = BitConverter.ToInt32(sw, 0);
                H = BitConverter.ToInt32(sh, 0);
            }

            public Point4i(int x, int y, int w, int h) {
                X = x;
                Y = y;
                W = w;
                H = h;
            }
            public int W { get; set; }
            public int H { get; set; }

            public override byte[] Serialize() {
                var sx = BitConverter.GetBytes(X);
                var sy = BitConverter.GetBytes(Y);
                var sw = BitConverter.GetBytes(W);
                var sh = BitConverter.GetBytes(H);

                if (BitConverter.IsLittleEndian) { Array.Reverse(sx); Array.Reverse(sy); Array.Reverse(sw); Array.Reverse(sh); }

                // The result is 17 bytes: the tag at 0, X at 1–4, Y at 5–8, W at 9–12 and H at
                // 13–16.
                var signature = new byte[sx.Length + sy.Length + sw.Length + sh.Length + 1];
                // This tag byte differs from the 2 written for three values, so the leading byte
                // tells the two layouts apart.
                signature[0] = 3;

                Buffer.BlockCopy(sx, 0, signature, 1, sx.Length);
                Buffer.BlockCopy(sy, 0, signature, 1 + sx.Length, sy.Length);
                Buffer.BlockCopy(sw, 0, signature, 1 + sx.Length + sy.Length, sw.Length);
                Buffer.BlockCopy(sh, 0, signature, 1 + sx.Length + sy.Length + sw.Length, sh.Length);

                return signature;
            }
        }
}
