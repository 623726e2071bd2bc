/*
 * Test component holding serialized references for manual checks of clues, items, RPG rolls,
 * dialog, localization and map UI. Update is the only method with a body: on the frame the K key
 * goes down it adds the assigned clue to the assigned player character. Start is empty, and the
 * map speed fields and the token source are initialised but not read by any shown member.
 */
using System.Threading;
using SELVILIN.Clues;
using SELVILIN.Extensions;
using SELVILIN.OWH;
using SELVILIN.RPG;
using SELVILIN.Story;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Input = UnityEngine.Input;
namespace SELVILIN.GGJ
{
    public class TestScript : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _textMesh;
        [SerializeField] private OWHPlayerCharacter _player;
        [SerializeField] private Clue _clue;
        [SerializeField] private BaseItem _testItem;
        [SerializeField] private BaseItem _testItem2;
        [SerializeField] private GGJProgressionManager _progressionManager;
        [SerializeField] private ChangeSceneTransition _sceneTransition;
        [SerializeField] private GameState _ending;

        [Space(10)]
        [Header("RPG Test")]
        [SerializeField] private RPGTestPreview _testPreview;
        [SerializeField] private RPGRollDisplayer _RollDisplayer;
        
        [Space(10)]
        [Header("Story Test")]
        [SerializeField] private DialogWindow _dialogWindow;
        [SerializeField] private BaseEventManager _eventMng;
        [SerializeField] private StoryCharacter.CharacterEnum _character;
        
        [Space(10)]
        [Header("Localization Test")]
        [SerializeField] private string _stringLocalized;
        
        [Space(10)]
        [Header("UI Test")]
        [SerializeField] private PiUIManager _piManager;
        [SerializeField] private MapLocationBtn _mapLocation;
        [SerializeField] private MapCanvas _moveCanvas;
        [SerializeField] private Map2DNavigator _mapNavigator;
        [SerializeField] private InvestigationSpaceLocation _testLocation;


        private void Start()
        {
        }

        private void Update()
        {


            // wasPressedThisFrame is true only on the frame the key goes down, so holding K adds
            // the clue once per press.
            if (Keyboard.current.kKey.wasPressedThisFrame)
            {
                _player.AddClue(_clue);
            }
        }
        /// <summary>
        /// Serialized defaults; values saved in the inspector replace them.
        /// </summary>
        [SerializeField] private float _mapMooveSpeed = 100;
        [SerializeField] private float _mapZoomSpeed = 0.5f;
        private CancellationTokenSource _ctstest = new CancellationTokenSource();
    }
}
