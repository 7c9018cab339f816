/*
 * Base for a MonoBehaviour chunk of grid cells that rebuilds its geometry only when needed:
 * setting IsDirty schedules a rebuild that runs in Start or in the next LateUpdate. Refresh clears
 * the flag, then Triangulate calls the subclass hooks in a fixed order: Clear once,
 * TriangulateCell for every stored cell, then Apply once.
 */
using UnityEngine;

namespace TELSALIA.Grid
{
  public abstract class AbstractGridChunk_G<Coordinates, Cell> : MonoBehaviour
    where Coordinates : IGridCoordinates_G
    where Cell : IGridCell_G
  {
    public Coordinates m_coordinates;

    [SerializeField]
    protected bool m_isDirty;

    #region Getter / Setter
    public bool IsDirty
    {
      get
      {
        return m_isDirty;
      }
      set
      {
        m_isDirty = value;
      }
    }
    #endregion

    #region MonoBehaviour
    protected virtual void Awake()
    {
      AssertNotNull();
    }

    protected virtual void Start()
    {
      if (IsDirty)
      {
        Refresh();
      }
    }

    protected virtual void LateUpdate()
    {
      if (IsDirty)
      {
        Refresh();
      }
    }
    #endregion

    #region Cells
    protected abstract void Clear();
    protected abstract void Apply();

    public bool IsEmpty
    {
      get
      {
        return m_cells.Count == 0;
      }
    }

    protected readonly System.Collections.Generic.Dictionary<Coordinates, Cell> m_cells
      = new System.Collections.Generic.Dictionary<Coordinates, Cell>();

    #endregion

    #region Abstracts

    protected abstract void AssertNotNull();
    protected abstract void TriangulateCell(Cell _cell);

    #endregion

    #region Triangulate
    /// <summary>
    /// The flag is cleared before triangulating, so if TriangulateCell sets IsDirty again, another
    /// rebuild runs in the next LateUpdate instead of being lost.
    /// </summary>
    public void Refresh()
    {
      IsDirty = false;
      Triangulate();
    }

    void Triangulate()
    {
      Clear();

      foreach (Cell cell in m_cells.Values)
      {
        TriangulateCell(cell);
      }

      Apply();
    }
    #endregion
  }
}
