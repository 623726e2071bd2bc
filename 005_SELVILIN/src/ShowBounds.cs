/*
 * Draws a yellow wire box of the attached renderer's bounds in the scene view.
 */
using UnityEngine;

public class ShowBounds : MonoBehaviour {
    private Renderer _renderer;
    void Start() {
        _renderer = GetComponent<Renderer>();
    }

    void OnDrawGizmos() {
        // The renderer is fetched only in Start, so nothing is drawn outside play mode.
        if (_renderer) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(_renderer.bounds.center, _renderer.bounds.size);
        }
    }
}
