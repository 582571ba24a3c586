/*
 * Builds a flat disc mesh in the XZ plane on Start as a triangle fan. Vertex 0 is the centre, and
 * Segments rim vertices follow, stepping clockwise. UVs map the disc onto the unit square, centred
 * at (0.5, 0.5). Vertex positions use the Radius field and the UVs the radius argument, and Start
 * passes the field, so the rim reaches the texture edge.
 */
using UnityEngine;

[RequireComponent( typeof(MeshRenderer), typeof(MeshFilter) )]
public class Yuan : MonoBehaviour
{
    MeshFilter meshFilter;

    public float Radius = 6.0f;
    public int Segments = 60;

    void Start()
    {
        meshFilter = GetComponent<MeshFilter>();
        meshFilter.mesh = CreateMesh( Radius, Segments );
    }

    Mesh CreateMesh( float radius, int segments )
    {
        //计算出顶点数量，三角数量。加一是因为除了圆周上的点，还要一个中心点。
        int totalVertices = Segments + 1;
        int faces = segments;

        Vector3[] vertices = new Vector3[totalVertices];
        vertices[0] = Vector3.zero;

        float angleStart = 360f;
        // 360° in radians, which is the same point as 0°, so the first rim vertex lies on +X.
        float angle = (Mathf.PI / 180) * angleStart;
        float angleInterval = (Mathf.PI / 180) * angleStart / Segments;

        //忽略第一个顶点，因为第一个顶点是原点
        for( int v = 1; v < totalVertices; v++ )
        {
            float cosValue = Mathf.Cos( angle );
            float sinValue = Mathf.Sin( angle );
            vertices[v] = new Vector3( Radius * cosValue, 0, Radius * sinValue );
            // The angle decreases, so the triangles (0, v, v+1) wind clockwise seen from +Y, the
            // side Unity renders.
            angle -= angleInterval;
        }

        int triangleNum = faces * 3;
        int[] triangles = new int[triangleNum];
        int index = 0;

        int curVertex = 1;

        //所有的三角形
        while( index <= triangleNum - 1 )
        {
            triangles[index] = 0;
            triangles[index + 1] = curVertex;
            triangles[index + 2] = curVertex + 1;
            index = index + 3;
            curVertex++;
        }

        //第0、1个顶点。首尾相连
        triangles[triangleNum - 3] = 0;
        triangles[triangleNum - 2] = totalVertices - 1;
        triangles[triangleNum - 1] = 1;

        //uv
        Vector2[] uvs = new Vector2[totalVertices];
        for( int i = 0; i < totalVertices; i++ )
        {
            // A rim vertex at (Radius, 0, 0) maps to (1, 0.5), and the centre maps to (0.5, 0.5).
            uvs[i] = new Vector2( (vertices[i].x) / radius / 2 + 0.5f, (vertices[i].z) / radius / 2 + 0.5f );
        }

        Mesh mesh = new Mesh()
        {
            vertices = vertices,
            triangles = triangles,
            uv = uvs
        };

        return mesh;
    }
}
