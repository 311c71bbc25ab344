/*
 * Animates a grid mesh as water: each interior vertex's height becomes Perlin noise scrolled by
 * time, while border vertices keep their original height. Start caches the vertex array once, and
 * Update rewrites the heights, then recalculates normals and bounds.
 */
using UnityEngine;

[ RequireComponent(typeof(MeshFilter))]
[ AddComponentMenu("Scripts/FX/FXWave")]
public class FXWave : MonoBehaviour
{
	private Vector3[] mBaseVercs;
	private MeshFilter mMeshFilter;
	private Mesh mMesh;
	public float scale = 2.0f;
	public float speed = 0.7f;
	/// <summary>
	/// Scales noise frequency along the mesh's x and z axes.
	/// </summary>
	public Vector2 wawesScale = new Vector2(0.25f, 1.5f); 
	/// <summary>
	/// Grid size: x is vertices per row and y is the number of rows, used to find and skip edge
	/// vertices.
	/// </summary>
	public Vector2 border = Vector2.zero; 
	
	
	private void Start()
	{		
		mMeshFilter = GetComponent<MeshFilter>();
		mMesh = mMeshFilter.mesh;
		mBaseVercs = mMesh.vertices;
	}
	
	
	private void Update()
	{
		Vector3 v;
		// Different constant offsets make the x and z noise coordinates start at different points.
		float x = Time.time * speed + 0.1365143f;
		float y = Time.time * speed + 1.21688f;
		
		int steps = mBaseVercs.Length;
		int iX, iZ;
		
		for(int i = 0; i < steps; i ++) 
		{
			v = mBaseVercs[i];
			// Maps a flat index to a grid cell. With border.x = 10, index 23 becomes row 2, column
			// 3.
			iZ = (int)(i / border.x);
			iX = i - (int)(iZ * border.x);
			if(iZ == 0 || iZ == border.y - 1 || iX == 0 || iX == border.x - 1)
			{
				continue;
			}
			v.y = Mathf.PerlinNoise(x + v.x * wawesScale.x, y + v.z*wawesScale.y) * scale;
			mBaseVercs[i] = v;
		}
		
		mMesh.vertices = mBaseVercs;
		mMesh.RecalculateNormals();
		mMesh.RecalculateBounds();
	}
}
