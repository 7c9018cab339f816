/*
 * Immutable integer x/y position on a square grid, compared by value so that instances work as
 * dictionary keys. Arithmetic operators return new instances, and the direction operator steps one
 * cell north, east, south or west. AreAdjacents tries each horizontal direction in turn to find
 * the single step that joins two coordinates.
 */
using UnityEngine;

namespace TELSALIA.Grid.Quad
{
  public sealed class QuadCoordinates2D_G : IGridCoordinates_G
    , System.IEquatable<QuadCoordinates2D_G>
  {
    /// <summary>
    /// Left to Right
    /// </summary>
    public readonly int x;

    /// <summary>
    /// Bottom to Top
    /// </summary>
    public readonly int y;

    #region Getters
    public Vector2Int Position { get { return new Vector2Int(x, y); } }
    #endregion

    #region Constructors
    /// <summary>
    /// Leaves x and y at 0; Zero relies on this.
    /// </summary>
    public QuadCoordinates2D_G()
    {

    }
    public QuadCoordinates2D_G(int _x, int _y)
    {
      this.x = _x;
      this.y = _y;
    }

    public QuadCoordinates2D_G(QuadCoordinates2D_G _copy)
    {
      this.x = _copy.x;
      this.y = _copy.y;
    }

    public QuadCoordinates2D_G(Vector2 _coordinates)
    {
      // The cast truncates toward zero, so (1.9, -1.9) becomes (1, -1), not the floored (1, -2).
      this.x = (int)_coordinates.x;
      this.y = (int)_coordinates.y;
    }

    public QuadCoordinates2D_G(Vector2Int _coordinates)
    {
      this.x = _coordinates.x;
      this.y = _coordinates.y;
    }
    #endregion

    #region GetPosition
    public Vector2Int GetPosition()
    {
      return new Vector2Int(x, y);
    }
    #endregion

    #region Vector2

    public static QuadCoordinates2D_G Zero
    {
      get
      {
        return new QuadCoordinates2D_G();
      }
    }
    #endregion

    #region Operators
    public static QuadCoordinates2D_G operator +(QuadCoordinates2D_G _left, QuadCoordinates2D_G _right)
    {
      return new QuadCoordinates2D_G(_left.x + _right.x, _left.y + _right.y);
    }

    public static QuadCoordinates2D_G operator +(QuadCoordinates2D_G _left, Vector2Int _right)
    {
      return new QuadCoordinates2D_G(_left.x + _right.x, _left.y + _right.y);
    }

    /// <summary>
    /// North is +y and east is +x, matching the field comments. TOP and BOTTOM throw
    /// NotHandledException because the grid is flat, and any value without a case, such as NONE,
    /// throws ShouldNotHappenedException.
    /// </summary>
    public static QuadCoordinates2D_G operator +(QuadCoordinates2D_G _left, QuadDirection_G _right)
    {
      switch (_right)
      {
        case QuadDirection_G.NORTH:
          {
            return _left + new Vector2Int(0, 1);
          }
        case QuadDirection_G.EAST:
          {
            return _left + new Vector2Int(1, 0);
          }
        case QuadDirection_G.SOUTH:
          {
            return _left + new Vector2Int(0, -1);
          }
        case QuadDirection_G.WEST:
          {
            return _left + new Vector2Int(-1, 0);
          }
        case QuadDirection_G.TOP:
        case QuadDirection_G.BOTTOM:
          {
            throw new NotHandledException(_right.ToString());
          }
        default:
          {
            throw new ShouldNotHappenedException(_right.ToString());
          }
      }
    }
    #endregion

    #region Operations

    /// <summary>
    /// Get ManhattanDistance between two points.
    /// see <see cref="https://en.wikipedia.org/wiki/Taxicab_geometry"/>
    /// </summary>
    public static int ManhattanDistance(QuadCoordinates2D_G _left, QuadCoordinates2D_G _right)
    {
      // For (1, 2) and (4, 0) this gives |4 - 1| + |0 - 2| = 3 + 2 = 5.
      return Mathf.Abs(_right.x - _left.x) + Mathf.Abs(_right.y - _left.y);
    }
    #endregion

    #region Converter
    public static explicit operator Vector2(QuadCoordinates2D_G _coordinates)
    {
      return new Vector2(_coordinates.x, _coordinates.y);
    }
    #endregion

    #region Functions
    /// <summary>
    /// Returns the first direction in HorizontalDirections whose step from _left lands on _right.
    /// Coordinates that are not one straight step apart, such as the diagonal pair (0, 0) and (1,
    /// 1), give (false, NONE).
    /// </summary>
    public static (bool, QuadDirection_G) AreAdjacents(QuadCoordinates2D_G _left, QuadCoordinates2D_G _right)
    {
      foreach (QuadDirection_G direction in QuadDirectionExtensions_G.HorizontalDirections)
      {
        if ((_left + direction) == _right)
        {
          return (true, direction);
        }
      }

      return (false, QuadDirection_G.NONE);
    }
    #endregion

    #region To String

    /// <summary>
    /// (3, 4) prints as "3|4"; ToStringVertically puts y on a second line.
    /// </summary>
    public override string ToString()
    {
      return string.Format("{0}|{1}", x, y);
    }

    public string ToStringVertically()
    {
      return string.Format("{0}\n{1}", x, y);
    }
    #endregion

    #region IEquatable

    /// <summary>
    /// The reference check also covers two nulls; after it, a single null gives false instead of
    /// calling Equals on null.
    /// </summary>
    public static bool operator ==(QuadCoordinates2D_G _a1, QuadCoordinates2D_G _a2)
    {
      if (ReferenceEquals(_a1, _a2))
      {
        return true;
      }

      if (((object)_a1 == null) || ((object)_a2 == null))
        return false;

      return _a1.Equals(_a2);
    }

    public static bool operator !=(QuadCoordinates2D_G _a1, QuadCoordinates2D_G _a2)
    {
      return !(_a1 == _a2);
    }

    /// <summary>
    /// An object of any other type becomes null through the as cast, so this returns false for it.
    /// </summary>
    public override bool Equals(object obj)
    {
      return Equals(obj as QuadCoordinates2D_G);
    }

    public bool Equals(QuadCoordinates2D_G other)
    {
      if (ReferenceEquals(this, other))
      {
        return true;
      }

      if (ReferenceEquals(other, null))
      {
        return false;
      }

      return x == other.x
        && y == other.y;
    }

    public override int GetHashCode()
    {
      // Equal coordinates always give equal hashes, but distinct ones can share a hash: (1, 2) and
      // (2, 1) both give 1 ^ 2 = 3.
      return (x ^ (y));
    }

    #endregion
  }
}
