// Stand-in for the Triangle.NET library (TriangleNet.Mesh, .Geometry, .Data) and its demo's UPolygon: a small
// Delaunay triangulator (Bowyer-Watson) that keeps each triangle whose centroid lies inside an outline ring
// and inside no hole ring.
using System;
using System.Collections.Generic;
using UnityEngine;
using TriangleNet.Data;
using TriangleNet.Geometry;

namespace TriangleNet.Geometry
{
	public class Point
	{
		public double x;
		public double y;

		public Point(double x, double y)
		{
			this.x = x;
			this.y = y;
		}

		public Point(Vector2 v) : this(v.x, v.y) { }
	}

	public class InputGeometry
	{
		internal List<Point> points = new List<Point>();
		internal List<List<Point>> rings = new List<List<Point>>();
		internal List<List<Point>> holes = new List<List<Point>>();

		public void AddPoint(double x, double y)
		{
			points.Add(new Point(x, y));
		}

		public void AddRing(IEnumerable<Point> ring)
		{
			List<Point> list = new List<Point>(ring);
			rings.Add(list);
			points.AddRange(list);
		}

		public void AddRingAsHole(IEnumerable<Point> ring)
		{
			List<Point> list = new List<Point>(ring);
			holes.Add(list);
			points.AddRange(list);
		}
	}
}

namespace TriangleNet.Data
{
	public class Vertex : Point
	{
		public int id;

		public Vertex(double x, double y, int id) : base(x, y)
		{
			this.id = id;
		}
	}

	public class Triangle
	{
		public int id;
		internal Vertex[] vertices;

		internal Triangle(int id, Vertex v0, Vertex v1, Vertex v2)
		{
			this.id = id;
			vertices = new Vertex[] { v0, v1, v2 };
		}

		public Vertex GetVertex(int index)
		{
			return vertices[index];
		}
	}
}

namespace TriangleNet
{
	public class Mesh
	{
		public Dictionary<int, Vertex> vertices = new Dictionary<int, Vertex>();
		public Dictionary<int, Triangle> triangles = new Dictionary<int, Triangle>();

		public void Triangulate(InputGeometry input)
		{
			vertices.Clear();
			triangles.Clear();
			List<Vertex> points = new List<Vertex>();
			HashSet<KeyValuePair<double, double>> seen = new HashSet<KeyValuePair<double, double>>();
			foreach (Point p in input.points)
			{
				if (seen.Add(new KeyValuePair<double, double>(p.x, p.y)))
				{
					Vertex v = new Vertex(p.x, p.y, points.Count);
					points.Add(v);
					vertices.Add(v.id, v);
				}
			}
			if (points.Count < 3)
				return;

			// A super triangle around all points; triangles touching its corners are dropped at the end.
			double minX = points[0].x, maxX = minX, minY = points[0].y, maxY = minY;
			foreach (Vertex v in points)
			{
				minX = Math.Min(minX, v.x); maxX = Math.Max(maxX, v.x);
				minY = Math.Min(minY, v.y); maxY = Math.Max(maxY, v.y);
			}
			double size = Math.Max(Math.Max(maxX - minX, maxY - minY), 1e-6) * 100;
			double cx = (minX + maxX) / 2, cy = (minY + maxY) / 2;
			Vertex s0 = new Vertex(cx - size, cy - size, -1);
			Vertex s1 = new Vertex(cx + size, cy - size, -1);
			Vertex s2 = new Vertex(cx, cy + size, -1);
			List<Vertex[]> work = new List<Vertex[]>();
			work.Add(new Vertex[] { s0, s1, s2 });

			foreach (Vertex p in points)
			{
				// The cavity: every triangle whose circumcircle holds the point; its outer edges fan to the point.
				List<Vertex[]> bad = work.FindAll(t => InCircle(t, p));
				Dictionary<KeyValuePair<Vertex, Vertex>, int> edgeCount = new Dictionary<KeyValuePair<Vertex, Vertex>, int>();
				List<KeyValuePair<Vertex, Vertex>> edges = new List<KeyValuePair<Vertex, Vertex>>();
				foreach (Vertex[] t in bad)
				{
					for (int i = 0; i < 3; i++)
					{
						KeyValuePair<Vertex, Vertex> e = new KeyValuePair<Vertex, Vertex>(t[i], t[(i + 1) % 3]);
						KeyValuePair<Vertex, Vertex> back = new KeyValuePair<Vertex, Vertex>(e.Value, e.Key);
						if (edgeCount.ContainsKey(back))
							edgeCount[back]++;
						else
						{
							edgeCount[e] = 1;
							edges.Add(e);
						}
					}
				}
				work.RemoveAll(t => bad.Contains(t));
				foreach (KeyValuePair<Vertex, Vertex> e in edges)
					if (edgeCount[e] == 1)
						work.Add(new Vertex[] { e.Key, e.Value, p });
			}

			// Ring edges are not forced into the mesh, so a kept triangle may cross an outline or
			// hole edge, whereas Triangle.NET inserts each ring segment as a mesh edge in a
			// constrained triangulation.
			foreach (Vertex[] t in work)
			{
				if (t[0].id < 0 || t[1].id < 0 || t[2].id < 0)
					continue;
				Vector2 centroid = new Vector2((float)((t[0].x + t[1].x + t[2].x) / 3), (float)((t[0].y + t[1].y + t[2].y) / 3));
				if (!InAnyRing(input.rings, centroid) || InAnyRing(input.holes, centroid))
					continue;
				triangles.Add(triangles.Count, new Triangle(triangles.Count, t[0], t[1], t[2]));
			}
		}

		// True when p lies strictly inside the circumcircle of the counter-clockwise triangle t.
		private static bool InCircle(Vertex[] t, Vertex p)
		{
			double ax = t[0].x - p.x, ay = t[0].y - p.y;
			double bx = t[1].x - p.x, by = t[1].y - p.y;
			double cx = t[2].x - p.x, cy = t[2].y - p.y;
			double det = (ax * ax + ay * ay) * (bx * cy - cx * by)
				- (bx * bx + by * by) * (ax * cy - cx * ay)
				+ (cx * cx + cy * cy) * (ax * by - bx * ay);
			return det > 0;
		}

		private static bool InAnyRing(List<List<Point>> rings, Vector2 point)
		{
			foreach (List<Point> ring in rings)
			{
				UPolygon polygon = new UPolygon();
				polygon.points = ring.ConvertAll(q => new Vector2((float)q.x, (float)q.y)).ToArray();
				if (polygon.PointInPolygon(point))
					return true;
			}
			return false;
		}
	}
}

public class UPolygon
{
	public Vector2[] points;

	// Even-odd rule: a ray to the right crosses the outline an odd number of times when the point is inside.
	public bool PointInPolygon(Vector2 point)
	{
		bool inside = false;
		for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
		{
			if ((points[i].y > point.y) != (points[j].y > point.y)
				&& point.x < (points[j].x - points[i].x) * (point.y - points[i].y) / (points[j].y - points[i].y) + points[i].x)
				inside = !inside;
		}
		return inside;
	}
}
