using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The level's grid of cells, made by Level.Load at the size its row in the levels sheet gives.
/// Cell (x, y) has its center at ((x + 0.5), (y + 0.5)) times k_cellSize in the world.
/// </summary>
public class Board : Singleton<Board>
{
    public const float k_cellSize = 1f;

    public FogMap m_fogMap = new FogMap();

    public int Width;
    public int Height;

    Cell[,]    m_cells = new Cell[0, 0];
    GameObject m_inWorldUIRoot;

    /// <summary>
    /// Parent of the UI shown in the world over board objects.
    /// </summary>
    public static GameObject InWorldUIRoot {
        get {
            Board board = Singleton<Board>.Instance;
            if( board.m_inWorldUIRoot == null ) {
                board.m_inWorldUIRoot = new GameObject( "InWorldUIRoot" );
                board.m_inWorldUIRoot.transform.SetParent( board.transform, false );
            }
            return board.m_inWorldUIRoot;
        }
    }

    /// <summary>
    /// A new board of width by height cells, all healed or all dead.
    /// </summary>
    public void Init( int width, int height, bool healed )
    {
        Width = width;
        Height = height;
        m_cells = new Cell[width, height];
        for( int x = 0; x < width; x++ ) {
            for( int y = 0; y < height; y++ ) { m_cells[x, y] = new Cell( x, y, healed ); }
        }
    }

    /// <summary>
    /// The cell at (x, y), or null off the board.
    /// </summary>
    public Cell GetCell( int x, int y )
    {
        if( x < 0 || y < 0 || x >= Width || y >= Height ) { return null; }
        return m_cells[x, y];
    }

    public List<Cell> GetNeighbors( Cell cell )
    {
        List<Cell> neighbors = new List<Cell>();
        for( int dx = -1; dx <= 1; dx++ ) {
            for( int dy = -1; dy <= 1; dy++ ) {
                Cell neighbor = GetCell( cell.X + dx, cell.Y + dy );
                if( neighbor != null && neighbor != cell ) { neighbors.Add( neighbor ); }
            }
        }
        return neighbors;
    }

    /// <summary>
    /// The object and the objects alike that it joins through side-by-side cells, nearest first.
    /// </summary>
    public List<DrawnObject> GetConnectedAlike( DrawnObject drawn )
    {
        List<DrawnObject> group = new List<DrawnObject> { drawn };
        for( int i = 0; i < group.Count; i++ ) {
            MetaCell at = group[i].m_metaCell;
            if( at == null ) { continue; }
            foreach( Cell side in new[] { GetCell( at.Anchor.X + 1, at.Anchor.Y ), GetCell( at.Anchor.X - 1, at.Anchor.Y ), GetCell( at.Anchor.X, at.Anchor.Y + 1 ), GetCell( at.Anchor.X, at.Anchor.Y - 1 ) } ) {
                DrawnObject occupant = side != null ? side.Meta.Occupant : null;
                if( occupant != null && occupant.Definition == drawn.Definition && !occupant.IsDying() && !group.Contains( occupant ) ) { group.Add( occupant ); }
            }
        }
        return group;
    }

    public int GetHealedCellCount()
    {
        int count = 0;
        foreach( Cell cell in m_cells ) { if( cell.Healed ) { count++; } }
        return count;
    }

    /// <summary>
    /// The free meta cell nearest a world position, or null when the board is full.
    /// </summary>
    public MetaCell GetFreeMetaCellNear( Vector3 position )
    {
        MetaCell best = null;
        float bestDistance = float.MaxValue;
        foreach( Cell cell in m_cells ) {
            if( !cell.Meta.IsFree ) { continue; }
            float distance = Vector3.Distance( new Vector3( position.x, position.y, 0f ), cell.Position );
            if( distance < bestDistance ) {
                bestDistance = distance;
                best = cell.Meta;
            }
        }
        return best;
    }

    /// <summary>
    /// The free meta cell nearest the middle of the camera's view, or null when the board is full.
    /// </summary>
    public MetaCell GetClosestMetaCellToScreenCenter()
    {
        return GetFreeMetaCellNear( CameraManager.Camera.transform.position );
    }

    /// <summary>
    /// The healed state of every cell, row by row from (0, 0): '1' healed, '0' dead.
    /// </summary>
    public string GetHealedCellsString()
    {
        StringBuilder cells = new StringBuilder();
        for( int y = 0; y < Height; y++ ) {
            for( int x = 0; x < Width; x++ ) { cells.Append( m_cells[x, y].Healed ? '1' : '0' ); }
        }
        return cells.ToString();
    }

    /// <summary>
    /// Restores what GetHealedCellsString gave; cells past the string's end keep their state.
    /// </summary>
    public void SetHealedCellsFromString( string cells )
    {
        for( int i = 0; i < cells.Length && i < Width * Height; i++ ) {
            m_cells[i % Width, i / Width].Healed = cells[i] == '1';
        }
    }
}
