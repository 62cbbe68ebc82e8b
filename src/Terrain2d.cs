/*
 * Builds an endless strip of ground to the right from pooled quads. Each quad is a band
 * TerrainHeight thick whose top runs from the previous quad's right-edge height to a new one.
 * Heights follow half-cosine segments between control points that are added on demand. Each
 * LateUpdate returns quads that lie far enough left of the camera to the pool, then places quads
 * until the next x is past the view's right edge plus MeshOverflow widths, raising MeshPlaced
 * after each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

struct TerrainMesh
{
	public GameObject GameObject;
	public PolygonCollider2D Collider;
	public Mesh Mesh;
	public MeshFilter MeshFilter;
	public Transform Transform;
}

public class Terrain2d : MonoBehaviour
{
	public Camera Camera;
	public Camera2d Camera2d;
	public GameObject EmptyPrefab;

	/// <summary>
	/// usedQuads keeps placed quads in left-to-right order, which LateUpdate relies on;
	/// availableQuads holds inactive quads ready for reuse.
	/// </summary>
	private List<TerrainMesh> quads;
	private List<TerrainMesh> availableQuads;
	private List<TerrainMesh> usedQuads;


	private float angle = 0f;
	public int initialPoolSize = 200;

	public int MeshOverflow = 5; //the amount of mesh that will be created ahead of the camera
	public int MeshNegativeOverflow = 5; //the amount of width units that mesh will be left behind of the camera before it gets put back in the pool

	private float angleIncrement = 0.13436f;
	public float radius = 2f;

	public float sx;
	public float sy;
	/// <summary>
	/// x is where the next quad's left edge goes; y is its left-edge height, taken from the
	/// previous quad's ny so the surface has no steps.
	/// </summary>
	private float x;
	private float y;
	private float ny;


	private float width = 0.5f;
	private float height = 1f;



	private Vector3[] vertices;
	private int[] triangles;
	private Vector3[] normals;
	private Vector2[] uvs;
	private float tDist = 20f;
	private List<Vector2> terrainPoints = new List<Vector2>();
	/// <summary>
	/// currentTerrainPoint indexes the segment's right-hand control point, and step counts quads
	/// into that segment.
	/// </summary>
	private int currentTerrainPoint = 1;
	private int step;

	public float TerrainHeight = 5f;

	public event EventHandler MeshPlaced;


	void Awake()
	{
		quads = new List<TerrainMesh>();
		availableQuads = new List<TerrainMesh>();
		usedQuads = new List<TerrainMesh>();

		// These scratch arrays must be filled before the pool is built, since createTerrainMesh
		// assigns them to every new mesh.
		vertices = new Vector3[4];
		vertices[0] = new Vector3(0f, 0f, 0f);
		vertices[1] = new Vector3(width, 0f, 0f);
		vertices[2] = new Vector3(width, 1f, 0f);
		vertices[3] = new Vector3(0f, 1f, 0f);

		triangles = new int[6];
		triangles[0] = 0;
		triangles[1] = 2;
		triangles[2] = 1;
		triangles[3] = 0;
		triangles[4] = 3;
		triangles[5] = 2;

		normals = new Vector3[4];
		normals[0] = -Vector3.forward;
		normals[1] = -Vector3.forward;
		normals[2] = -Vector3.forward;
		normals[3] = -Vector3.forward;

		uvs = new Vector2[4];
		uvs[0] = new Vector2(0, 0);
		uvs[1] = new Vector2(1, 0);
		uvs[2] = new Vector2(1, 1);
		uvs[3] = new Vector2(0, 1);

		for (int i = 0; i < initialPoolSize; i++)
		{
			TerrainMesh tmesh = createTerrainMesh();
			quads.Add(tmesh);
			availableQuads.Add(tmesh);
		}

		x = sx;
		y = sy;
		// The first height call uses step 0, so y starts at the first point's height plus 2, which
		// is 3; sy is overwritten.
		y = nextHeight();

		angle += angleIncrement;
	}

	TerrainMesh createTerrainMesh()
	{
		Mesh myMesh = new Mesh();
		myMesh.name = "Quad";
		myMesh.vertices = vertices;
		myMesh.triangles = triangles;
		myMesh.normals = normals;
		myMesh.uv = uvs;

		GameObject go = Instantiate(EmptyPrefab, transform);
		go.tag = "Terrain";
		MeshFilter filter = go.GetComponent<MeshFilter>();
		filter.mesh = myMesh;
		go.SetActive(false);

		return new TerrainMesh
		{
			Mesh = myMesh,
			MeshFilter = filter,
			Collider = go.GetComponent<PolygonCollider2D>(),
			GameObject = go,
			Transform = go.transform
		};
	}

	void placeTerrainMesh()
	{
		TerrainMesh mesh = nextMesh();
		// The new right-edge height is taken first so the quad spans from y to ny; ny then becomes
		// the next quad's left edge.
		ny = nextHeight();
		updateMesh(mesh, width, y, ny);
		updateCollider(mesh.Collider, mesh.Mesh);
		Vector3 v = mesh.Transform.position;
		v.x = x;
		mesh.Transform.position = v;
		mesh.GameObject.SetActive(true);
		x += width;
		y = ny;

		if (MeshPlaced == null) return;
		MeshPlaced(this, EventArgs.Empty);
	}

	float nextHeight()
	{
		int numTerrainPointsAvailable = terrainPoints.Count;
		// The first call adds points (0, 3) and (20, 1); later calls add one point at a time, 6 to
		// 10 high at odd indices and 2 to 4 at even ones.
		if (currentTerrainPoint >= numTerrainPointsAvailable)
		{
			if (numTerrainPointsAvailable == 0)
			{
				terrainPoints.Add(new Vector2(0f, height + 2));
				terrainPoints.Add(new Vector2(tDist, height));
			}
			else
			{
				Vector2 lastTerrainPoint = terrainPoints[numTerrainPointsAvailable - 1];
				terrainPoints.Add(new Vector2(lastTerrainPoint.x + tDist, height + (currentTerrainPoint % 2 == 1 ? 5f + UnityEngine.Random.value * 4f : 1f + 2f * UnityEngine.Random.value)));
			}
		}
		Vector2 p0 = terrainPoints[currentTerrainPoint - 1];
		Vector2 p1 = terrainPoints[currentTerrainPoint];

		float radiansPerStep = Mathf.PI / tDist;
		float midHeight = (p0.y + p1.y) * 0.5f;
		float amplitude = (p0.y - p1.y) * 0.5f;
		// Step 0 gives p0.y and step 10 the midpoint; p1.y itself comes out as step 0 of the next
		// segment, after tDist quads.
		float edgeHeight = midHeight + amplitude * Mathf.Cos(radiansPerStep * step);

		step++;
		if (step == tDist)
		{
			step = 0;
			currentTerrainPoint++;
		}

		return edgeHeight;
	}

	TerrainMesh nextMesh()
	{
		TerrainMesh tmesh;
		// Reuse takes the oldest freed quad; an empty pool grows by one, and the recursive call
		// then takes it.
		if (availableQuads.Count > 0)
		{
			tmesh = availableQuads[0];
			availableQuads.RemoveAt(0);
			usedQuads.Add(tmesh);
			return tmesh;
		}

		tmesh = createTerrainMesh();
		quads.Add(tmesh);
		availableQuads.Add(tmesh);
		return nextMesh();
	}

	void updateMesh(TerrainMesh terrainMesh, float width, float h1, float h2)
	{
		// The top corners sit at the edge heights h1 and h2, and the bottom corners sit
		// TerrainHeight below them, in local space.
		vertices[0] = new Vector3(0f, h1 - TerrainHeight, 0f);
		vertices[1] = new Vector3(width, h2 - TerrainHeight, 0f);
		vertices[2] = new Vector3(width, h2, 0f);
		vertices[3] = new Vector3(0f, h1, 0f);


		Vector2[] myUV = new Vector2[]
		{
		new Vector2(0f, 0f),
		new Vector2(1f, 0f),
		new Vector2(1f, 1f),
		new Vector2(0f, 1f)
		};

		Vector2[] uv2 = new Vector2[]
		{
		new Vector2(1f, 0f),
		new Vector2(1f, 0f),
		new Vector2(1f, 0f),
		new Vector2(1f, 0f)
		};

		float diagonalPX = vertices[2].x - vertices[0].x;
		float diagonalPY = vertices[2].y - vertices[0].y;
		float diagonalQX = vertices[3].x - vertices[1].x;
		float diagonalQY = vertices[3].y - vertices[1].y;

		// s and t place the crossing of the two diagonals. Only a crossing strictly inside both
		// rescales the UVs and stores the factors in uv2.x, which are 1 otherwise. For a flat
		// quad, s = t = 0.5, every factor is 2, and the UVs become (0,0), (2,0), (2,2), (0,2).
		float denominator = diagonalPX * diagonalQY - diagonalPY * diagonalQX;
		if (denominator != 0)
		{
			float startDiffY = vertices[0].y - vertices[1].y;
			float startDiffX = vertices[0].x - vertices[1].x;

			float s = (diagonalPX * startDiffY - diagonalPY * startDiffX) / denominator;
			if (s > 0 && s < 1)
			{
				float t = (diagonalQX * startDiffY - diagonalQY * startDiffX) / denominator;
				if (t > 0 && t < 1)
				{
					float oneOverOneMinusT = 1 / (1 - t);
					float oneOverOneMinusS = 1 / (1 - s);
					float oneOverT = 1 / t;
					float oneOverS = 1 / s;

					myUV[0] = new Vector2(myUV[0].x * oneOverOneMinusT, myUV[0].y * oneOverOneMinusT);
					myUV[1] = new Vector2(myUV[1].x * oneOverOneMinusS, myUV[1].y * oneOverOneMinusS);
					myUV[2] = new Vector2(myUV[2].x * oneOverT, myUV[2].y * oneOverT);
					myUV[3] = new Vector2(myUV[3].x * oneOverS, myUV[3].y * oneOverS);

					uv2[0] = new Vector2(oneOverOneMinusT, 0f);
					uv2[1] = new Vector2(oneOverOneMinusS, 0f);
					uv2[2] = new Vector2(oneOverT, 0f);
					uv2[3] = new Vector2(oneOverS, 0f);
				}
			}
		}

		terrainMesh.Mesh.uv = myUV;
		terrainMesh.Mesh.uv2 = uv2;
		terrainMesh.Mesh.vertices = vertices;
		terrainMesh.Mesh.RecalculateBounds();
	}

	void updateCollider(PolygonCollider2D collider, Mesh mesh)
	{
		// Order 0,1,2,3 goes around the outline bottom-left, bottom-right, top-right, top-left,
		// following mesh vertex indices.
		Vector2[] cs = new Vector2[4];
		cs[0] = new Vector2(mesh.vertices[0].x, mesh.vertices[0].y);
		cs[1] = new Vector2(mesh.vertices[1].x, mesh.vertices[1].y);
		cs[2] = new Vector2(mesh.vertices[2].x, mesh.vertices[2].y);
		cs[3] = new Vector2(mesh.vertices[3].x, mesh.vertices[3].y);
		collider.points = cs;
	}

	void LateUpdate()
	{
		var camLeft = Camera.transform.position.x - (Camera2d.CameraWidth * 0.5f);

		//put used quads back in the avaiable list if they are out of the viewer
		for (var i = 0; i < usedQuads.Count; i++)
		{
			var tmesh = usedQuads[i];
			// A quad is freed once it is more than MeshNegativeOverflow widths left of the view.
			// The loop stops at the first quad still kept, since later ones lie further right. i--
			// keeps the index correct after RemoveAt.
			if (tmesh.Transform.position.x < camLeft - (width * MeshNegativeOverflow))
			{
				usedQuads.RemoveAt(i--);
				availableQuads.Add(tmesh);
				tmesh.GameObject.SetActive(false);
			}
			else
				break;
		}

		//top up the scene with new mesh if there isn't enough space ahead of the camera
		while (x < camLeft + Camera2d.CameraWidth + (width * MeshOverflow))
		{
			// With the camera at x 10 and CameraWidth 20, quads are added until x reaches 22.5,
			// five 0.5 widths past the right edge.
			placeTerrainMesh();
		}
	}
}
