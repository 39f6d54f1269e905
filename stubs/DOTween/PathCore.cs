// Stand-in for DOTween's path plugin (DG.Tweening.Plugins.Core.PathCore.Path): headless stand-in written for this project, not Demigiant's code.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>
    /// A path from the start position through the waypoints: straight segments (Linear) or a Catmull-Rom curve
    /// sampled with subdivisionsXSegment points per segment. GetPoint moves at constant speed along it.
    /// </summary>
    public class Path
    {
        public PathType type;
        public int subdivisionsXSegment;
        public Vector3[] wps;
        public float length;
        Vector3[] points;
        float[] dist;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type;
            this.subdivisionsXSegment = subdivisionsXSegment < 1 ? 1 : subdivisionsXSegment;
            wps = (Vector3[])waypoints.Clone();
        }

        /// <summary>Builds the path from the tween's start position; a first waypoint equal to it is not repeated.</summary>
        internal void StartFrom(Vector3 start)
        {
            var p = new List<Vector3> { start };
            foreach (var w in wps)
            {
                if ((w - p[p.Count - 1]).magnitude > 1e-5f)
                {
                    p.Add(w);
                }
            }
            var samples = new List<Vector3> { start };
            for (int i = 0; i + 1 < p.Count; i++)
            {
                if (type == PathType.Linear)
                {
                    samples.Add(p[i + 1]);
                    continue;
                }
                Vector3 p0 = p[i > 0 ? i - 1 : i], p1 = p[i], p2 = p[i + 1], p3 = p[i + 2 < p.Count ? i + 2 : i + 1];
                for (int s = 1; s <= subdivisionsXSegment; s++)
                {
                    float t = (float)s / subdivisionsXSegment, t2 = t * t, t3 = t2 * t;
                    samples.Add(0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3));
                }
            }
            points = samples.ToArray();
            dist = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
            {
                dist[i] = dist[i - 1] + (points[i] - points[i - 1]).magnitude;
            }
            length = dist[dist.Length - 1];
        }

        /// <summary>The point at fraction perc (0..1) of the path's length.</summary>
        public Vector3 GetPoint(float perc)
        {
            if (points.Length == 1 || perc <= 0)
            {
                return points[0];
            }
            if (perc >= 1)
            {
                return points[points.Length - 1];
            }
            float d = perc * length;
            int i = 1;
            while (i < dist.Length - 1 && dist[i] < d)
            {
                i++;
            }
            float seg = dist[i] - dist[i - 1];
            return seg <= 0 ? points[i] : points[i - 1] + (points[i] - points[i - 1]) * ((d - dist[i - 1]) / seg);
        }
    }
}
