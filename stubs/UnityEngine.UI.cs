// Stand-in for the Unity engine's UI and tilemap components that the scripts in src/ use. Nothing
// renders: the example reads them back to print the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
    }

    /// <summary>
    /// Keeps its value between 0 and maxValue.
    /// </summary>
    public class Slider : Component
    {
        private float current;
        public float maxValue = 1f;

        public float value
        {
            get => current;
            set => current = Math.Clamp(value, 0f, maxValue);
        }
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// A blank placeholder for the tile's art: only its name.
    /// </summary>
    public class Tile : Object
    {
    }

    public class Tilemap : Component
    {
        public Vector3 cellSize = Vector3.one;
        private readonly Dictionary<Vector3Int, Tile> tiles = new Dictionary<Vector3Int, Tile>();
        private readonly Dictionary<Vector3Int, Matrix4x4> matrices = new Dictionary<Vector3Int, Matrix4x4>();

        /// <summary>
        /// Null erases the cell; either way the cell's rotation is reset.
        /// </summary>
        public void SetTile(Vector3Int position, Tile tile)
        {
            matrices.Remove(position);
            if (tile == null)
                tiles.Remove(position);
            else
                tiles[position] = tile;
        }

        public Tile GetTile(Vector3Int position)
        {
            return tiles.GetValueOrDefault(position);
        }

        public void SetTransformMatrix(Vector3Int position, Matrix4x4 transform)
        {
            matrices[position] = transform;
        }

        public Matrix4x4 GetTransformMatrix(Vector3Int position)
        {
            return matrices.GetValueOrDefault(position);
        }

        public Vector3Int WorldToCell(Vector3 position)
        {
            return new Vector3Int((int)MathF.Floor(position.x / cellSize.x), (int)MathF.Floor(position.y / cellSize.y), (int)MathF.Floor(position.z / cellSize.z));
        }
    }
}
