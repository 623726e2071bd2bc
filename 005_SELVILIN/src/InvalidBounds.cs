/*
 * Recomputes the attached mesh's bounds from its vertices whenever the editor draws gizmos.
 */
using UnityEngine;

public class InvalidBounds : MonoBehaviour {
    private Mesh _mesh;
    void Start() {
        _mesh = GetComponent<MeshFilter>().sharedMesh;
    }

    void OnDrawGizmos() {
        // Start does not run in edit mode, so the mesh is fetched here on first draw.
        if (_mesh == null) _mesh = GetComponent<MeshFilter>().sharedMesh;
        _mesh.RecalculateBounds();
    }
}
