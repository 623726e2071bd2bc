/*
 * Runs the stage show. Arrow keys or GoToScene pick a scene, clamped to the unlocked range, and
 * the curtain and camera animate closed. Then the prefab addressed as "Scene" plus the index loads
 * asynchronously. OnSceneLoaded instantiates it under this object, places the characters and
 * animates the curtain open. SceneTransition blocks arrow-key moves from the start of a move until
 * the opening finishes.
 */
using SELVILIN.OWH;
using System.Collections;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UIElements;

public class Theater : MonoBehaviour
{
    public CharacterLoaderManager characterLoaderManager; 

    /// <summary>
    /// Scenes 0 to 3 are reachable, because GoToScene clamps to this count.
    /// </summary>
    private int SceneUnlockedCount = 4;
    private float CurtainCloseDuration = 2.0f;

    [SerializeField] private float _lightIntensity = 30.0f;
    [SerializeField] private float _lightOnDuration = 3f;
    [SerializeField] private float _lightOffDuration = 3f;
    public TheaterScene currentScene;
    private AsyncOperationHandle<GameObject> _sceneHandle;

    public bool IsLoading { get; private set; }

    public Curtain Curtain;
    public TheatreLights TheatreLights;
    public CameraManager CameraManager;

    /// <summary>
    /// Starts at 0, matching the scene StartShow loads, so GoToScene(0) is ignored until another
    /// scene has been chosen.
    /// </summary>
    private int CurrentScene; 
    private bool SceneTransition = false;

    void Update()
    {
        if (UnityEngine.InputSystem.Keyboard.current.leftArrowKey.wasPressedThisFrame)
            GoToPreviousScene();
        if (UnityEngine.InputSystem.Keyboard.current.rightArrowKey.wasPressedThisFrame)
            GoToNextScene();
    }

    public void GoToPreviousScene()
    {
        MoveScene(-1);
    }

    public void GoToNextScene()
    {
        MoveScene(1);
    }

    public void StartShow()
    {
        LoadTheaterScene(0);
    }

    private void MoveScene(int variation)
    {
        if (SceneTransition)
            return;

        GoToScene(CurrentScene + variation);
    }

    public void GoToScene(int sceneIndex)
    {
        // E.g. on scene 3, pressing right gives 4, which is clamped back to 3; that equals
        // CurrentScene, so the call returns without a transition.
        sceneIndex = Mathf.Clamp(sceneIndex, 0, SceneUnlockedCount - 1);

        if (sceneIndex == CurrentScene)
            return;

        SceneTransition = true;

        CurrentScene = sceneIndex;

        StartCoroutine(CloseCurtain());
    }

    IEnumerator CloseCurtain()
    {
        // Close the curtain
        yield return ChangeCurtainPositionsTo(1);

        LoadTheaterScene(CurrentScene);
    }

    /// <summary>
    /// Déclenche la suppression de l'objet s'il était instanciée.
    /// </summary>
    private void UnloadCurrentTheaterScene()
    {
        if (currentScene != null)
        {
            Destroy(currentScene.gameObject);
        }
        if (_sceneHandle.IsValid())
            _sceneHandle.Release();
    }

    void OnDestroy()
    {
        if (_sceneHandle.IsValid())
            _sceneHandle.Release();
    }

    /// <summary>
    /// Déclenche le chargement de la gameobject à current index.
    /// </summary>
    void LoadTheaterScene(int index)
    {
        IsLoading = true;

        UnloadCurrentTheaterScene();

        // Index 2 requests the addressable keyed "Scene2"; the old scene has already been unloaded
        // by this point.
        Addressables.LoadAssetAsync<GameObject>("Scene" + index.ToString()).Completed += OnSceneLoaded;

    }


    IEnumerator ChangeCurtainPositionsTo(int to)
    {
        float elapsed = 0;
        // Opening starts elapsed at -1, so it lasts 3 s instead of 2 and p begins above 1: at
        // elapsed -0.5, p = -0.25 and 1 - p = 1.25.
        if (to == 0) elapsed = -1.0f; // to slow the end start parts

        while (elapsed < CurtainCloseDuration)
        {
            elapsed += Time.deltaTime;
            float p = elapsed / CurtainCloseDuration; 
            p = to == 1 ? p : 1-p;
            Curtain.SetProgress(p);
            CameraManager.SetProgress(p);
            yield return null;
        }
        // The last loop step can overshoot, so the end value is set exactly here.
        Curtain.SetProgress(to == 1 ? 1 : 0);
        CameraManager.SetProgress(to == 1 ? 1 : 0);

        // Only the opening clears the flag, so the whole close, load and open cycle counts as one
        // transition.
        if(to == 0)
        {
            SceneTransition = false;
        }
    }

    async void OnSceneLoaded(AsyncOperationHandle<GameObject> op)
    {
        if (op.Status == AsyncOperationStatus.Succeeded)
        {
            // Instancie l'objet chargé
            GameObject SceneObject = Instantiate(op.Result, transform);
            // The handle is kept so that the next unload or OnDestroy can release it.
            _sceneHandle = op;
            currentScene = SceneObject.GetComponent<TheaterScene>();
            characterLoaderManager.LoadCharacters(currentScene);
            StartCoroutine(ChangeCurtainPositionsTo(0));
        }
        else
        {
            Debug.LogError("Échec du chargement du prefab");
        }

        // Libère les ressources AssetLoaded
        if (op.Status != AsyncOperationStatus.Succeeded && op.IsValid())
        {
            // A failed load leaves nothing on stage, so its handle is released now.
            op.Release();
        }

        // Looked up again after each load among this object's children, which now include the new
        // scene.
        TheatreLights = GetComponentInChildren<TheatreLights>();

        // On scene 0, the beach light tracks the player character found among the children.
        if (CurrentScene == 0)
        {
            TheatreLights.Follow(ETheatreLights.BeachFollowPlayer, GetComponentInChildren<OWHPlayerCharacter>().transform);
        }

        IsLoading = false;

    }

    public void SetLight(ETheatreLights pLight, bool state)
    {
        if (state)
        {
            TheatreLights.TurnOn(pLight);
        }  
        else
        {
            TheatreLights.TurnOff(pLight);
        }
    }
}
