/*
 * Parses a Wavefront OBJ text file into a flat, unindexed triangle list. Load collects the v, vt
 * and vn lines into lists and fan-triangulates each f line, and AppendFace resolves each corner's
 * indices against the data read so far. Other directives are ignored. A malformed number or index,
 * or a v, vt or vn line that is too short, throws out of Load.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace osu.GameModes.Play.Rulesets.GaldaRexWorld
{
    internal class SimpleObjModel
    {
        // Interleaved positions/normals/uvs (triangles only)
        internal VertexPNCT[] Vertices;

        public static SimpleObjModel Load(string objPath)
        {
            var pos = new List<Vector3>();
            var nrm = new List<Vector3>();
            var uv  = new List<Vector2>();
            var outVerts = new List<VertexPNCT>();

            string[] lines = File.ReadAllLines(objPath);

            char[] space = new char[] { ' ' };
            var inv = CultureInfo.InvariantCulture;

            for (int li = 0; li < lines.Length; li++)
            {
                string raw = lines[li].Trim();
                // Blank lines and comment lines are skipped; tokens are split on spaces only.
                if (raw.Length == 0 || raw[0] == '#') continue;

                var tok = raw.Split(space, System.StringSplitOptions.RemoveEmptyEntries);
                if (tok.Length == 0) continue;

                switch (tok[0])
                {
                    case "v":  pos.Add(new Vector3(float.Parse(tok[1], inv), float.Parse(tok[2], inv), float.Parse(tok[3], inv))); break;
                    case "vt": uv.Add(new Vector2(float.Parse(tok[1], inv), float.Parse(tok[2], inv))); break;
                    case "vn": nrm.Add(new Vector3(float.Parse(tok[1], inv), float.Parse(tok[2], inv), float.Parse(tok[3], inv))); break;
                    case "f":
                    {
                        // Expect: f v/vt/vn [v/vt/vn ...]
                        if (tok.Length < 4) break; // need at least 3 verts
                        // Fan triangulate
                        // Emit first triangle
                        AppendFace(tok, 1, pos, uv, nrm, outVerts);
                        // Fan the rest
                        for (int k = 3; k < tok.Length - 1; k++)
                        {
                            // A face with n corners becomes n - 2 triangles that share its first
                            // corner: f 1 2 3 4 gives (1,2,3) and then (1,3,4).
                            AppendFace(new string[] { tok[0], tok[1], tok[k], tok[k + 1] }, 1, pos, uv, nrm, outVerts);
                        }
                        break;
                    }
                }
            }

            return new SimpleObjModel { Vertices = outVerts.ToArray() };
        }

        /// <summary>
        /// Takes three corners starting at tok[start]. A corner with no uv or normal keeps a zero
        /// TexCoord or Normal, and a form like 5//2 works because empty parts read as 0.
        /// </summary>
        private static void AppendFace(string[] tok, int start, List<Vector3> pos, List<Vector2> uv, List<Vector3> nrm, List<VertexPNCT> outVerts)
        {
            for (int i = 0; i < 3; i++)
            {
                string part = tok[start + i];
                int vi = 0, ti = 0, ni = 0;
                string[] comp = part.Split('/');
                vi = ParseIndex(comp, 0);
                if (comp.Length > 1 && comp[1].Length > 0) ti = ParseIndex(comp, 1);
                if (comp.Length > 2 && comp[2].Length > 0) ni = ParseIndex(comp, 2);

                VertexPNCT v;
                v = default(VertexPNCT);
                // Some files may omit uv or normal; guard index
                if (vi != 0) v.Position = pos[ToZero(vi, pos.Count)];
                if (ni != 0) v.Normal   = nrm[ToZero(ni, nrm.Count)];
                if (ti != 0) v.TexCoord = uv[ToZero(ti, uv.Count)];
                outVerts.Add(v);
            }
        }

        private static int ParseIndex(string[] p, int idx)
        {
            if (idx >= p.Length || p[idx].Length == 0) return 0;
            int raw = int.Parse(p[idx], CultureInfo.InvariantCulture);
            return raw; // OBJ can be negative; caller converts
        }

        private static int ToZero(int oneBasedOrNeg, int count)
        {
            // Converts 1-based indices to 0-based: 1 becomes 0, and -1 with count 10 becomes 9,
            // the last entry.
            if (oneBasedOrNeg > 0) return oneBasedOrNeg - 1;
            return count + oneBasedOrNeg; // negative index relative to end
        }

        internal struct VertexPNCT
        {
            public Vector3 Position;
            public Vector3 Normal;
            public Vector2 TexCoord;
        }
    }
}
