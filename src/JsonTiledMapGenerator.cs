/*
 * Inspector-only component holding a map start point, two corner limit objects and a list of tile
 * configurations.
 */
using System.Collections.Generic;
using UnityEngine;

public class JsonTiledMapGenerator : MonoBehaviour
{
    [Header("Special Config")]
    public GameObject go_mapStartPoint;
    public GameObject go_lowerLeftLimit;
    public GameObject go_upperRightLimit;
    [Header("Tile List")]
    public List<TileConfig> list_tiles = new List<TileConfig>();
}
