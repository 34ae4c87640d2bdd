using System.Collections.Generic;
using UnityEngine;

// Meshes of the gui items: x from 0 to width, y from 0 down to -height (origin at the top left)
public static class syvelin3dMeshBuilder
{
	// A plain rectangle
	public static Mesh Rectangle(float width, float height, Mesh mesh)
	{
		return Rectangle(width, height, 0f, 0, 0, mesh);
	}

	// A rectangle with rounded corners (cornerMask: 1 top left, 2 top right, 4 bottom right, 8 bottom left)
	public static Mesh Rectangle(float width, float height, float radius, int resolution, int cornerMask, Mesh mesh)
	{
		// A fan from a centre vertex appended at index n, one triangle per outline edge. A plain
		// rectangle gives 4 + 1 vertices and 12 indices.
		List<Vector3> v = outline(0f, 0f, width, -height, radius, resolution, cornerMask);
		int n = v.Count;
		v.Add(new Vector3(width * 0.5f, -height * 0.5f, 0f));
		int[] t = new int[n * 3];
		for (int i = 0; i < n; i++)
		{
			t[i * 3] = n;
			t[i * 3 + 1] = i;
			t[i * 3 + 2] = (i + 1) % n;
		}
		return set(mesh, v, null, t, width, height);
	}

	// A frame along the rectangle's edge, inside it (isInner) or outside; fade clears the outer edge
	public static Mesh Border(float width, float height, float thickness, bool isInner, float radius, int resolution, int cornerMask, int fade, Mesh mesh)
	{
		// d is the inset of the inner edge and o the outset of the outer edge. Adding or removing
		// them from the radius keeps the corners concentric, and outline clamps a negative radius
		// to 0.
		float d = isInner ? thickness : 0f, o = isInner ? 0f : thickness;
		List<Vector3> v = outline(-o, o, width + o, -height - o, radius + o, resolution, cornerMask);
		int n = v.Count;
		// Both outlines use the same resolution and mask, so they have n points each and point i
		// pairs with n + i.
		v.AddRange(outline(d, -d, width - d, -height + d, radius - d, resolution, cornerMask));
		Color[] c = new Color[n * 2];
		int[] t = new int[n * 6];
		for (int i = 0; i < n; i++)
		{
			int j = (i + 1) % n;
			// With fade, the outer ring is transparent and blends into the opaque inner ring.
			c[i] = new Color(1f, 1f, 1f, fade != 0 ? 0f : 1f);
			c[n + i] = Color.white;
			t[i * 6] = i; t[i * 6 + 1] = j; t[i * 6 + 2] = n + i;
			t[i * 6 + 3] = j; t[i * 6 + 4] = n + j; t[i * 6 + 5] = n + i;
		}
		return set(mesh, v, c, t, width, height);
	}

	// nBars quads side by side with a gap between them, 4 vertices each (top left, top right, bottom left, bottom right)
	public static Mesh BarGraph(float width, float height, int nBars, float gap, Mesh mesh)
	{
		// Dividing the gap too makes the last bar end exactly at width. For width 10, 4 bars and
		// gap 2, the interval is 3 and the bars span 0-1, 3-4, 6-7 and 9-10.
		float interval = width / nBars + gap / nBars;
		List<Vector3> v = new List<Vector3>();
		Color[] c = new Color[nBars * 4];
		int[] t = new int[nBars * 6];
		for (int i = 0; i < nBars; i++)
		{
			float x0 = interval * i, x1 = x0 + interval - gap;
			v.Add(new Vector3(x0, 0f, 0f)); v.Add(new Vector3(x1, 0f, 0f));
			v.Add(new Vector3(x0, -height, 0f)); v.Add(new Vector3(x1, -height, 0f));
			int k = i * 4;
			c[k] = c[k + 1] = c[k + 2] = c[k + 3] = Color.white;
			t[i * 6] = k; t[i * 6 + 1] = k + 1; t[i * 6 + 2] = k + 2;
			t[i * 6 + 3] = k + 1; t[i * 6 + 4] = k + 3; t[i * 6 + 5] = k + 2;
		}
		return set(mesh, v, c, t, width, height);
	}

	// Charts: the series x runs down the mesh (-y, over canvas.y at its largest x), the value along x from the base
	// at x = 0 (value * canvas.x)
	const float LINE_WIDTH = 0.01f;

	public static Mesh ChartLine(Vector3[] positions, Color[] colors, Vector3 canvas, Mesh mesh)
	{
		return chart_segments(positions, colors, canvas, mesh, false, 1);
	}

	// Pairs of points: each pair a segment of its own
	public static Mesh ChartMixedLine(Vector3[] positions, Color[] colors, Vector3 canvas, Mesh mesh)
	{
		return chart_segments(positions, colors, canvas, mesh, false, 2);
	}

	// The area between the line and the base
	public static Mesh ChartAreaLine(Vector3[] positions, Color color, Vector3 canvas, Mesh mesh)
	{
		Color[] colors = new Color[positions.Length];
		for (int i = 0; i < colors.Length; i++) colors[i] = color;
		return chart_segments(positions, colors, canvas, mesh, true, 1);
	}

	// Bars one under the other (space before each, widths as parts of canvas.y), each a stack of its steps along x
	// from the base (heights as parts of canvas.x)
	public static Mesh ChartColumn(int barsCount, float[] spaces, float[] widths, int[] steps, float[] stepsHeight, Color[] stepsColors, Vector3 canvas, Mesh mesh)
	{
		List<Vector3> v = new List<Vector3>();
		List<Color> c = new List<Color>();
		List<int> t = new List<int>();
		float x = 0f;
		int k = 0;
		for (int i = 0; i < barsCount; i++)
		{
			x += spaces[i] * canvas.y;
			float w = widths[i] * canvas.y, y = 0f;
			// k runs across all bars, so stepsHeight and stepsColors hold every bar's steps back
			// to back, one entry per step in total.
			for (int s = 0; s < steps[i]; s++, k++)
			{
				float h = stepsHeight[k] * canvas.x;
				quad(v, c, t, new Vector3(y, -x, 0f), new Vector3(y + h, -x, 0f), new Vector3(y, -x - w, 0f), new Vector3(y + h, -x - w, 0f), stepsColors[k], stepsColors[k]);
				y += h;
			}
			x += w;
		}
		return set(mesh, v, c.ToArray(), t.ToArray(), canvas.x, canvas.y);
	}

	// A quad between the points i and i + 1, every step points: a band LINE_WIDTH wide across x, or across to the base (area)
	static Mesh chart_segments(Vector3[] p, Color[] colors, Vector3 canvas, Mesh mesh, bool area, int step)
	{
		float maxX = 0f;
		foreach (Vector3 q in p) maxX = Mathf.Max(maxX, Mathf.Abs(q.x));
		// The largest |x| maps to canvas.y. If every x is 0, sx is 0 and all points fall on y = 0.
		float sx = maxX > 0f ? canvas.y / maxX : 0f;
		Vector3 half = new Vector3(LINE_WIDTH * 0.5f, 0f, 0f);
		List<Vector3> v = new List<Vector3>();
		List<Color> c = new List<Color>();
		List<int> t = new List<int>();
		// With step 2, the points pair as (0,1), (2,3), and so on; an odd last point is ignored.
		for (int i = 0; i + 1 < p.Length; i += step)
		{
			Vector3 a = new Vector3(p[i].y * canvas.x, -p[i].x * sx, 0f), b = new Vector3(p[i + 1].y * canvas.x, -p[i + 1].x * sx, 0f);
			if (area) quad(v, c, t, new Vector3(0f, a.y, 0f), a, new Vector3(0f, b.y, 0f), b, colors[i], colors[i + 1]);
			else quad(v, c, t, a - half, a + half, b - half, b + half, colors[i], colors[i + 1]);
		}
		return set(mesh, v, c.ToArray(), t.ToArray(), canvas.x, canvas.y);
	}

	// Two triangles from the left edge (bottom, top) to the right edge (bottom, top)
	static void quad(List<Vector3> v, List<Color> c, List<int> t, Vector3 bl, Vector3 tl, Vector3 br, Vector3 tr, Color left, Color right)
	{
		int n = v.Count;
		v.Add(bl); v.Add(tl); v.Add(tr); v.Add(br);
		c.Add(left); c.Add(left); c.Add(right); c.Add(right);
		// The vertices sit at n..n+3 as bl, tl, tr, br, giving triangles (tl, tr, bl) and (tr, br,
		// bl).
		t.AddRange(new int[] { n + 1, n + 2, n, n + 2, n + 3, n });
	}

	// The edge from (x0, y0) top left to (x1, y1) bottom right, clockwise from the top left corner;
	// each masked corner is an arc of resolution + 1 points
	static List<Vector3> outline(float x0, float y0, float x1, float y1, float radius, int resolution, int cornerMask)
	{
		// The radius is kept between 0 and half the shorter side, so opposite arcs never overlap.
		float r = Mathf.Clamp(radius, 0f, Mathf.Min(x1 - x0, y0 - y1) * 0.5f);
		List<Vector3> p = new List<Vector3>();
		for (int k = 0; k < 4; k++)
		{
			bool left = k == 0 || k == 3, top = k < 2;
			// An unmasked corner, or any corner when resolution <= 0, is a single point, so the
			// outline has at least 4 points.
			if ((cornerMask & (1 << k)) == 0 || resolution <= 0)
			{
				p.Add(new Vector3(left ? x0 : x1, top ? y0 : y1, 0f));
				continue;
			}
			float cx = left ? x0 + r : x1 - r, cy = top ? y0 - r : y1 + r;
			for (int i = 0; i <= resolution; i++)
			{
				// Corner k sweeps a quarter turn from PI*(1 - k/2) downwards. Corner 0 runs from
				// PI to PI/2 (top left), which keeps the outline clockwise.
				float a = Mathf.PI * (1f - 0.5f * k - 0.5f * i / resolution);
				p.Add(new Vector3(cx + r * Mathf.Cos(a), cy + r * Mathf.Sin(a), 0f));
			}
		}
		return p;
	}

	// Vertices with their uv over the width x height rectangle, colours and triangles
	static Mesh set(Mesh mesh, List<Vector3> v, Color[] colors, int[] triangles, float width, float height)
	{
		if (mesh == null) mesh = new Mesh();
		Vector2[] uv = new Vector2[v.Count];
		for (int i = 0; i < uv.Length; i++)
		{
			// v = 1 + y/height maps the top (y = 0) to 1 and the bottom (y = -height) to 0.
			uv[i] = new Vector2(width != 0f ? v[i].x / width : 0f, height != 0f ? 1f + v[i].y / height : 0f);
		}
		// Clearing first stops old triangles from indexing past a shorter new vertex array when
		// vertices are assigned.
		mesh.Clear();
		mesh.vertices = v.ToArray();
		mesh.uv = uv;
		if (colors != null) mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
		return mesh;
	}
}
