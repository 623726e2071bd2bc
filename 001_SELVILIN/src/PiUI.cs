/*
 * Builds a radial menu from piData by instantiating one copy of the piCut slice per entry under
 * this transform, rotating each to where its wedge ends and recording that angle in angleList.
 * Awake builds the menu off screen. OpenMenu stores menuPosition, switches OpenedMenu through
 * UpdateOpenState, rebuilds or reactivates the slices and moves the menu to its transition start
 * point. Scale transitions are awaited once, while slide and fan transitions move one lerp step
 * per call and Update keeps stepping them every frame. For slides and fans, reaching the open
 * target sets interactable and reaching the closed target deactivates the slices; piData, piList
 * and angleList share one index order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SELVILIN.Async;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PiUI : MonoBehaviour
{
    [Tooltip("Default pi Slice to instantiate suggested to be a child gameobject to make adjusting values easier.")]
    public PiPiece piCut;

    [Tooltip("Adjust this to match the inner radius of the piCut Sprite.")]
    public float InitialInnerRadius;

    [Tooltip("Adjust this to match the outer radius of the piCut Sprite.")]
    public float InitialOuterRadius;

    /// <summary>
    /// Radii follow the parent's scale: InitialInnerRadius 50 under a parent with lossy x scale 2
    /// gives 100.
    /// </summary>
    public float innerRadius => InitialInnerRadius * scaleModifier;
    public float outerRadius => InitialOuterRadius * scaleModifier;

    /// <summary>
    /// Needs a parent transform; only the x axis of its world scale is read.
    /// </summary>
    public float scaleModifier => transform.parent.lossyScale.x;

    [Header("Color Settings")] [Space(10)] [Tooltip("All slices will have an outline.")]
    public bool outline = true;

    [Tooltip("All slices will share a color.")]
    public bool syncColors;

    [Tooltip("The synced non-highlighted color.")] [SerializeField]
    private Color syncNormal;

    [Tooltip("The synced highlighted color.")] [SerializeField]
    private Color syncSelected;

    [Tooltip("The synced disabled color.")] [SerializeField]
    private Color syncDisabled;

    [Tooltip("Color of outline.")] [SerializeField]
    private Color outlineColor;

    [Header("Transition Settings")] [Space(10)] [Tooltip("Will this fade in and out.")]
    public bool fade;

    [Tooltip("How fast this piUI opens/closes.")] [SerializeField]
    private float transitionSpeed;

    [Tooltip("The style this piUI opens.")] [SerializeField]
    public TransitionType openTransition;

    [Tooltip("The style this piUI closes.")] [SerializeField]
    public TransitionType closeTransition;

    public enum TransitionType
    {
        SlideLeft,
        SlideRight,
        SlideUp,
        SlideDown,
        Scale,
        Fan,
        ScaleAndFan
    }

    [Header("Platform Settings")] [Space(10)] [Tooltip("Label vertical offset to move the text further or closer to the icon")]
    public float textVerticalOffset;

    [Tooltip("How the slices scale on hover")] [Range(1f, 3)]
    public float hoverScale;

    /// <summary>
    /// Set true when an opening transition arrives and false while closing; the slide and fan steps
    /// rewrite it.
    /// </summary>
    [HideInInspector] public bool interactable;

    [Header("Slice Data")] [Space(10)] [Tooltip("Icon position on slices, 0 is at the inner radius, 2 is at the outer radius, add to 10 fo more control")] [Range(-5f, 10f)]
    public float iconDistance;

    [Tooltip("Slices are all equal.")] public bool equalSlices;

    /// <summary>
    /// GeneratePi overwrites this with piData.Length, so the inspector range does not bound it.
    /// </summary>
    [HideInInspector] [Range(1, 30)] public int sliceCount;

    [System.Serializable]
    public class PiData
    {
        /// <summary>
        /// Wedge width in degrees, read only when equalSlices is false.
        /// </summary>
        [Range(20, 360)] public float angle;
        public string sliceLabel;
        public Sprite icon;
        public Color nonHighlightedColor;
        public Color highlightedColor;
        public Color disabledColor;
        public UnityEngine.Events.UnityEvent onSlicePressed;
        public int iconSize;
        public bool hoverFunctions;
        public UnityEngine.Events.UnityEvent onHoverEnter;
        public UnityEngine.Events.UnityEvent onHoverExit;
        public int order;
        public Texture2D angleTexture;
        public bool isInteractable = true;
        public int angleTextureSize = 64;

        /// <summary>
        /// Copies colors, icon, label, angle, icon size and interactability; the events, order and
        /// angle texture keep their current values.
        /// </summary>
        public void SetValues(PiData newData)
        {
            nonHighlightedColor = newData.nonHighlightedColor;
            highlightedColor = newData.highlightedColor;
            disabledColor = newData.disabledColor;
            icon = newData.icon;
            sliceLabel = newData.sliceLabel;
            angle = newData.angle;
            iconSize = newData.iconSize;
            isInteractable = newData.isInteractable;
        }
    }

    /// <summary>
    /// Entry i feeds slice piList[i] and resting angle angleList[i].
    /// </summary>
    [HideInInspector] public PiData[] piData;
    [HideInInspector] public bool worldSpace;
    /// <summary>
    /// Home position of the open menu, set by OpenMenu and used as the target or anchor of every
    /// transition.
    /// </summary>
    private Vector2 menuPosition;
    /// <summary>
    /// Resting z rotation of each slice, which Fan lerps toward while opening.
    /// </summary>
    [SerializeField] [HideInInspector] private float[] angleList;
    public readonly List<PiPiece> piList = new List<PiPiece>();
    /// <summary>
    /// Cleared at the start of every Update, before the slices are updated.
    /// </summary>
    [HideInInspector] public bool overMenu;
    public bool OpenedMenu { get; private set; }

    /// <summary>
    /// The parent must carry a Canvas, or reading its render mode throws. The first build sits at
    /// (-1000, -1000), out of sight, until OpenMenu moves it.
    /// </summary>
    protected virtual void Awake()
    {
        worldSpace = transform.parent.GetComponent<Canvas>().renderMode == RenderMode.WorldSpace;
        GeneratePi(new Vector2(-1000, -1000));
    }

    /// <summary>
    /// Nothing happens when the state is unchanged, so repeated calls with the same value do not
    /// restart a transition. Only Scale is awaited; the slide and fan methods move one step per
    /// call, and Update steps them on.
    /// </summary>
    private async Task UpdateOpenState(bool pOpen)
    {
        if (pOpen != OpenedMenu)
        {
            // The flag is set before the transition starts because Scale and the slide and fan
            // steps read it to choose their direction.
            OpenedMenu = pOpen;

            if (OpenedMenu)
            {
                Debug.Log("open Menu " + OpenedMenu);

                switch (openTransition)
                {
                    case TransitionType.Scale:
                        // Scale only animates size, so the menu is placed at its target at once.
                        this.transform.position = menuPosition;
                        await Scale();
                        break;

                    case TransitionType.SlideRight:
                        SlideRight();
                        break;

                    case TransitionType.SlideLeft:
                        SlideLeft();
                        break;

                    case TransitionType.SlideUp:
                        SlideRight();
                        break;

                    case TransitionType.SlideDown:
                        SlideLeft();
                        break;

                    case TransitionType.Fan:
                        Fan();
                        break;

                    case TransitionType.ScaleAndFan:
                        ScaleAndFan();
                        break;
                }
            }
            else
            {
                // Input is cut off as soon as closing begins, before any animation runs.
                interactable = false;

                switch (closeTransition)
                {
                    case TransitionType.Scale:
                        this.transform.position = menuPosition;
                        await Scale();
                        break;

                    case TransitionType.ScaleAndFan:
                        ScaleAndFan();
                        break;

                    default:
                        // Takes the first step of a slide or fan close; Update takes the rest.
                        StepTransition();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Pushes the current scaled radii to every slice, for example after the parent's scale
    /// changes.
    /// </summary>
    public void ScaleRadius()
    {
        foreach (var slice in piList)
        {
            slice.SetRadius(innerRadius, outerRadius);
        }
    }

    public void GeneratePi(Vector2 screenPosition)
    {
        sliceCount = piData.Length;

        // Old slices are destroyed first so a rebuild does not stack new slices on top of them.
        if (piList.Count > 0)
        {
            ClearMenu();
        }

        transform.position = screenPosition;

        // Sum of the widths of the slices placed so far, in degrees.
        float totalAngle = 0;

        if (syncColors)
        {
            // Runs before the slices are created, so each slice receives the synced colors through
            // SetData.
            SyncColor();
        }

        angleList = new float[sliceCount];

        for (int i = 0; i < sliceCount; i++)
        {
            var slice = Instantiate(piCut, transform);

            var image = slice.GetComponent<Image>();

            if (outline)
            {
                // The piCut prefab must carry an Outline component in both branches.
                slice.GetComponent<Outline>().effectColor = outlineColor;
            }
            else
            {
                slice.GetComponent<Outline>().enabled = outline;
            }

            // Equal slices: with 4 entries each gets fillAmount 0.25 and a width of 90 degrees.
            float fillAmount = 1f / sliceCount;
            var runningAngle = fillAmount * 360f;

            if (!equalSlices)
            {
                runningAngle = piData[i].angle;
                fillAmount = piData[i].angle / 360f;
            }

            image.fillAmount = fillAmount;

            // Brings the width into 0..360: -30 becomes 330, and 360 becomes 0 and is then turned
            // back to 360 so a full-circle slice still adds its width to totalAngle.
            runningAngle = (runningAngle + 360) % 360;

            if (runningAngle == 0)
            {
                runningAngle = 360f;
            }

            // The rotation is where this slice's wedge ends, truncated to whole degrees: four
            // equal slices get 90, 180, 270 and 360, and 360 wraps to 0. Once the running total
            // passes 360 it clamps to 360 and also becomes 0.
            int addAmount = Mathf.Clamp((int)(runningAngle + totalAngle), 0, 360);

            if (addAmount == 360)
            {
                addAmount = 0;
            }

            slice.transform.rotation = Quaternion.Euler(0, 0, addAmount);

            totalAngle += runningAngle;
            // Recorded as the resting angle that Fan returns to when opening.
            angleList[i] = addAmount;

            // Centers the slice on the menu pivot.
            image.rectTransform.localPosition = Vector2.zero;

            slice.SetData(piData[i], innerRadius, outerRadius, this);
            piList.Add(slice);
        }

        // Has an effect only if OpenedMenu is true here, because UpdateOpenState ignores an
        // unchanged state; on the Awake build nothing happens.
        UpdateOpenState(false).WrapErrors();
    }

    private void Update()
    {
        overMenu = false;

        foreach (var p in piList)
        {
            if (p.gameObject.activeInHierarchy)
            {
                // Inactive slices, such as those hidden after a close, are skipped.
                p.ManualUpdate();
            }
        }

        // The slide and fan transitions move one lerp step per call, so they are stepped here
        // every frame until they arrive.
        if (piList.Count > 0)
        {
            StepTransition();
        }
    }

    private void StepTransition()
    {
        // The direction comes from OpenedMenu. Scale has no case because UpdateOpenState awaits
        // it, and ScaleAndFan steps only its fan part here.
        switch (OpenedMenu ? openTransition : closeTransition)
        {
            case TransitionType.SlideRight:
                SlideRight();
                break;

            case TransitionType.SlideLeft:
                SlideLeft();
                break;

            case TransitionType.SlideUp:
                SlideUp();
                break;

            case TransitionType.SlideDown:
                SlideDown();
                break;

            case TransitionType.Fan:
            case TransitionType.ScaleAndFan:
                Fan();
                break;
        }
    }

    /// <summary>
    /// Declared async void, so the caller does not wait for the close transition.
    /// </summary>
    public async void CloseMenu()
    {
        await UpdateOpenState(false);
    }

    public async void OpenMenu(Vector2 screenPos)
    {
        // Ignored while the menu is already open, so a second call cannot move an open menu.
        if (!OpenedMenu)
        {
            gameObject.SetActive(true);
            // Stored before UpdateOpenState because the transitions aim at menuPosition.
            menuPosition = screenPos;

            Debug.Log("OpenMenu " + screenPos);

            await UpdateOpenState(true);

            // The first open builds the slices at the given position; later opens reactivate the
            // slices hidden by the last close.
            if (piList.Count == 0)
            {
                GeneratePi(screenPos);
            }
            else
            {
                foreach (PiPiece p in piList)
                {
                    p.gameObject.SetActive(true);
                }

                // Restores each slice's spread angle, which a fan close leaves collapsed.
                ResetPiRotation();
            }

            var newPos = menuPosition;

            // Puts the menu at the start point of its slide, one outer radius off screen:
            // SlideRight starts at x = -outerRadius, e.g. -100 for an outer radius of 100, and
            // moves right to menuPosition.
            switch (openTransition)
            {
                case TransitionType.SlideRight:
                    newPos.x = -outerRadius;
                    transform.position = newPos;

                    break;

                case TransitionType.SlideLeft:
                    newPos.x = Screen.width + outerRadius;
                    transform.position = newPos;

                    break;

                case TransitionType.SlideUp:
                    newPos.y = -outerRadius;
                    transform.position = newPos;

                    break;
                
                case TransitionType.SlideDown:
                    newPos.y = Screen.height + outerRadius;
                    transform.position = newPos;

                    break;

                case TransitionType.Fan:
                    // Fan opens from all slices stacked at zero rotation.
                    PiRotationToNul();

                    break;

                case TransitionType.ScaleAndFan:
                    PiRotationToNul();
                    break;
            }
        }
    }

    public void ClearMenu()
    {
        // A null entry clears the list and breaks at once, so the enumerator is not advanced over
        // the modified list.
        foreach (PiPiece piCut in piList)
        {
            if (piCut == null)
            {
                piList.Clear();
                break;
            }

            // DestroyImmediate removes the slice in the same frame, so a rebuild right after this
            // does not see it.
            DestroyImmediate(piCut.gameObject);
        }

        piList.Clear();
    }

    /// <summary>
    /// Overwrites the colors in every piData entry, then re-applies data to each existing slice by
    /// its index.
    /// </summary>
    public void SyncColor()
    {
        foreach (var data in piData)
        {
            data.nonHighlightedColor = syncNormal;
            data.highlightedColor = syncSelected;
            data.disabledColor = syncDisabled;
        }

        foreach (var slice in piList)
        {
            slice.SetData(piData[piList.IndexOf(slice)], innerRadius, outerRadius, this);
        }
    }

    private async Task Scale()
    {
        if (OpenedMenu)
        {
            await this.transform.ScaleAsync(Vector2.zero, Vector2.one);
        }
        else
        {
            await this.transform.ScaleAsync(Vector2.one, Vector2.zero);
        }

        // Set only after the scale task finishes, so the menu is not usable mid-scale.
        interactable = OpenedMenu;
    }

    /// <summary>
    /// Opening lerps toward menuPosition by Time.deltaTime * transitionSpeed of the remaining gap
    /// each frame, about a sixth with speed 10 at 60 fps. The menu turns interactable within 2
    /// units (squared distance under 4). Closing slides off the right edge to Screen.width +
    /// outerRadius and hides the slices within about 3.16 units (squared distance under 10).
    /// </summary>
    private void SlideRight()
    {
        if (OpenedMenu)
        {
            transform.position = Vector2.Lerp(transform.position, menuPosition, Time.deltaTime * transitionSpeed);

            if ((Vector2) transform.position - menuPosition is var vec && vec.sqrMagnitude < 2*2)
            {
                interactable = true;
            }
        }
        else
        {
            Vector2 newPos = menuPosition;
            newPos.x = Screen.width + outerRadius;

            transform.position = Vector2.Lerp(transform.position, newPos, Time.deltaTime * transitionSpeed);

            if (newPos - (Vector2) transform.position is var vec && vec.sqrMagnitude < 10)
            {
                foreach (PiPiece p in piList)
                {
                    p.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Mirror of SlideRight; closing leaves through the left edge at x = -outerRadius.
    /// </summary>
    private void SlideLeft()
    {
        if (OpenedMenu)
        {
            transform.position = Vector2.Lerp(transform.position, menuPosition, Time.deltaTime * transitionSpeed);

            if ((Vector2) transform.position - menuPosition is var vec && vec.sqrMagnitude < 2*2)
            {
                interactable = true;
            }
        }
        else
        {
            Vector2 newPos = menuPosition;
            newPos.x = -outerRadius;

            transform.position = Vector2.Lerp(transform.position, newPos, Time.deltaTime * transitionSpeed);

            if (newPos - (Vector2) transform.position is var vec && vec.sqrMagnitude < 10)
            {
                foreach (PiPiece p in piList)
                {
                    p.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same steps on the y axis; closing leaves through the top at Screen.height + outerRadius.
    /// </summary>
    private void SlideUp()
    {
        if (OpenedMenu)
        {
            transform.position = Vector2.Lerp(transform.position, menuPosition, Time.deltaTime * transitionSpeed);

            if ((Vector2) transform.position - menuPosition is var vec && vec.sqrMagnitude < 2*2)
            {
                interactable = true;
            }
        }
        else
        {
            Vector2 newPos = menuPosition;
            newPos.y = Screen.height + outerRadius;

            transform.position = Vector2.Lerp(transform.position, newPos, Time.deltaTime * transitionSpeed);

            if (newPos - (Vector2) transform.position is var vec && vec.sqrMagnitude < 10)
            {
                foreach (PiPiece p in piList)
                {
                    p.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same steps on the y axis; closing leaves through the bottom at y = -outerRadius.
    /// </summary>
    private void SlideDown()
    {
        if (OpenedMenu)
        {
            transform.position = Vector2.Lerp(transform.position, menuPosition, Time.deltaTime * transitionSpeed);

            if ((Vector2) transform.position - menuPosition is var vec && vec.sqrMagnitude < 2*2)
            {
                interactable = true;
            }
        }
        else
        {
            Vector2 newPos = menuPosition;
            newPos.y = -outerRadius;

            transform.position = Vector2.Lerp(transform.position, newPos, Time.deltaTime * transitionSpeed);

            if (newPos - (Vector2) transform.position is var vec && vec.sqrMagnitude < 10)
            {
                foreach (PiPiece p in piList)
                {
                    p.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Keeps the menu at menuPosition and moves every slice one lerp step: toward its angleList
    /// angle when opening, or toward the rotation of this transform's last child when closing.
    /// </summary>
    private void Fan()
    {
        transform.position = menuPosition;

        float queryAngle = transform.GetChild(transform.childCount - 1).rotation.eulerAngles.z;
        int finished = 0;
        bool goodStart = true;

        for (int i = 0; i < piList.Count; i++)
        {
            if (OpenedMenu)
            {
                piList[i].transform.rotation = Quaternion.Lerp(piList[i].transform.rotation, Quaternion.Euler(0, 0, angleList[i]), Time.deltaTime * transitionSpeed);

                // Any slice more than 3 degrees from its target makes goodStart false, so the menu
                // turns interactable only when all slices have arrived: 88.5 against 90 counts, 85
                // does not.
                if (Mathf.Abs(angleList[i] - (piList[i].transform.rotation.eulerAngles.z + 360) % 360) > 3 && goodStart)
                {
                    goodStart = false;
                }
            }
            else
            {
                piList[i].transform.rotation = Quaternion.Lerp(piList[i].transform.rotation, Quaternion.Euler(0, 0, queryAngle), Time.deltaTime * transitionSpeed);

                float currentAngle = Mathf.Abs(piList[i].transform.rotation.eulerAngles.z + 360) % 360;
                // A slice counts as collapsed within 10 degrees of queryAngle. For queryAngle 0
                // the window wraps to 350..10, which the first range test cannot satisfy, so
                // angleCondition1 and angleCondition2 accept 350 and above or 10 and below.
                float controlAngle1 = (queryAngle - 10 + 360) % 360;
                float controlAngle2 = (queryAngle + 10 + 360) % 360;

                var angleCondition1 = currentAngle >= controlAngle1 && queryAngle == 0;
                var angleCondition2 = currentAngle <= controlAngle2 && queryAngle == 0;

                if ((
                        (currentAngle >= controlAngle1 && currentAngle <= controlAngle2) ||
                        queryAngle == piList[i].transform.rotation.eulerAngles.z
                    ) || angleCondition1
                    || angleCondition2)
                {
                    finished++;
                }
            }
        }

        // Rewritten on every step, so it stays false during closing.
        interactable = OpenedMenu && goodStart;

        // Once every slice has collapsed the slices are hidden, and Update then skips them.
        if (finished == piList.Count)
        {
            foreach (PiPiece p in piList)
            {
                p.gameObject.SetActive(false);
            }
        }
    }

    private void ScaleAndFan()
    {
        // One fan step plus a Scale that is not awaited, so this returns at once and the
        // completion of the scale sets interactable.
        Fan();
        Scale();
    }

    /// <summary>
    /// Rebuilds the spread rotations as GeneratePi does, but clamped to 0..359: four equal slices
    /// get 90, 180, 270 and 359.
    /// </summary>
    private void ResetPiRotation()
    {
        var addAmount = 0f;

        for (int i = 0; i < piList.Count; i++)
        {
            var z = 1f / sliceCount * 360f;

            if (!equalSlices)
            {
                z = piData[i].angle;
            }

            int angle = Mathf.Clamp((int)(z + addAmount), 0, 359);

            Vector3 newRotation = new Vector3(0, 0, angle);

            piList[i].transform.rotation = Quaternion.Euler(newRotation);

            addAmount += z;
        }
    }

    /// <summary>
    /// Stacks every slice at zero rotation, the pose a fan opening starts from.
    /// </summary>
    private void PiRotationToNul()
    {
        foreach (PiPiece p in piList)
        {
            p.transform.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Each slice's first child must hold an Image for the icon and its second child a
    /// TextMeshProUGUI for the label; values are looked up in piData at the slice's index.
    /// </summary>
    public void UpdatePiUI()
    {
        foreach (var piSlice in piList)
        {
            if (syncColors)
            {
                SyncColor();
            }

            var icon = piSlice.transform
                .GetChild(0)
                .GetComponent<Image>();

            var label = piSlice.transform
                .GetChild(1)
                .GetComponent<TMPro.TextMeshProUGUI>();

            icon.sprite = piData[piList.IndexOf(piSlice)].icon;
            label.text = piData[piList.IndexOf(piSlice)].sliceLabel;

            piSlice.SetData(piData[piList.IndexOf(piSlice)], innerRadius, outerRadius, this);
        }
    }
}
