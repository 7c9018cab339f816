/*
 * Builds one Unity mesh from triangles and quads added between a Clear and an Apply call. Clear
 * takes vertex, triangle and optional colour lists from ListPool_G, and the Add methods append to
 * them. Apply copies the lists into the mesh, gives them back to the pool, recalculates normals
 * and refreshes an assigned MeshCollider. Callers must call Clear before any Add and Apply once
 * afterwards, because the lists are only taken from the pool in Clear and handed back in Apply.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELSALIA.Grid
{
  [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
  public abstract class AbstractGridMesh_G : MonoBehaviour
  {
    [SerializeField]
    bool m_useCollider;
    [SerializeField]
    MeshCollider m_meshCollider;

    [SerializeField]
    bool m_useColors;

    #region Getter
    protected Mesh Mesh { get; set; }

    protected List<Color> Colors { get; set; }
    protected List<Vector3> Vertices { get; set; }
    protected List<int> Triangles { get; set; }
    #endregion

    #region MonoBehaviour
    protected virtual void Awake()
    {
      Mesh = new Mesh();
      // Each component creates its own mesh in Awake and assigns it to its MeshFilter, so
      // instances never share geometry.
      GetComponent<MeshFilter>().mesh = Mesh;
      Mesh.name = "Custom Mesh";

      if (m_meshCollider != null)
      {
        // The collider is pointed at the same mesh object the renderer draws.
        m_meshCollider.sharedMesh = Mesh;
      }
    }
    #endregion

    #region Clear / Apply
    public virtual void Clear()
    {
      Mesh.Clear();

      Vertices = ListPool_G<Vector3>.Get();
      Triangles = ListPool_G<int>.Get();

      // Colors is only taken from the pool when m_useColors is set, so the colour Add methods need
      // it enabled.
      if (m_useColors)
      {
        Colors = ListPool_G<Color>.Get();
      }
    }
    public virtual void Apply()
    {
      Mesh.SetVertices(Vertices);
      ListPool_G<Vector3>.Add(Vertices);

      Mesh.SetTriangles(Triangles, 0);
      ListPool_G<int>.Add(Triangles);

      if (m_useColors)
      {
        Mesh.SetColors(Colors);
        ListPool_G<Color>.Add(Colors);
      }

      // The subclass hook runs after vertices, triangles and colours are written and before
      // normals are recalculated.
      ApplyInternal();
      Mesh.RecalculateNormals();

      if (m_meshCollider != null)
      {
        // Clearing sharedMesh before reassigning it makes the collider pick up the rebuilt
        // geometry; assigning the same mesh reference again on its own may not.
        m_meshCollider.sharedMesh = null;
        m_meshCollider.sharedMesh = Mesh;
      }
    }

    protected virtual void ApplyInternal()
    {

    }
    #endregion

    #region Add Geometry

    public void AddTriangle(Vector3 _v1, Vector3 _v2, Vector3 _v3)
    {
      // Indices are offsets from the current vertex count, so a second triangle added after three
      // vertices uses indices 3, 4 and 5.
      int vertexIndex = Vertices.Count;

      Vertices.Add(_v1);
      Vertices.Add(_v2);
      Vertices.Add(_v3);

      Triangles.Add(vertexIndex);
      Triangles.Add(vertexIndex + 1);
      Triangles.Add(vertexIndex + 2);
    }

    public void AddTriangleColor(Color _c1)
    {
      AddTriangleColor(_c1, _c1, _c1);
    }

    /// <summary>
    /// Colours are per vertex and must be added in the same order and number as the vertices, three
    /// for each triangle.
    /// </summary>
    public void AddTriangleColor(Color _c1, Color _c2, Color _c3)
    {
      Colors.Add(_c1);
      Colors.Add(_c2);
      Colors.Add(_c3);
    }

    public void AddQuad(Vector3 _v1, Vector3 _v2, Vector3 _v3, Vector3 _v4)
    {
      int vertexIndex = Vertices.Count;

      Vertices.Add(_v1);
      Vertices.Add(_v2);
      Vertices.Add(_v3);
      Vertices.Add(_v4);

      // The two triangles (0, 2, 1) and (1, 2, 3) share the edge between the second and third
      // vertex, so the first and fourth vertices are opposite corners; after four existing
      // vertices this adds 4, 6, 5 and 5, 6, 7.
      Triangles.Add(vertexIndex);
      Triangles.Add(vertexIndex + 2);
      Triangles.Add(vertexIndex + 1);

      Triangles.Add(vertexIndex + 1);
      Triangles.Add(vertexIndex + 2);
      Triangles.Add(vertexIndex + 3);
    }

    public void AddQuadColor(Color _c1)
    {
      AddQuadColor(_c1, _c1);
    }
    /// <summary>
    /// The first two vertices get _c1 and the last two get _c2, following the vertex order of
    /// AddQuad.
    /// </summary>
    public void AddQuadColor(Color _c1, Color _c2)
    {
      AddQuadColor(_c1, _c1, _c2, _c2);
    }

    public void AddQuadColor(Color _c1, Color _c2, Color _c3, Color _c4)
    {
      Colors.Add(_c1);
      Colors.Add(_c2);
      Colors.Add(_c3);
      Colors.Add(_c4);
    }
    #endregion
  }
}
