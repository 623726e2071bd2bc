/*
 * Holds a serialized Terrain reference and rotation value for a tile.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    [SerializeField]
    private Terrain _terrain;
    [SerializeField]
    private float _rotation;

    public void Rotate(float pValue)
    {
    }
    
}
