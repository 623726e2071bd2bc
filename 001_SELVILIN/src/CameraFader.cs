/*
 * Each frame it raycasts from the camera to every player transform, collects the materials of
 * renderers on hit objects and fades them out. Materials that were fading out but are no longer
 * hit are faded back in. Two dictionaries map each material to the cancellation source of its
 * fade, and each fade waits until the opposite fade for that material has left its dictionary
 * before it starts. Raycast rebuilds _hitedMaterials during Update, and Update clears it at the
 * end.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVILIN.Async;
using System.Threading;
using System.Linq;
using System;
using SELVILIN.Extensions;

public class CameraFader : MonoBehaviour
{
    [Tooltip("Should the script detect all meshes attached to the game object or to the childrens of the game object or only first detected mesh")]
    [SerializeField] MeshDetectionType _meshDetectionType = MeshDetectionType.UseOneMeshRenderer;
    [Tooltip("Should the script detect also skinned mesh renderes")]
    [SerializeField] bool _allowSkinnedMeshRenderes = false;
    [Tooltip("Layers that can be faded, you can use it to hide player or other non-dithered shaders from this script, if you forget about exlcluding with layer mask non-urpStandard shaders error will occur")]
    [SerializeField] LayerMask _layerMask = -1;
    [Tooltip("Time of the fade")]
    [SerializeField][Range(0, 2)] float _time = 1f;
    [Tooltip("Opacity of the object when fully faded")]
    [SerializeField, Range(0, 1)] float _minimalOpacity = 0.1f;
    [Tooltip("If true, 2 separate lines are raycasted to detect meshes even when the camera is inside")]
    [SerializeField] bool _detectFromInsideCollider = false;
    /// <summary>
    /// Size of the hit buffer allocated in Start; hits beyond this count on one ray are not
    /// reported.
    /// </summary>
    [SerializeField] int _raycastBudget = 5;
    [SerializeField] private Transform[] _playerTransforms;
    RaycastHit[] _hits;
    /// <summary>
    /// Overwritten with the camera-to-player distance on each raycast.
    /// </summary>
    float rayDistance = 10f;

    /// <summary>
    /// Materials with a registered fade-out, each mapped to the source that Update cancels once the
    /// material is no longer hit.
    /// </summary>
    Dictionary<Material, CancellationTokenSource> _fadedOut = new Dictionary<Material, CancellationTokenSource>();
    /// <summary>
    /// Materials with a started fade-in, each mapped to the source that Update cancels when the
    /// material is hit again.
    /// </summary>
    Dictionary<Material, CancellationTokenSource> _fadedIn = new Dictionary<Material, CancellationTokenSource>();
    HashSet<Material> _hitedMaterials = new HashSet<Material>();
    /// <summary>
    /// Holds keys until enumeration of _fadedOut ends, because a Dictionary cannot be modified
    /// while its keys are being enumerated.
    /// </summary>
    List<Material> idsToDelete = new List<Material>();

    void Start()
    {
        _hits = new RaycastHit[_raycastBudget];
    }

    private void Update()
    {
        foreach (var player in _playerTransforms)
        {
            Raycast(player);
        }

        // A material that is hit again stops fading in and starts fading out, unless a fade-out is
        // already registered for it.
        foreach (var mat in _hitedMaterials)
        {
            if (_fadedIn.ContainsKey(mat))
            {
                _fadedIn[mat].Cancel();
                _fadedIn.Remove(mat);
            }
            if (!_fadedOut.ContainsKey(mat))
                FadeOut(mat);
        }

        // For materials no longer hit, the fade-out is cancelled and a fade-in is started, and
        // removal is deferred to the next loop.
        foreach (var mat in _fadedOut.Keys)
            if (!_hitedMaterials.Contains(mat))
            {
                _fadedOut[mat].Cancel();
                FadeIn(mat);
                idsToDelete.Add(mat);
            }
        // Removing these keys releases the waiting FadeIn calls, each of which holds until its
        // material leaves _fadedOut.
        foreach (var mat in idsToDelete)
        {
            _fadedOut.Remove(mat);
        }
        idsToDelete.Clear();
        _hitedMaterials.Clear();
    }

    void Raycast(Transform pTargetTransform)
    {
        Vector3 origin = transform.position;
        Vector3 target = pTargetTransform.position;

        // The ray ends at the player, so only objects between the camera and the player are hit.
        rayDistance = Vector3.Distance(target, origin);
        Vector3 targetDir = Vector3.Normalize(target - origin);
        Debug.DrawRay(origin, targetDir * rayDistance, Color.red);

        // The hit buffer is shared by both rays, and each hit count is consumed before the second
        // cast overwrites it.
        int hitCount = Physics.RaycastNonAlloc(origin, targetDir, _hits, rayDistance, _layerMask);
        if (hitCount > 0)
        {
            _hitedMaterials.UnionWith(HitedMaterials<MeshRenderer>(hitCount));
            if (_allowSkinnedMeshRenderes)
                _hitedMaterials.UnionWith(HitedMaterials<SkinnedMeshRenderer>(hitCount));
        }
        // The second ray runs from the player back to the camera. Physics raycasts do not report a
        // collider the ray starts inside, so this ray catches objects that enclose the camera.
        if (_detectFromInsideCollider)
        {
            targetDir = Vector3.Normalize(origin - target);
            Debug.DrawRay(target, targetDir * rayDistance, Color.blue);
            hitCount = Physics.RaycastNonAlloc(target, targetDir, _hits, rayDistance, _layerMask);
            if (hitCount > 0)
            {
                _hitedMaterials.UnionWith(HitedMaterials<MeshRenderer>(hitCount));
                if (_allowSkinnedMeshRenderes)
                    _hitedMaterials.UnionWith(HitedMaterials<SkinnedMeshRenderer>(hitCount));
            }
        }
    }

    private async void FadeIn(Material pMat)
    {
        CancellationTokenSource lcts = new CancellationTokenSource();
        // The fade is registered before the wait, so Update can already see it and cancel it.
        _fadedIn.Add(pMat, lcts);
        // The fade-in starts only once no fade-out of this material is registered.
        await AsyncUtility.WaitWhile(() => _fadedOut.ContainsKey(pMat));
        await MaterialAsync.FadeInAsync(pMat, _time, cancellationToken: lcts.Token);
        _fadedIn.Remove(pMat);
    }

    private async void FadeOut(Material pMat)
    {
        CancellationTokenSource lcts = new CancellationTokenSource();
        _fadedOut.Add(pMat, lcts);
        // The fade-out likewise holds until any fade-in of this material has removed itself from
        // _fadedIn.
        await AsyncUtility.WaitWhile(() => _fadedIn.ContainsKey(pMat));
        await MaterialAsync.FadeOutAsync(pMat, _time, _minimalOpacity, cancellationToken: lcts.Token);

        _fadedOut.Remove(pMat);
    }

    List<Material> HitedMaterials<T>(int pHitCount) where T : Renderer
    {
        List<Material> materials = new List<Material>();
        for (int i = 0; i < pHitCount; i++)
        {
            // A collider is skipped when _playerTransforms.Contain reports its transform, so
            // players themselves are not faded.
            if (!_playerTransforms.Contain(_hits[i].collider.transform))
            {
                switch (_meshDetectionType)
                {
                    // Searches the collider, then its parents, then its children for a renderer,
                    // and takes all materials of the first one found.
                    case MeshDetectionType.UseOneMeshRenderer:

                        T renderer = _hits[i].collider.GetComponent<T>();
                        if (renderer == null)
                        {
                            renderer = _hits[i].collider.GetComponentInParent<T>();
                        }
                        if (renderer == null)
                        {
                            renderer = _hits[i].collider.GetComponentInChildren<T>();
                        }
                        // Renderer.materials instantiates per-renderer copies, so fading affects
                        // only this renderer and not other users of the shared material.
                        if (renderer != null) { materials.AddRange(renderer.materials); }
                        continue;

                    // Only renderers on the collider's own GameObject are used.
                    case MeshDetectionType.UseAllMeshRenderers:
                        T[] renderers = _hits[i].collider.GetComponents<T>();
                        for (int y = 0; y < renderers.Length; y++) { materials.AddRange(renderers[y].materials); }
                        continue;

                    // GetComponentsInChildren also returns the object's own renderers, so their
                    // materials appear twice here; the HashSet union in Raycast collapses the
                    // duplicates.
                    case MeshDetectionType.UseAllMeshRenderersAlsoInChildren:
                        T[] rendererParents = _hits[i].collider.GetComponents<T>();
                        for (int y = 0; y < rendererParents.Length; y++) { materials.AddRange(rendererParents[y].materials); }
                        T[] rendererChildren = _hits[i].collider.GetComponentsInChildren<T>();
                        for (int y = 0; y < rendererChildren.Length; y++) { materials.AddRange(rendererChildren[y].materials); }
                        continue;
                }
            }
        }
        return materials;
    }

    private enum MeshDetectionType
    {
        UseAllMeshRenderers,
        UseAllMeshRenderersAlsoInChildren,
        UseOneMeshRenderer,
    }
}
