/*
 * Central FMOD audio service for the game, kept as one persistent Unity object reached through the
 * static Instance. Awake resolves mixer buses, global parameters and a few long-lived event
 * instances from names set in the inspector. Start applies the saved volume options once user data
 * exists. Most gameplay calls go through PlayEvent, which creates a one-shot instance, optionally
 * positions it, starts it and releases it. Dialogue runs on a single programmer-sound event:
 * LoadCharacter and locale changes load per-character banks and key lists, PlayDialogue picks a
 * best-matching key, and a static native callback turns that key into the sound FMOD plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using AOT;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using EVENT_CALLBACK = FMOD.Studio.EVENT_CALLBACK;

using SELVILIN.Async;
using SELVILIN.Localization;

using SELVILIN.Extensions;
using UnityEngine.Localization.Tables;

/// <summary>
/// Once the first copy wakes it lives for the whole session, and any later copy destroys itself.
/// Event names that reach PlayEvent null or empty are skipped, so a field left blank in the
/// inspector plays nothing through that path.
/// </summary>
public class AudioManager : MonoBehaviour
{
    #region Attributes

    #region Serialized

    /// <summary>
    /// Bus names are joined into FMOD bus paths in Awake. With the defaults the master bus is
    /// "bus:/Master" and the other buses are "bus:/Master/&lt;name&gt;", so renaming a bus in FMOD
    /// Studio means updating the matching field here.
    /// </summary>
    [Tooltip("The name of the Master Bus ")]
    [SerializeField]
    private string _masterBusName = "Master";
    [Tooltip("The name of the Music Bus ")]
    [SerializeField]
    private string _musicBusName = "MASTER MUSIC";
    [Tooltip("The name of the Ambiance Bus ")]
    [SerializeField]
    private string _ambianceBusName = "AMBIANCE";
    [Tooltip("The name of the Sfx Bus ")]
    [SerializeField]
    private string _sfxBusName = "SFX";
    [Tooltip("The name of the UI Bus ")]
    [SerializeField]
    private string _uIBusName = "USERINTERFACE";
    [Tooltip("The name of the Master Bus ")]
    [SerializeField]
    private string _voicesBusName = "VOICES";
    /// <summary>
    /// The events bus is looked up as a child of the SFX bus, so with the defaults its path is
    /// "bus:/Master/SFX/EVENTS"; SFXVolume writes to it as well.
    /// </summary>
    [Tooltip("The name of the Events Bus")]
    [SerializeField]
    private string _eventsBusName = "EVENTS";

    /// <summary>
    /// Upper bound in dB used by ConvertPercentToDb. It has no initializer, so it stays 0 dB unless
    /// it is set in the inspector.
    /// </summary>
    [Tooltip("The maximal volume in DB")]
    [field: SerializeField]
    public float MaxVolume { get; private set; }

    /// <summary>
    /// Lower bound in dB for ConvertPercentToDb, -80 dB by default.
    /// </summary>
    [Header("Volume")]
    [Tooltip("The minimal volume in DB")]
    [field: SerializeField]
    public float MinVolume { get; private set; } = -80.0f;


    /// <summary>
    /// Parameter name resolved on the cursor event in Awake; it becomes index 0 of _cursor, which
    /// CusorType reads and writes.
    /// </summary>
    [Tooltip("The name of the cursor Type parameter")]
    [SerializeField]
    private string _cursorType = "CursorType";



    [Header("UI")]
    [Tooltip("The name of the typewritting event")]
    [SerializeField]
    private string _typeWritting;
    [Tooltip("The name of the stop typewritting Event")]
    [SerializeField]
    private string _stopTypeWritting;
    [Tooltip("The name of the notification Event")]
    [SerializeField]
    private string _notification;
    [Tooltip("The name of the overlay Event")]
    [SerializeField]
    private string _overlay;
    [Tooltip("The name of the fade transition Event")]
    [SerializeField]
    private string _fadeTransition;
    [Tooltip("The name of the cursor Event")]
    [SerializeField]
    private string _cursorEvent;
    [Tooltip("The name of the frame open Event")]
    [SerializeField]
    private string _frameOpen;
    [Tooltip("The name of the frame close Event")]
    [SerializeField]
    private string _frameClose;
    [Tooltip("The name of the scrolling paper short event")]
    [SerializeField]
    private string _uiScrollingPaperShort = "event:/USERINTERFACE/ScrollingPaper_Short";
    [Tooltip("The name of the scrolling paper long event")]
    [SerializeField]
    private string _uiScrollingPaperLog = "event:/USERINTERFACE/ScrollingPaper_Long";


    [Header("Music")]
    [Tooltip("The name of the Title Screen Music")]
    [SerializeField]
    private string _titleScreen;
    /// <summary>
    /// Set by name on whatever instance _music holds, through EnterCharacterScreen and
    /// ExitCharacterScreen, so the parameter must exist on the music event that is current when
    /// they are called.
    /// </summary>
    [Tooltip("The name of the togle Title /Character Screen Music")]
    [SerializeField]
    private string _titleScreenToggle;
    [Tooltip("The name of the Domination Golbal Parameter")]
    [SerializeField]
    private string _dominationParameter;
    /// <summary>
    /// Written as 0 or 1 by IsDominated, whose getter treats only an exact 1 as true.
    /// </summary>
    [Tooltip("The name of the Is Dominated Golbal Parameter 0 player is dominate 1 he his dominated")]
    [SerializeField]
    private string _isDominatedParameter;
    [Tooltip("The name of the Reveal Golbal Parameter")]
    [SerializeField]
    private string _revealParameter;
    [Tooltip("The name of the Scene Chapter 1 Golbal Parameter")]
    [SerializeField]
    private string _ch1ScParameter;
    [Tooltip("The name of the Stress Golbal Parameter")]
    [SerializeField]
    private string _stressParameter;

    /// <summary>
    /// Written to the chapter-1 scene global parameter as its integer value: Intro is 0,
    /// FamilyGathering 1 and FirstInvestigation 2.
    /// </summary>
    public enum AudioScCh1 { Intro, FamilyGathering, FirstInvestigation }



    [Space(20)]
    [Header("Ambiance :")]
    [Tooltip("The name of the main ambiant music event")]
    [SerializeField]
    private string _mainAmbiantMusicEvent;

    [Header("SFX")]
    [Tooltip("The name of the gate open SFX Event")]
    [SerializeField]
    private string _gateOpen;
    [Tooltip("The name of the gate smashed SFX Event")]
    [SerializeField]
    private string _gateSmashed;
    [Tooltip("The name of the door knock SFX Event")]
    [SerializeField]
    private string _doorKnock;
    [Tooltip("The name of the chest open SFX Event")]
    [SerializeField]
    private string _chestOpen;
    [Tooltip("The name of the chest close SFX Event")]
    [SerializeField]
    private string _chestClose;
    [Tooltip("The name of the chest locked SFX Event")]
    [SerializeField]
    private string _chestLocked;
    [Tooltip("The name of the globe spin SFX Event")]
    [SerializeField]
    private string _globeSpin;
    [Tooltip("The name of the book open SFX Event")]
    [SerializeField]
    private string _bookOpen;
    [Tooltip("The name of the keys grab SFX Event")]
    [SerializeField]
    private string _keysGrab;
    [Tooltip("The name of the keys fumble SFX Event")]
    [SerializeField]
    private string _keysFumble;
    [Tooltip("The name of the keys unlock open SFX Event")]
    [SerializeField]
    private string _keysUnlock;
    [Tooltip("The name of the closet close SFX Event")]
    [SerializeField]
    private string _closetOpen;
    [Tooltip("The name of the clost open SFX Event")]
    [SerializeField]
    private string _closetClose;
    [Tooltip("The name of the lock picking SFX Event")]
    [SerializeField]
    private string _lockPicking;
    [Tooltip("The name of the zip open SFX Event")]
    [SerializeField]
    private string _zipOpen;
    [Tooltip("The name of the floorboard interact SFX Event")]
    [SerializeField]
    private string _floorboardInteract;
    [Tooltip("The name of the floorboard break SFX Event")]
    [SerializeField]
    private string _floorboardBreak;
    [Tooltip("The name of the floorboard move SFX Event")]
    [SerializeField]
    private string _floorboardMove;
    [Tooltip("The name of the gunshot SFX Event")]
    [SerializeField]
    private string _gunShot;
    [Tooltip("The name of the gun reload SFX Event")]
    [SerializeField]
    private string _gunReload;
    [Tooltip("The name of the seal break SFX Event")]
    [SerializeField]
    private string _sealBreak;
    [Tooltip("The name of the furniture push SFX Event")]
    [SerializeField]
    private string _furniturePush;
    [Tooltip("The name of the demonic mine trigger SFX Event")]
    [SerializeField]
    private string _demonicMineTrigger;
    [Tooltip("The name of the door crypt slam Event")]
    [SerializeField]
    private string _doorCryptSlam;
    [Tooltip("The name of the door crypt open Event")]
    [SerializeField]
    private string _doorCryptOpen;
    [Tooltip("The name of the combat exorsism Spell SFX Event")]
    [SerializeField]
    private string _combatExorsismSpell;
    [Tooltip("The name of the reveal SFX Event")]
    [SerializeField]
    private string _revealEvent;
    [Tooltip("The name of the Drawer_Examine  SFX Event")]
    [SerializeField]
    private string _drawerExamine;

    [Header("Old")]
    [Header("Music")]
    [Tooltip("The music for the beach location")]
    [SerializeField]
    private string _beachMusic;
    /// <summary>
    /// Created once in Awake as _combat, with the near, stress and jaguar parameters at indexes 0,
    /// 1 and 2 in that order; Near and IsJaguar depend on that order.
    /// </summary>
    [Tooltip("The name of the combat event")]
    [SerializeField]
    private string _combatEvent;
    [Tooltip("The name of the Fire Camp music event")]
    [SerializeField]
    private string _goodFireCampEvent;
    [Header("Music Parameters :")]
    [Header("Combat :")]
    [Tooltip("The name of the Near parameter")]
    [SerializeField]
    private string _combatNearParameter;
    [Tooltip("The name of the Stress parameter")]
    [SerializeField]
    private string _combatStressParameter;
    [Tooltip("The name of the Is Jaguar parameter")]
    [SerializeField]
    private string _combatIsJaguarParameter;

    [Space(20)]
    [Header("SFX :")]
    [Tooltip("The name of the Game Launch audio event")]
    [SerializeField]
    private string _launchGameAudio;

    [Tooltip("The name of the run away action feedback")]
    [SerializeField]
    private string _runAway;

    [Tooltip("The name of the Rock throwing event")]
    [SerializeField]
    private string _rockThrowingEvent;
    [Tooltip("The name of the Rock Impact")]
    [SerializeField]
    private string _rockImpactEvent;

    /// <summary>
    /// Used twice: as the persistent _monkeyAttack instance, with the angriness parameter at index
    /// 0, and as a one-shot in PlayAlphaMaleAttack. The two play independently of each other.
    /// </summary>
    [Tooltip("The name of the Angry Monkey Attack")]
    [SerializeField]
    private string _angryAlphaMale;
    [Tooltip("The name of the Angriness parameter of the monkey attack")]
    [SerializeField]
    private string _monkeyAngrinessParameter;

    [Tooltip("The name of the good collect audio feedback")]
    [SerializeField]
    private string _collectGoodAudio;
    [Tooltip("The name of the water collect audio feedback")]
    [SerializeField]
    private string _collectWaterAudio;
    [Tooltip("The name of the wood collect audio feedback")]
    [SerializeField]
    private string _collectWoodAudio;

    [Tooltip("The name of the Silex use sound")]
    [SerializeField]
    private string _silexUseAudio;

    [Tooltip("The name of the lighter opening sound")]
    [SerializeField]
    private string _lighterOpenAudio;
    [Tooltip("The name of the lighter ignite sound")]
    [SerializeField]
    private string _lighterFireAudio;
    [Tooltip("The name of the lighter Closing sound")]
    [SerializeField]
    private string _lighterCloseAudio;

    [Tooltip("The name of the long cigarette drag sound")]
    [SerializeField]
    private string _cigaretteLongDrag;
    [Tooltip("The name of the short cigarette drag sound")]
    [SerializeField]
    private string _cigaretteShortDrag;
    [Tooltip("The name of the cigarette smoke")]
    [SerializeField]
    private string _cigaretteSmoke;

    [Header("Combat")]
    [Tooltip("When the Combat starts")]
    [SerializeField]
    private string _combatStart;
    [Tooltip("When the Combat Ends")]
    [SerializeField]
    private string _combatEnd;
    [Tooltip("When one character dodge an attack")]
    [SerializeField]
    private string _combatDodge;
    [Tooltip("When you manage to flee the combat")]
    [SerializeField]
    private string _combatFleeSuccess;
    [Tooltip("When you fail your flee attempt")]
    [SerializeField]
    private string _combatFleeFail;

    [Tooltip("When a character takes a small quantity of damage")]
    [SerializeField]
    private string _combatHitWeak;
    [Tooltip("When a character takes a inconvenient quantity of damage")]
    [SerializeField]
    private string _combatHitNormal;
    [Tooltip("When a character takes an important quantity of damage")]
    [SerializeField]
    private string _combatHitHard;
    [Tooltip("The metal hit played when the dice land")]
    [SerializeField]
    private string _metalHit;
    [Header("Fire")]
    [Tooltip("The name of the FireCamp event")]
    [SerializeField]
    private string _fireCampEvent;

    [Tooltip("The event to stop the FireCamp")]
    [SerializeField]
    private string _stopFireCamp;

    [Tooltip("When you create a fire successfully")]
    [SerializeField]
    private string _fireCraftsuccess;
    [Tooltip("When you feed a fireplace")]
    [SerializeField]
    private string _fireFeeding;

    [Tooltip("When you create a light a torch")]
    [SerializeField]
    private string _torchLight;
    [Tooltip("When the torch is burning")]
    [SerializeField]
    private string _torchBurning;
    [Tooltip("When you light a torch out")]
    [SerializeField]
    private string _torchExtinguish;
    [Header("Time")]
    [Tooltip("The name of the time accelerating SFX")]
    [SerializeField]
    private string _timeAccelerating;

    [Tooltip("The name of the descelerating time SFX")]
    [SerializeField]
    private string _timeDescelerating;
    [Header("Tool & Craft")]
    [Tooltip("When you successfully craft something")]
    [SerializeField]
    private string _craftSuccess;
    [Tooltip("When you craft something badly")]
    [SerializeField]
    private string _craftFail;
    [Tooltip("When your tool breaks")]
    [SerializeField]
    private string _toolDestroy;

    [Tooltip("The name of the fishing audio event")]
    [SerializeField]
    private string _fishingAudio;
    [Tooltip("The name of the fishing bait *plouf* audio event")]
    [SerializeField]
    private string _fishingBaitAudio;
    [Tooltip("The name of the Building construction audio event")]
    [SerializeField]
    private string _buildingAudio;
    [Tooltip("The name of the tool craft audio event")]
    [SerializeField]
    private string _craftingAudio;
    [Tooltip("The name of the cooking audio event")]
    [SerializeField]
    private string _cookingAudio;
    [Tooltip("The name of the sleeping audio event")]
    [SerializeField]
    private string _sleepingAudio;
    [Tooltip("The name of the rest audio event")]
    [SerializeField]
    private string _restingAudio;
    [Tooltip("The name of the Convalescence audio event")]
    [SerializeField]
    private string _convalescenceAudio;
    [Tooltip("The name of the Exploration audio event")]
    [SerializeField]
    private string _explorationAudio;
    [Header("Animation")]
    [Tooltip("The name of the Fishing animation audio")]
    [SerializeField]
    private string _fishingRodAnim;
    [Tooltip("The name of the Fishing reverse animation audio")]
    [SerializeField]
    private string _fishingRodReverseAnim;
    [Header("Quest")]
    [Tooltip("New Quest Hard")]
    [SerializeField]
    private string _questNewHard;
    [Tooltip("New Quest Soft")]
    [SerializeField]
    private string _questNewSoft;
    [Tooltip("New Quest Medium")]
    [SerializeField]
    private string _questNewMedium;
    [Tooltip("New Update")]
    [SerializeField]
    private string _questUpdate;
    [Tooltip("Quest Succeed")]
    [SerializeField]
    private string _questSuccess;
    [Tooltip("Quest Failed")]
    [SerializeField]
    private string _questFail;
    [Header("Weapons")]
    [Header("Lance")]
    [Tooltip("The name of the lance throw audio")]
    [SerializeField]
    private string _lanceThrow;
    [Tooltip("The lance Hit Feedback")]
    [SerializeField]
    private string _lanceHitFeedback;
    [Header("Bow")]
    [Tooltip("When you equip your bow")]
    [SerializeField]
    private string _bowEquip;
    [Tooltip("The name of the bow arm audio")]
    [SerializeField]
    private string _bowArmAudio;
    [Tooltip("The name of the Arrow audio")]
    [SerializeField]
    private string _bowArrowAudio;
    [Header("Fist")]
    [Tooltip("The name of the punch audio")]
    [SerializeField]
    private string _punchAudio;
    [Header("Animals: ")]
    [Tooltip("Alligator Sound")]
    [SerializeField]
    private string _alligatorSound;
    [Tooltip("Capybara Sound")]
    [SerializeField]
    private string _capybaraSound;
    [Tooltip("Jaguar Sound")]
    [SerializeField]
    private string _jaguarSound;
    [Tooltip("Coati Sound")]
    [SerializeField]
    private string _coatiSound;
    [Tooltip("Boa Hiss Sound")]
    [SerializeField]
    private string _boaSound;
    [Tooltip("Macaw Sound")]
    [SerializeField]
    private string _macawSound;
    [Tooltip("Sloth Sound")]
    [SerializeField]
    private string _slothSound;
    [Tooltip("Eagle Sound")]
    [SerializeField]
    private string _eagleSound;
    [Tooltip("Deer Sound")]
    [SerializeField]
    private string _deerEatingSound;
    [Tooltip("Deer dying sound")]
    [SerializeField]
    private string _deerDyingSound;
    [Tooltip("Single Bat sound")]
    [SerializeField]
    private string _singleBatSound;
    [Tooltip("Multiple Bat sound")]
    [SerializeField]
    private string _multipleBatSound;

    [Tooltip("Idle sounds for a monkey")]
    [SerializeField]
    private string _idleMonkey;

    [Space(20)]
    [Header("Events :")]
    [Tooltip("The name of the dice roll sound")]
    [SerializeField]
    private string _diceRoll;
    [Tooltip("The name of the Dice Success Event")]
    [SerializeField]
    private string _diceRollSuccessEvent;
    [Tooltip("The name of the Dice Critical success Event")]
    [SerializeField]
    private string _diceRollCriticalSuccessEvent;
    [Tooltip("The name of the Dice Critical fail Event")]
    [SerializeField]
    private string _diceRollCriticalFailEvent;
    [Tooltip("The name of the Dice Fail Event")]
    [SerializeField]
    private string _diceRollFailEvent;

    [Space(20)]
    [Header("MainCharacter :")]
    [Header("Footsteps")]
    [Header("Grass")]
    [Tooltip("The name of the walk Footstep in Grass audio event")]
    [SerializeField]
    private string _footstepWalkGrass;
    [Tooltip("The name of the run Footstep in Grass audio event")]
    [SerializeField]
    private string _footstepRunGrass;
    [Header("Water")]
    [Tooltip("The name of the walk Footstep in Water audio event")]
    [SerializeField]
    private string _footstepWalkWater;
    [Tooltip("The name of the run Footstep in Water audio event")]
    [SerializeField]
    private string _footstepRunWater;
    [Header("Sand")]
    [Tooltip("The name of the walk Footstep in Sand audio event")]
    [SerializeField]
    private string _footstepWalkSand;
    [Tooltip("The name of the run Footstep in Sand audio event")]
    [SerializeField]
    private string _footstepRunSand;
    [Header("Sand")]
    [Tooltip("The name of the walk Footstep in Dirt audio event")]
    [SerializeField]
    private string _footstepWalkDirt;
    [Tooltip("The name of the run Footstep in Dirt audio event")]
    [SerializeField]
    private string _footstepRunDirt;
    [Header("Wood")]
    [Tooltip("The name of the walk Footstep on Wood audio event")]
    [SerializeField]
    private string _footstepWalkWood;
    [Tooltip("The name of the run footstep on Wood audio event")]
    [SerializeField]
    private string _footstepRunWood;
    [Header("Metal")]
    [Tooltip("The name of the walk Footstep on Metal audio event")]
    [SerializeField]
    private string _footstepWalkMetal;
    [Tooltip("The name of the run footstep on Metal audio event")]
    [SerializeField]
    private string _footstepRunMetal;
    [Space(5)]
    [Header("Foley")]
    [Tooltip("The name of the cloth sound while walking")]
    [SerializeField]
    private string _foleyWalkEvent;
    [Tooltip("The name of the cloth sound while running")]
    [SerializeField]
    private string _foleyRunEvent;
    [Tooltip("The name of the cloth sound while punching")]
    [SerializeField]
    private string _foleyPunchEvent;
    [Tooltip("The name of the cloth sound while giving a knife hit")]
    [SerializeField]
    private string _foleyCutEvent;
    [Tooltip("When you equip clothes")]
    [SerializeField]
    private string _equipCloth;
    [Tooltip("When you equip weapons")]
    [SerializeField]
    private string _equipWeapon;

    [Space(20)]
    [Header("UserInterface :")]
    [Tooltip("The name of the movement audio feedback event")]
    [SerializeField]
    private string _uiMovementEvent;
    [Tooltip("The nale of the pause audio event")]
    [SerializeField]
    private string _uiPauseMenuEvent;
    [Tooltip("The name of the back to game audio event")]
    [SerializeField]
    private string _uiBackToGameEvent;

    /// <summary>
    /// Each chapter groups key files, one TextAsset per speaker and language. The asset name
    /// encodes speaker, chapter and language, and it is also the name of the FMOD bank loaded for
    /// that file.
    /// </summary>
    [Tooltip("The name of the dialogs audios banks")]
    [SerializeField]
    private AudioChapter[] _audioChapters;

    /// <summary>
    /// Compared against AudioChapter.Name, the chapter segment of a chapter's first bank, to choose
    /// which chapter's dialogue banks LoadLocalizedAudioBank loads.
    /// </summary>
    [Tooltip("The name of the dialogs audios banks")]
    [SerializeField]
    private string _actualChapter;
    
    [Space(20)]
    [Header("Dialog :")]
    [Tooltip("The path of dialog Event")]
    [SerializeField]
    private string _dialogEventPath;
    [Tooltip("The name of dialog gender parameter used in smart string")]
    [SerializeField]
    private string _dialogGenderParam;
    [Tooltip("The name of dialog count parameter used in smart string")]
    [SerializeField]
    private string _dialogCountParam;
    [Tooltip("The name of dialog Name parameter used in smart string")]
    [SerializeField]
    private string _dialogNameParam;

    [Space(20)]
    [Header("Banks :")]
    [Tooltip("The name of the character audio bank")]
    [SerializeField]
    private string _characterBankName = "Character";

    [Space(20)]
    [Header("Parameters :")]
    [Header("GlobalParameter :")]
    [Tooltip("The name of the Location parameter")]
    [SerializeField]
    private string _locationParameter;
    [Tooltip("The name of the Wind global parameter")]
    [SerializeField]
    private string _windGlobalParameter;
    /// <summary>
    /// Written through TimeOfDay, which SetTimeOfTheDay derives from an hour.
    /// </summary>
    [Tooltip("The name of the Time global parameter")]
    [SerializeField]
    private string _timeGlobalParameter;
    [Tooltip("The name of the Rain global parameter")]
    [SerializeField]
    private string _rainGlobalParameter;
    [Tooltip("The name of the Music intensity global parameter")]
    [SerializeField]
    private string _ambianceIntensityGlobalParameter;
    [Tooltip("The name of the Waves distance global parameter")]
    [SerializeField]
	private string _wavesDistanceGlobalParameter;
    [Header("Tools:")]
    [Tooltip("The name of the stop ambiance event (Stop RFX and Ambiances)")]
    [SerializeField]
    private string _stopAmbianceEvent;

    #endregion

    #region Private

    /// <summary>
    /// Each bus handle is paired with the last volume written to it. The getters return the cached
    /// float and do not read the value back from FMOD, so they reflect only what was set through
    /// these properties.
    /// </summary>
    private Bus Master;
    private float _masterVolume;

    private Bus Music;
    private float _musicVolume;

    private Bus Ambiance;
    private float _ambianceVolume;

    private Bus SFX;
    private float _sFXVolume;

    private Bus UI;
    private float _uIVolume;

    private Bus Voices;
    private float _voicesVolume;

    private Bus Events;
    private float _eventsVolume;


    /// <summary>
    /// Long-lived instances wrapped together with their parameter IDs. They are created once in
    /// Awake and started and stopped repeatedly instead of being recreated.
    /// </summary>
    private AdvancedEventInstance _combat;
    private AdvancedEventInstance _cursor;

    /// <summary>
    /// One looping voice instance per character name. PlayDialogueLoopEvent replaces entries and
    /// StopDialogVoices fades them; every entry is released in OnDestroy.
    /// </summary>
    private Dictionary<string, EventInstance> _charactersVoiceLoopEvent = new Dictionary<string, EventInstance>();

    /// <summary>
    /// Created by LoadCharacter, which also attaches the dialogue callback; PlayDialogue and
    /// StopDialog use this same instance for every line.
    /// </summary>
    private EventInstance _dialogEvent;
    /// <summary>
    /// Created once in Awake, so typewriting can be started and stopped on the same instance.
    /// </summary>
    private EventInstance _typeWrittingEvent;

    /// <summary>
    /// Mind-effect snapshot shared by all characters. It is created on the first PlayMindVoice and
    /// repositioned on later calls.
    /// </summary>
    private EventInstance _characterVoiceMind;

    /// <summary>
    /// Held by reference through PlayMusic, which swaps the instance when a different event path is
    /// asked for.
    /// </summary>
    private EventInstance _gameMusic;
    private AdvancedEventInstance _monkeyAttack;

    private GlobalParameter _domination;
    private GlobalParameter _isDominated;
    private GlobalParameter _reveal;
    private GlobalParameter _ch1Sc;
    private GlobalParameter _stress;

    private GlobalParameter _location;

    private GlobalParameter _wind;
    private GlobalParameter _rain;
    private GlobalParameter _time;

    private GlobalParameter _musicIntensity;
    private GlobalParameter _wavesDistance;

    /// <summary>
    /// Shared by the title music and the main ambient music through PlayMusic, and also targeted by
    /// the character-screen toggle.
    /// </summary>
    private EventInstance _music;

    /// <summary>
    /// Kept in a field so the delegate handed to native FMOD stays reachable for the garbage
    /// collector while the dialogue event exists.
    /// </summary>
    private EVENT_CALLBACK _dialogueCallback;
    /// <summary>
    /// Pins the current dialogue key string so that its pointer can be stored as event user data.
    /// SetDialogKey frees the previous handle before it allocates the next one.
    /// </summary>
    private GCHandle _actualDialogKey;

    /// <summary>
    /// Two-letter language code of the dialogue banks currently loaded, e.g. "fr". It is null until
    /// the first load, which tells LoadLocalizedAudioBank that there is nothing to unload.
    /// </summary>
    private string _currentLocalCode;
    /// <summary>
    /// _dialogKeys holds every key read from the loaded key files. _potentialKeys is the subset
    /// that starts with the current smart entry's key, and it is null for non-smart entries.
    /// </summary>
    private string[] _dialogKeys;
    private string[] _potentialKeys;

    /// <summary>
    /// The player comes first with a "PC_" prefix, followed by the other characters. The array is
    /// null until LoadCharacter runs, and while it is null no localized dialogue bank is loaded.
    /// </summary>
    private string[] _characterNames;

    /// <summary>
    /// Values saved by StartStress and StartDomination and restored by the matching Reset methods;
    /// ResetMusic zeroes them.
    /// </summary>
    private float _stressLastValue;
    private float _dominationLastValue;
    private bool _isDominatedLastValue;

    /// <summary>
    /// Smart-string parameters of the current entry. The field is null for non-smart entries, and
    /// that makes FindBestKey return the plain key.
    /// </summary>
    private LocalizedSmartAudio[] _smartAudios;
    
    #endregion

    #region Static

    /// <summary>
    /// Set by the first AudioManager to wake and cleared in that same object's OnDestroy.
    /// </summary>
    public static AudioManager Instance;

    #endregion

    #endregion

    #region MonoBehaviour Implementation

    /// <summary>
    /// Awakes this instance.
    /// </summary>
    private void Awake()
    {
        // The first instance survives scene loads. A later duplicate destroys its GameObject and
        // returns before any FMOD object is created, so its OnDestroy finds Instance != this and
        // releases nothing.
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);

            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);

            return;
        }

        // Each GlobalParameter looks up its ID by name once, here; later reads and writes go
        // through that stored ID.
        _wind = new GlobalParameter(_windGlobalParameter);
        _time = new GlobalParameter(_timeGlobalParameter);
        _rain = new GlobalParameter(_rainGlobalParameter);

        _domination = new GlobalParameter(_dominationParameter);
        _isDominated = new GlobalParameter(_isDominatedParameter);
        _reveal = new GlobalParameter(_revealParameter);
        _ch1Sc = new GlobalParameter(_ch1ScParameter);
        _stress = new GlobalParameter(_stressParameter);


        // Parameter names are passed in index order, and the property accessors below refer to the
        // parameters by these positions.
        _cursor = new AdvancedEventInstance(_cursorEvent, _cursorType);
        _combat = new AdvancedEventInstance(_combatEvent, _combatNearParameter, _combatStressParameter, _combatIsJaguarParameter);
        _monkeyAttack = new AdvancedEventInstance(_angryAlphaMale, _monkeyAngrinessParameter);


        _location = new GlobalParameter(_locationParameter);

        _musicIntensity = new GlobalParameter(_ambianceIntensityGlobalParameter);
        _wavesDistance = new GlobalParameter(_wavesDistanceGlobalParameter);
        

        // Bus paths are built from the serialized names. Events is resolved under SFX, not
        // directly under Master.
        Master = RuntimeManager.GetBus("bus:/" + _masterBusName);

        Music = RuntimeManager.GetBus("bus:/" + _masterBusName + "/" + _musicBusName);

        Ambiance = RuntimeManager.GetBus("bus:/" + _masterBusName + "/" + _ambianceBusName);

        SFX = RuntimeManager.GetBus("bus:/" + _masterBusName + "/" + _sfxBusName);

        UI = RuntimeManager.GetBus("bus:/" + _masterBusName + "/" + _uIBusName);

        Voices = RuntimeManager.GetBus("bus:/" + _masterBusName + "/" + _voicesBusName);

        Events = RuntimeManager.GetBus("bus:/" + _masterBusName + "/" + _sfxBusName + "/" + _eventsBusName);

        // The dialogue callback delegate is created once here and reused when LoadCharacter sets
        // it on the dialogue event.
        _dialogueCallback = new EVENT_CALLBACK(DialogueEventCallback);

        // A locale change reloads the dialogue banks for the new language; the handler is removed
        // again in OnDestroy.
        LocalizationSettings.SelectedLocaleChanged += LoadLocalizedAudioBank;

        _typeWrittingEvent = RuntimeManager.CreateInstance(_typeWritting);
    }

    private void OnDestroy()
    {
        // Only the registered singleton owns the shared instances and the locale subscription, so
        // only it releases them.
        if (Instance == this)
        {
            LocalizationSettings.SelectedLocaleChanged -= LoadLocalizedAudioBank;

            // Releasing marks the dialogue instance for destruction; its DESTROYED callback then
            // frees the key handle stored in its user data.
            _dialogEvent.release();
            _typeWrittingEvent.release();

            foreach (var item in _charactersVoiceLoopEvent)
            {
                item.Value.release();
            }

            if (_characterVoiceMind.isValid())
                _characterVoiceMind.release();

            Instance = null;
        }
    }
    
    
    /// <summary>
    /// Start this instance.
    /// </summary>
    private async void Start()
    {
        // Start is async void, so Unity's call returns at once. The wait resumes over later frames
        // until user data exists, and only then are the saved volumes applied.
        await AsyncUtility.WaitUntil(() => SELVILIN.User.UserData.Instance != null);

        SetPlayerOptions(SELVILIN.User.UserData.Instance.Pref.Options);
    }

    #endregion

    #region Keys Loading

    /// <summary>
    /// Splits on CRLF only, so a key file saved with bare LF line endings comes back as a single
    /// entry.
    /// </summary>
    private string[] ReadKeysFile(TextAsset pKeysFile)
    {
        return pKeysFile.text.Split("\r\n");
    }

    /// <summary>
    /// Serializable for the inspector. Name is the chapter segment of the first dialog bank, or
    /// "Undefined" when the chapter has no banks.
    /// </summary>
    [Serializable]
    public struct AudioChapter
	{
        public string Name
        {
            get
            {
                if (DialogBank.Length == 0)
                    return "Undefined";
                return DialogBank[0].ChapterName;
            }
        }
        [field: SerializeField]
        public DialogBank[] DialogBank { get; private set; } 
    }

    /// <summary>
    /// Describes one key file whose asset name, split on '_', encodes its owner. For
    /// "PC_Hero_Ch1_fr", SpeakerName is "PC_Hero", CharacterName "Hero" and ChapterName "Ch1"; for
    /// "Guard_Ch1_fr" they are "Guard", "Guard" and "Ch1". The same name is passed to
    /// RuntimeManager.LoadBank, so the FMOD bank must be named identically.
    /// </summary>
    [Serializable]
    public struct DialogBank
    {
        [field: SerializeField]
        public TextAsset KeysFile { get; private set; }
        public string SpeakerName
        {
            get
            {
                // Player-character files keep the "PC_" prefix in SpeakerName so they match the
                // prefixed entry that LoadCharacter puts in _characterNames.
                if(!KeysFile.name.StartsWith("PC"))
                    return KeysFile.name.Split('_')[0];
                return "PC_" + KeysFile.name.Split('_')[1];
            }
        }

        public string CharacterName
        {
            get
            {
                return KeysFile.name.Split('_')[KeysFile.name.StartsWith("PC") ? 1 : 0];
            }
        }

        public string ChapterName
        {
            get
            {
                return KeysFile.name.Split('_')[KeysFile.name.StartsWith("PC") ? 2 : 1];
            }
        }
    }
    /// <summary>
    /// Reloads the dialogue banks of the selected chapter after a locale change or a character
    /// load. It finds the chapter whose Name equals _actualChapter, unloads the previous language's
    /// banks for the Narrator and the loaded speakers, then loads the new language's banks and
    /// collects their keys. Only the first matching chapter is handled. Any exception is logged
    /// with the partial trace, and _dialogKeys is still replaced by whatever keys were gathered
    /// before the exception.
    /// </summary>
    private void LoadLocalizedAudioBank(Locale pLocal)
    {
        List<string> lAviableKeys = new List<string>();

        StringBuilder lSb = new StringBuilder("Load localized banks\n");

        try
        {
            for (int j = 0; j < _audioChapters.Length; j++)
            {
                if (_audioChapters[j].Name == _actualChapter)
                {
                    // Nothing is unloaded on the first call, because no language has been loaded
                    // yet.
                    if (_currentLocalCode != null)
                    {
                        lSb.Append("Unload Bank :");
                        for (int i = 0; i < _audioChapters[j].DialogBank.Length; i++)
                        {
                            // A bank is handled only for the Narrator or for a speaker present in
                            // _characterNames, and only when its name ends with the language code,
                            // as "PC_Hero_Ch1_fr" does for "fr".
                            if (_characterNames != null)
                                if (_audioChapters[j].DialogBank[i].CharacterName == "Narrator" 
                                || _characterNames.Contain(_audioChapters[j].DialogBank[i].SpeakerName))
                                {
                                    if (_audioChapters[j].DialogBank[i].KeysFile.name.EndsWith(_currentLocalCode))
                                    {
                                        RuntimeManager.UnloadBank(_audioChapters[j].DialogBank[i].KeysFile.name);
                                        lSb.Append("\n" + _audioChapters[j].DialogBank[i].KeysFile.name);
                                    }
                                }
                        }
                    }
                    // The code is updated before loading, so the next call unloads exactly this
                    // language's banks. It is updated even while _characterNames is null and
                    // nothing loads.
                    _currentLocalCode = pLocal.Identifier.CultureInfo.TwoLetterISOLanguageName;
                    lSb.Append("Load Bank :");
                    for (int i = 0; i < _audioChapters[j].DialogBank.Length; i++)
                    {
                        if (_characterNames != null)
                            if (_audioChapters[j].DialogBank[i].CharacterName == "Narrator" 
                            || _characterNames.Contain(_audioChapters[j].DialogBank[i].SpeakerName))
                            {
                                if (_audioChapters[j].DialogBank[i].KeysFile.name.EndsWith(_currentLocalCode))
                                {
                                    lSb.Append("\n" + _audioChapters[j].DialogBank[i].KeysFile.name);
                                    // The keys are read from the same asset whose name is then
                                    // loaded as the bank, so the key list and the bank contents
                                    // come from one file name.
                                    lAviableKeys.AddRange(ReadKeysFile(_audioChapters[j].DialogBank[i].KeysFile));
                                    RuntimeManager.LoadBank(_audioChapters[j].DialogBank[i].KeysFile.name);
                                }
                            }
                    }

                    // Stops at the first chapter with the wanted name; later chapters with the
                    // same name are ignored.
                    break;
                }
            }

            LogManager.Audio.Log(lSb.ToString());
        }
        catch (Exception e)
        {
            lSb.Append($"\nException: {e}");
            LogManager.Audio.LogError("Loading audio bank error", lSb.ToString());
        }

        // Runs after both the success and the failure path, so a failed load can leave a shorter
        // key list than before.
        _dialogKeys = lAviableKeys.ToArray();
    }

    /// <summary>
    /// Key chosen by the last SetDialogKey. It is static so the static native callback can read it.
    /// </summary>
    public static string BestKey { get; private set; }

    private string FindBestKey(string pKey)
    {
        List<string> lKeySort = new List<string>();

        pKey = pKey + (_dialogLine > 1 ? LineParam : "");
        
        if (_smartAudios == null)
        {
            return pKey; 
        }

        for (int i = 0; i < _potentialKeys.Length; i++)
        {
            if (_potentialKeys[i].StartsWith(pKey))
                lKeySort.Add(_potentialKeys[i]);
        }

        for (int i = 0; i < lKeySort.Count; i++)
        {
            for (int j = 0; j < _smartAudios.Length; j++)
            {
                if (lKeySort[i].Contains(_smartAudios[j].AudioKeyParam))
                {
                    return lKeySort[i];
                }
            }
        }
        return pKey;
    }

    #endregion

    #region Dialog Callback

    /// <summary>
    /// Static and marked MonoPInvokeCallback so FMOD can call it from native code under AOT. It
    /// reads the static BestKey and the event's user data, not instance fields.
    /// </summary>
    [MonoPInvokeCallback(typeof(EVENT_CALLBACK))]
    static FMOD.RESULT DialogueEventCallback(EVENT_CALLBACK_TYPE pType, IntPtr pInstancePtr, IntPtr pParameterPtr)
    {
        EventInstance lInstance = new EventInstance(pInstancePtr);

        // Retrieve ptr to GCHandle from instance
        lInstance.getUserData(out IntPtr lDialogKeyPtr);

        // Get the object to store key file StudioUtils
        GCHandle lDialogKeyHandle = GCHandle.FromIntPtr(lDialogKeyPtr);
        string lDialogKey = (string)lDialogKeyHandle.Target;

        switch (pType)
        {

            // FMOD asks for the sound to play. It is created from BestKey, which SetDialogKey sets
            // just before the event starts, and written into the programmer sound properties. A
            // missing key throws from the ProgrammerSound constructor and is logged as a warning;
            // the callback still returns OK.
            case EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND:
                {
                    try
                    {
                        ProgrammerSound lSound = new ProgrammerSound(BestKey);
                        lSound.Play(pParameterPtr);
                    }
                    catch (Exception e)
                    {
                        LogManager.Error.LogWarning(e.Source, e.Message);
                    }
                    break;
                }
            // Releases the sound created in the branch above once FMOD no longer needs it.
            case EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND:
                {
                    {
                        PROGRAMMER_SOUND_PROPERTIES lParameter =
                            (PROGRAMMER_SOUND_PROPERTIES)Marshal.PtrToStructure(pParameterPtr, typeof(PROGRAMMER_SOUND_PROPERTIES));

                        Sound lSound = new Sound(lParameter.sound);

                        lSound.release();
                    }
                }
                break;
            // The event instance is gone, so the pinned string stored in its user data is freed
            // here.
            case EVENT_CALLBACK_TYPE.DESTROYED:
                lDialogKeyHandle.Free();
                break;
        }

        // OK is returned for every callback type, including types that no case handles.
        return FMOD.RESULT.OK;
    }

    /// <summary>
    /// Wraps a sound looked up by key in the audio tables of loaded banks. Failure is reported by
    /// throwing, while SoundExist runs the same lookup without creating anything.
    /// </summary>
    public struct ProgrammerSound
	{
        private Sound _sound;
        private SOUND_INFO _info;

        public static bool SoundExist(string pKey)
        {
            return RuntimeManager.StudioSystem.getSoundInfo(pKey, out var _) == FMOD.RESULT.OK;
        }

        public ProgrammerSound(string pKey)
        {
            // Resolves the key against the audio tables of loaded banks, which is why the
            // localized dialogue banks have to be loaded before a line plays.
            FMOD.RESULT lResult = RuntimeManager.StudioSystem.getSoundInfo(pKey, out _info);

            if (lResult != FMOD.RESULT.OK)
            {
                throw new NullReferenceException($"Can't create sound info {pKey} {lResult}");
            }

            // Looping, non-blocking and compressed-sample flags are combined with the mode from
            // the table entry, and the extended info comes from the same lookup.
            lResult = RuntimeManager.CoreSystem.createSound(_info.name_or_data, MODE.LOOP_NORMAL | MODE.NONBLOCKING | MODE.CREATECOMPRESSEDSAMPLE | _info.mode, ref _info.exinfo, out _sound);

            if (lResult != FMOD.RESULT.OK)
            {
                throw new NullReferenceException($"Can't create sound {pKey} {lResult}");
            }

            LogManager.Audio.Log("Sound " + pKey + " Created");
        }

        /// <summary>
        /// Reads the properties struct FMOD passed in, fills in the sound handle and subsound
        /// index, and writes the struct back so FMOD plays this sound.
        /// </summary>
        public void Play(IntPtr pParameterPtr)
        {
            PROGRAMMER_SOUND_PROPERTIES parameter = 
                (PROGRAMMER_SOUND_PROPERTIES)Marshal.PtrToStructure(pParameterPtr, typeof(PROGRAMMER_SOUND_PROPERTIES));

            parameter.sound = _sound.handle;
            parameter.subsoundIndex = _info.subsoundindex;
            Marshal.StructureToPtr(parameter, pParameterPtr, true);
        }
	}
    #endregion

    #region Global Parameter

    /// <summary>
    /// Caches a global parameter's ID from its name. Value reads and writes the parameter on the
    /// Studio system every time, so no local copy can drift from FMOD's value.
    /// </summary>
    public struct GlobalParameter
	{
        private PARAMETER_ID _id;

        public GlobalParameter(string pName)
        {
            RuntimeManager.StudioSystem.getParameterDescriptionByName(pName, out var lResult);
            _id = lResult.id;
        }

        public float Value
		{
			get
			{
                RuntimeManager.StudioSystem.getParameterByID(_id, out float lValue);

                return lValue;
			}

			set
			{
                // The false argument keeps the parameter's seek speed in effect instead of jumping
                // straight to the new value.
                RuntimeManager.StudioSystem.setParameterByID(_id, value, false);
			}
		}
	}
    #endregion

    #region Audio Instance

    /// <summary>
    /// An event instance plus the IDs of its named parameters, resolved once. Callers address a
    /// parameter by the index its name had when the instance was created.
    /// </summary>
    public struct AdvancedEventInstance
    {
        private EventInstance _event;
        private PARAMETER_ID[] _parametersID;

        private bool _instantiated;
        public bool Instantiated => _instantiated;

        /// <summary>
        /// Every field is assigned before Instantiate is called, because a struct constructor must
        /// initialize all fields before calling an instance method.
        /// </summary>
        public AdvancedEventInstance(string pEventName, params string[] pParametersName)
        {
            _event = default;
            _parametersID = null;
            _instantiated = false;

            Instantiate(pEventName, pParametersName);
        }


        public void Instantiate(string pEventName, params string[] pParametersName)
        {
            // Creates a new FMOD instance on each call and resolves every name against that
            // event's description.
            _event = RuntimeManager.CreateInstance(pEventName);
            _event.getDescription(out EventDescription lDescription);

            _parametersID = new PARAMETER_ID[pParametersName.Length];
            for (int j = 0; j < pParametersName.Length; j++)
            {
                lDescription.getParameterDescriptionByName(pParametersName[j], out PARAMETER_DESCRIPTION lResultParameter);
                _parametersID[j] = lResultParameter.id;
            }

            _instantiated = true;
        }

        /// <summary>
        /// pIndex is the position of the parameter name given to Instantiate; an index past that
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public void SetParameterValue(int pIndex, float pValue)
        {
            _event.setParameterByID(_parametersID[pIndex], pValue);
        }

        public float GetParameterValue(int pIndex)
        {
            _event.getParameterByID(_parametersID[pIndex],out float pValue);
            return pValue;
        }

        public FMOD.RESULT Start()
        {
            return _event.start();
        }

        public FMOD.RESULT Release()
        {
            return _event.release();
        }

        public FMOD.RESULT Stop(STOP_MODE lStop)
        {
            return _event.stop(lStop);
        }

        public FMOD.RESULT SetCallback(EVENT_CALLBACK pCallback, EVENT_CALLBACK_TYPE pCallbackmask = EVENT_CALLBACK_TYPE.ALL)
        {
            return _event.setCallback(pCallback, pCallbackmask);
        }

        /// <summary>
        /// Stores the handle as a pointer, so the handle must stay allocated for as long as
        /// callbacks may read it.
        /// </summary>
        public FMOD.RESULT SetUserData(GCHandle pStringHandle)
        {
            return _event.setUserData(GCHandle.ToIntPtr(pStringHandle));
        }

        public void AttachInstanceToGameObject(GameObject pGameObject)
        {
            RuntimeManager.AttachInstanceToGameObject(_event, pGameObject);
        }

        public void Set3DAttribute(Transform pTransform)
        {
            _event.set3DAttributes(pTransform.To3DAttributes());
        }
    }

    #endregion

    #region Audio Clip

    public enum SoundLocation { Exterior, Interior, InteriorGreatRoom, InteriorKeepingRoom, Crypt, Graveyard }
    public enum SoundTime { Day, Night }

    #endregion

    #region Bus Volume
    /// <summary>
    /// The volume properties cache the value and forward it unchanged as the bus volume; nothing
    /// here clamps it or converts it from dB.
    /// </summary>
    public float MasterVolume
    {
        get
        {
            return _masterVolume;
        }

        set
        {
            _masterVolume = value;

            Master.setVolume(value);
        }
    }

    public float SFXVolume
    {
        get
        {
            return _sFXVolume;
        }
        // The Events bus gets the same value, while _eventsVolume keeps its old cached value, so
        // EventsVolume's getter can then differ from the bus's real volume.
        set
        {
            _sFXVolume = value;

            Events.setVolume(value);
            SFX.setVolume(value);
        }
    }

    public float AmbianceVolume
    {
        get
        {
			return _ambianceVolume;
        }
        set
        {
			_ambianceVolume = value;


            Ambiance.setVolume(value);
        }
    }

    public float UIVolume
    {
        get
        {
            return _uIVolume;
        }
        set
        {
            _uIVolume = value;

            UI.setVolume(value);
        }
    }

    public float MusicVolume
    {
        get
        {
            return _musicVolume;
        }

        set
        {
            _musicVolume = value;

            Music.setVolume(value);
        }
    }

    public float VoicesVolume
    {
        get
        {
            return _voicesVolume;
        }

        set
        {
            _voicesVolume = value;

            Voices.setVolume(value);
        }
    }

    public float EventsVolume
    {
        get
        {
            return _eventsVolume;
        }

        set
        {
            _eventsVolume = value;
            Events.setVolume(value);
        }
    }

    #endregion

    #region Audio Parameter

    #region Cursor

    /// <summary>
    /// Reads and writes parameter 0 of the cursor event, the one named by _cursorType.
    /// </summary>
    public float CusorType
    {
        get
        {
            return _cursor.GetParameterValue(0);
        }

        set
        {
            _cursor.SetParameterValue(0, value);
        }
    }
    #endregion

    #region Combat

    /// <summary>
    /// Parameter 0 of _combat, the near parameter named in Awake.
    /// </summary>
    public float Near
    {
        get
        {
            return _combat.GetParameterValue(0);
        }

        set
        {
            _combat.SetParameterValue(0, value);
        }
    }

    /// <summary>
    /// Stored as 1 or 0 through Convert.ToSingle, and read back as true when the value is above
    /// 0.5.
    /// </summary>
    public bool IsJaguar
    {
        get
        {
            return _combat.GetParameterValue(2) > 0.5f;
        }

        set
        {
            _combat.SetParameterValue(2, Convert.ToSingle(value));
        }
    }

    #endregion

    #region Global

    public float Wind
    {
        get
        {
            return _wind.Value;
        }

        set
        {
            _wind.Value = value;
        }
    }

    public float RainIntensity
    {
        get
        {
            return _rain.Value;
        }

        set
        {
            _rain.Value = value;
        }
    }

    /// <summary>
    /// The float parameter is cast to the enum, truncating toward zero, so 0.7 reads as Day and 1.2
    /// as Night.
    /// </summary>
    public SoundTime TimeOfDay
    {
        get
        {
            return (SoundTime)_time.Value;
        }

        set
        {
            _time.Value = (int)value;
        }
    }

    /// <summary>
    /// Same truncating cast: a parameter value of 2.9 reads as InteriorGreatRoom.
    /// </summary>
    public SoundLocation Location
    {
        get
        {
            return (SoundLocation)_location.Value;
        }

        set
        {
            _location.Value = (int)value;
        }
    }

    #endregion

    #region MonkeyAttack

    public float MonkeyAngriness
    {
        get
        {
            return _monkeyAttack.GetParameterValue(0);
        }

        set
        {
            _monkeyAttack.SetParameterValue(0, value);
        }
    }

    #endregion
    #region Wave
    public float WavesDistance
    {
        get
        {
            return _wavesDistance.Value;
        }

        set
        {
            _wavesDistance.Value = value;
        }
    }

    public float MusicIntensity
    {
        get
        {
            return _musicIntensity.Value;
        }

        set
        {
            _musicIntensity.Value = value;
        }
    }
    #endregion

    public float Domination
    {
        get
        {
            return _domination.Value;
        }

        set
        {
            _domination.Value = value;
        }
    }

    /// <summary>
    /// Exact comparison with 1, so a value between 0 and 1, such as 0.5, reads as false.
    /// </summary>
    public bool IsDominated
    {
        get
        {
            return _isDominated.Value == 1;
        }

        set
        {
            _isDominated.Value = value ? 1 : 0;
        }
    }

    public float Reveal
    {
        get
        {
            return _reveal.Value;
        }

        set
        {
            _reveal.Value = value;
        }
    }

    /// <summary>
    /// Truncating cast as for Location; values past FirstInvestigation give enum values without a
    /// name.
    /// </summary>
    public AudioScCh1 Ch1Sc
    {
        get
        {
            return (AudioScCh1)_ch1Sc.Value;
        }

        set
        {
            _ch1Sc.Value = (int)value;
        }
    }

    public float Stress
    {
        get
        {
            return _stress.Value;
        }

        set
        {
            _stress.Value = value;
        }
    }

    #endregion

    #region Audio Actions

    /// <summary>
    /// Converts decibels to a linear gain: -20 dB gives 10^(-1) = 0.1, and 0 dB gives 1.
    /// </summary>
    private float DecibelToLinear(float dB)
    {
        return Mathf.Pow(10.0f, dB / 20);
    }

    /// <summary>
    /// Keeps at most one music instance per field. If the field holds a different event path, that
    /// instance is faded out and released and a new one is created. If it holds the same path,
    /// playback is resumed when needed instead of creating a duplicate.
    /// </summary>
    private void PlayMusic(ref EventInstance pEventInstance, string pEvent)
    {
        if (pEventInstance.isValid())
        {
            pEventInstance.getDescription(out EventDescription lDescription);
            lDescription.getPath(out string lPath);
            if (lPath != pEvent)
            { 
                pEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
                pEventInstance.release();
            }
            else
            {
                pEventInstance.getPlaybackState(out PLAYBACK_STATE lState);
                // Same event requested: a playing or starting instance is left alone, so repeated
                // calls do not restart the track, while a stopped, stopping or sustaining one is
                // started again. Any other state reaches the return without action.
                switch (lState)
                {
                    case PLAYBACK_STATE.PLAYING:
                        break;
                    case PLAYBACK_STATE.SUSTAINING:
                        pEventInstance.start();
                        break;
                    case PLAYBACK_STATE.STOPPED:
                        pEventInstance.start();
                        break;
                    case PLAYBACK_STATE.STOPPING:
                        pEventInstance.start();
                        break;
                    case PLAYBACK_STATE.STARTING:
                        break;
                }
                return;
            }
        }

        // Reached when there is no valid instance or after the old one was released; the new
        // handle is written back through ref into the caller's field.
        pEventInstance = RuntimeManager.CreateInstance(pEvent);

        pEventInstance.start();
    }

    /// <summary>
    /// Get the event instance
    /// </summary>
    /// <param name="pEventName"> an FMOD Event </param>
    /// <param name="pTransform">optional to sound source</param>
    private EventInstance GetEvent(string pEventName, Transform pTransform = null, bool pUpdate = false)
    {
        EventInstance lInstance = RuntimeManager.CreateInstance(pEventName);

        if (pTransform != null)
        {
            UpdateEventSpatialization(lInstance, pTransform, pUpdate);
        }

        return lInstance;
    }

    private void UpdateEventSpatialization(EventInstance pEvent, Transform pTransform, bool pUpdate = false)
    {
        // Attaching makes FMOD follow the transform on later updates; otherwise the position is
        // taken once and the sound stays there.
        if (pUpdate)
        {
            RuntimeManager.AttachInstanceToGameObject(pEvent, pTransform.gameObject);
        }
        else
        {
            pEvent.set3DAttributes(pTransform.To3DAttributes());
        }
    }

    /// <summary>
    /// Returns music state to a neutral start: the one-shot ambiance stop, a game-music fade, the
    /// three music parameters at zero and IsDominated false. The saved values are cleared too, so a
    /// later Reset call cannot bring back old state.
    /// </summary>
    public void ResetMusic()
    {
        StopAmbiance();
        StopGameMusic();

        Stress = 0;
        Domination = 0;
        Reveal = 0;

        IsDominated = false;

        _isDominatedLastValue = false;
        _dominationLastValue = 0;
        _stressLastValue = 0;
    }

    /// <summary>
    /// Values go straight to the bus volume properties. The events bus takes the SFX option, and
    /// because it is set last it ends at that value.
    /// </summary>
    public void SetPlayerOptions(SELVILIN.User.Options pOptions)
    {
        AmbianceVolume = pOptions.AmbianceVolume;
        SFXVolume = pOptions.SFXVolume;
        UIVolume = pOptions.UIVolume;
        VoicesVolume = pOptions.VoicesVolume;
        MasterVolume = pOptions.MasterVolume;
        MusicVolume = pOptions.MusicVolume;
        EventsVolume = pOptions.SFXVolume;
    }

    /// <summary>
    /// Prepares dialogue for a cast. For each character it loads a global bank, then the localized
    /// chapter banks, then creates the dialogue event with its callback. It must run before
    /// PlayDialogue, because the dialogue event is created here.
    /// </summary>
    public void LoadCharacter(string[] pCharacterNames, string pPlayerName)
    {
        _characterNames = new string[pCharacterNames.Length + 1];

        StringBuilder lSb = new StringBuilder($"Load {_characterNames.Length} Global banks:");

        for (int i = 0; i < _characterNames.Length; i++)
        {
            // The player goes first: names ["A","B"] with player "Hero" load Hero_Global, A_Global
            // and B_Global, and leave ["PC_Hero","A","B"] after the prefix below.
            _characterNames[i] = i == 0 ? pPlayerName : pCharacterNames[i - 1];
            RuntimeManager.LoadBank(_characterNames[i] + "_Global");
            lSb.Append("\n" + _characterNames[i] + "_Global");
        }
        // The prefix is added after the global banks load, so bank names use the plain name while
        // dialogue matching uses "PC_<name>".
        _characterNames[0] = "PC_" + _characterNames[0];


        // Loads the localized banks for the current locale now that _characterNames is set; before
        // this point those loads find no speakers.
        LoadLocalizedAudioBank(LocalizationSettings.SelectedLocale);

        _dialogEvent = RuntimeManager.CreateInstance(_dialogEventPath);
        // A handle to a fresh string is stored first, so callbacks fired before the first line
        // already find a handle in the user data. PlayDialogue later replaces it through
        // SetDialogKey.
        _dialogEvent.setUserData(GCHandle.ToIntPtr(GCHandle.Alloc("")));

        _dialogEvent.setCallback(_dialogueCallback, EVENT_CALLBACK_TYPE.ALL);

        LogManager.Audio.Log(lSb.ToString());
    }

    /// <summary>
    /// Delegates to the GetValueByPercent extension, using MinVolume and MaxVolume as the bounds.
    /// </summary>
    public float ConvertPercentToDb(float pValue)
    {
        return pValue.GetValueByPercent(MinVolume, MaxVolume);
    }

    /// <summary>
    /// Hours 9 to 20 count as day; 8 and 21 already count as night.
    /// </summary>
    public void SetTimeOfTheDay(int pHours)
    {

        SoundTime lTime;
        if (pHours < 21 && pHours > 8)
        {
            lTime = SoundTime.Day;
        }
        else
        {
            lTime = SoundTime.Night;
        }
        TimeOfDay = lTime;
    }


    /// <summary>
    /// Fire-and-forget: releasing right after start lets FMOD free the instance once it finishes,
    /// so nothing here can stop it later. Null or empty names return early.
    /// </summary>
    public void PlayEvent(string pEventName, Transform pTransform = null, bool pUpdate = false)
    {
        if (string.IsNullOrEmpty(pEventName))
            return;

        EventInstance lEvent = GetEvent(pEventName, pTransform, pUpdate);

        lEvent.start();

        lEvent.release();
    }

    /// <summary>
    /// One loop instance per character. Replacing one releases the old instance without stopping
    /// it, so the old sound plays out and FMOD frees it afterwards. The new instance is stored
    /// before it starts, so StopDialogVoices can reach it.
    /// </summary>
    public void PlayDialogueLoopEvent(string pEventName, string pCharacterName, Transform pTransform = null, bool pUpdate = false)
    {
        if (string.IsNullOrEmpty(pEventName))
            return;

        if (_charactersVoiceLoopEvent.TryGetValue(pCharacterName, out var lCurrentEvent))
        {
            lCurrentEvent.release();
        }

        lCurrentEvent = GetEvent(pEventName, pTransform, pUpdate);

        _charactersVoiceLoopEvent[pCharacterName] = lCurrentEvent;

       lCurrentEvent.start();
    }

    /// <summary>
    /// Fades the character's loop and the shared mind snapshot. The loop stays in the dictionary
    /// and is released when it is replaced or in OnDestroy.
    /// </summary>
    public void StopDialogVoices(string pCharacterName)
    {
        if (_charactersVoiceLoopEvent.TryGetValue(pCharacterName, out var lCurrentEvent))
        {
            lCurrentEvent.stop(STOP_MODE.ALLOWFADEOUT);
        }
        if (_characterVoiceMind.isValid())
        {
            _characterVoiceMind.stop(STOP_MODE.ALLOWFADEOUT);
        }
    }
    #region User Interface
    /// <summary>
    /// Starts the instance created in Awake. StopTypeWritting fades that instance, while
    /// CancelTypeWritting plays a separate stop event as a one-shot and leaves the instance
    /// untouched.
    /// </summary>
    public void PlayTypeWritting()
    {
        _typeWrittingEvent.start();
    }

    public void CancelTypeWritting()
    {
        PlayEvent(_stopTypeWritting);
    }

    public void StopTypeWritting()
    {
        _typeWrittingEvent.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public void PlayNotification()
    {
        PlayEvent(_notification);
    }


    public void PlayOverlay()
    {
        PlayEvent(_overlay);
    }

    public void PlayFadeTransition()
    {
        PlayEvent(_fadeTransition);
    }


    /// <summary>
    /// Starts the persistent cursor instance, with whatever CusorType value was last set.
    /// </summary>
    public void PlayCursorSound()
    {
        _cursor.Start();
    }


    public void PlayOpenFrame()
    {
        PlayEvent(_frameOpen);
    }
    public void PlayCloseFrame()
    {
        PlayEvent(_frameClose);
    }

    #endregion

    #region Domination

    /// <summary>
    /// Saves the current values so that ResetDomination can restore them after ChangeDomination. A
    /// second call overwrites the saved values with the current ones.
    /// </summary>
    public void StartDomination()
    {
        _isDominatedLastValue = IsDominated;
        _dominationLastValue = Domination;
    }

    public void ChangeDomination(bool pIsDominated, float pValue)
    {
        IsDominated = pIsDominated;
        Domination = pValue;
    }

    public void ResetDomination()
    {
        IsDominated = _isDominatedLastValue;
        Domination = _dominationLastValue;
    }

    #endregion

    #region Stress

    /// <summary>
    /// Same pattern as domination: save with StartStress, change with ChangeStress, restore with
    /// ResetStress.
    /// </summary>
    public void StartStress()
    {
        _stressLastValue = Stress;
    }

    public void ChangeStress(float pValue)
    {
        Stress = pValue;
    }

    public void ResetStress()
    {
        Stress = _stressLastValue;
    }

    #endregion

    #region Foley

    /// <summary>
    /// Stops ambiances by playing a dedicated event and not by stopping instances held here.
    /// </summary>
    public void StopAmbiance()
    {
        PlayEvent(_stopAmbianceEvent);
    }

    /// <summary>
    /// Running selects the run variant. Without a transform the one-shot gets no 3D position.
    /// </summary>
    public void PlayFootstepGrass(bool pIsRunning, Transform pTransform = null)
    {
        PlayEvent(pIsRunning ? _footstepRunGrass : _footstepWalkGrass, pTransform);
    }

    public void PlayFootstepDirt(bool pIsRunning, Transform pTransform = null)
    {
        PlayEvent(pIsRunning ? _footstepRunDirt : _footstepWalkDirt, pTransform);
    }

    public void PlayFootstepSand(bool pIsRunning, Transform pTransform = null)
    {
        PlayEvent(pIsRunning ? _footstepRunSand : _footstepWalkSand, pTransform);
    }

    public void PlayFootstepWater(bool pIsRunning, Transform pTransform = null)
    {
        PlayEvent(pIsRunning ? _footstepRunWater : _footstepWalkWater, pTransform);
    }

    public void PlayFootstepWood(bool pIsRunning, Transform pTransform = null )
    {
        PlayEvent(pIsRunning ? _footstepRunWood : _footstepWalkWood, pTransform);
    }

    public void PlayFootstepMetal(bool pIsRunning, Transform pTransform = null)
    {
        PlayEvent(pIsRunning ? _footstepRunMetal : _footstepWalkMetal, pTransform);
    }

    public void PlayFoleyWalk(Transform pTransform = null)
    {
        PlayEvent(_foleyWalkEvent, pTransform);
    }
    public void PlayFoleyRun(Transform pTransform = null)
    {
        PlayEvent(_foleyRunEvent, pTransform);
    }
    public void PlayFoleyPunch(Transform pTransform = null)
    {
        PlayEvent(_foleyPunchEvent, pTransform);
    }
    public void PlayFoleyCut(Transform pTransform = null)
    {
        PlayEvent(_foleyCutEvent, pTransform);
    }
    public void PlayEquipCloth(Transform pTransform = null)
    {
        PlayEvent(_equipCloth, pTransform);
    }
    #endregion

    #region Dialogue  / Voice

    /// <summary>
    /// Suffix for repeated lines: when _dialogLine is 2 it yields "&amp;Line=2".
    /// </summary>
    private string LineParam => $"&Line={_dialogLine}";

    /// <summary>
    /// Counts consecutive PlayDialogue calls for the same entry key, starting at 1; SetNewDialogKey
    /// resets it.
    /// </summary>
    private int _dialogLine = 1;

    /// <summary>
    /// Resets the line counter for a new entry. For a smart entry it fetches the smart parameters
    /// and narrows _dialogKeys to the keys that start with the entry key, e.g. "Intro_01" keeps
    /// "Intro_01&amp;Gender=F" but not "Intro_02".
    /// </summary>
    private void SetNewDialogKey(StringTableEntry pEntry)
    {
        _dialogLine = 1;
        if (pEntry.IsSmart)
        {
            _smartAudios = LocalizationManager.GetSmartAudioParameters(pEntry);
            List<string> lValidKeys = new List<string>();
            for (int j = 0; j < _dialogKeys.Length; j++)
            {
                if (_dialogKeys[j].StartsWith(pEntry.Key))
                    lValidKeys.Add(_dialogKeys[j]);
            }
            _potentialKeys = lValidKeys.ToArray();
        }
        else
        {
            _smartAudios = null;
            _potentialKeys = null;
        }
    }


    /// <summary>
    /// Searches all string tables, stops at the first table that has the key, and plays that entry.
    /// </summary>
    public async void PlayDialogueTest(string pKey)
    {
        var lStringTables = await LocalizationSettings.StringDatabase.GetAllTables().Task;

        StringTableEntry lKeyTest = null;
        for (int i = 0; i < lStringTables.Count; i++)
        {
            lKeyTest = lStringTables[i].GetEntry(pKey);
            if (lKeyTest != null)
                break;
        }

        PlayDialogue(lKeyTest);
    }

    /// <summary>
    /// Decides whether this is a repeat of the current entry, which raises the line counter, or a
    /// new entry, which resets it. It then picks the key, starts the shared dialogue event, and
    /// returns whether a sound exists for the chosen key.
    /// </summary>
    public bool PlayDialogue(StringTableEntry pEntry)
	{
        if (_actualDialogKey.IsAllocated)
        {
            string lCurrentKeyFile = (string)_actualDialogKey.Target;
            // The held key may carry smart parameters after the separator; only the part before it
            // is compared with the entry key.
            if (lCurrentKeyFile.Contains(LocalizedSmartAudio.PARAMETER_SEPARATOR))
            {
                lCurrentKeyFile = lCurrentKeyFile.Split(LocalizedSmartAudio.PARAMETER_SEPARATOR)[0];
            }
            if (lCurrentKeyFile != pEntry.Key)
            {
                SetNewDialogKey(pEntry);
            }
            else
			{
                _dialogLine++;
            }
        }
        else
		{
            SetNewDialogKey(pEntry);
        }

        // Must run before start, so BestKey is ready when FMOD requests the programmer sound.
        SetDialogKey(pEntry.Key, _dialogEvent);

        _dialogEvent.start();

        // Reports whether a sound exists for the chosen key, not whether playback began.
        return ProgrammerSound.SoundExist(BestKey);
	}


	public void StopDialog()
	{
		_dialogEvent.stop(STOP_MODE.ALLOWFADEOUT);
	}

	/// <summary>
	/// Replaces the pinned key handle and the event's user data, then computes BestKey. FindBestKey
	/// reads _dialogLine and _smartAudios, so those must already be updated for this entry.
	/// </summary>
	private void SetDialogKey(string pKey, EventInstance pEvent)
    {
        if (_actualDialogKey.IsAllocated)
        {
            _actualDialogKey.Free();
        }

        _actualDialogKey = GCHandle.Alloc(pKey);
        pEvent.setUserData(GCHandle.ToIntPtr(_actualDialogKey));
        //Dialog Key found
        BestKey = FindBestKey(pKey);

        LogManager.Audio.Log("Searching for: " + pKey + " found: " + BestKey);
    }
    #region Moods actions

    /// <summary>
    /// Voice events share one path pattern: with the default bus name and actor "Hero" this is
    /// "event:/CHARACTER/VOICES/Global/Hero/VO_Hero_Angry".
    /// </summary>
    public void PlayBadMoodVoice(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Angry");
    }
    public void PlayNormalMoodVoice(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Neutral");
    }
    public void PlayGoodMoodVoice(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Happy");
    }

    #endregion

    #region Physical actions

    public void PlayPainSoftVoice(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Hurt_Soft");
    }
    public void PlayPainMediumVoice(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Hurt_Medium");
    }
    public void PlayPainHardVoice(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Hurt_Hard");
    }


    public void PlayDeathVoice(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Die");
    }

    #endregion

    #region Action Voice

    /// <summary>
    /// Positioned once at the given transform; the sound does not follow it afterwards.
    /// </summary>
    public void PlayScreamVoice(string pActorName, Transform pPosition)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Scream", pPosition);
    }

    public void PlayShoutVoice(string pActorName, Transform pPosition)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Shout", pPosition);
    }

    public void PlaySighVoice(string pActorName, Transform pPosition)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Sigh", pPosition);
    }

    public void PlaySobVoice(string pActorName, Transform pPosition)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Sob", pPosition);
    }

    /// <summary>
    /// Bark, talk and mumble go through PlayDialogueLoopEvent so StopDialogVoices can stop them per
    /// character; the other voices are one-shots.
    /// </summary>
    public void PlayBarkVoice(string pActorName, Transform pPosition)
    {
        PlayDialogueLoopEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Bark",pActorName, pPosition);
    }

    public void PlayCryVoice(string pActorName, Transform pPosition)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Cry", pPosition);
    }

    public void PlayTalkVoice(string pActorName, Transform pPosition)
    {
        PlayDialogueLoopEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Talk", pActorName, pPosition);
    }

    public void PlayMumbleVoice(string pActorName, Transform pPosition)
    {
        PlayDialogueLoopEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Mumble", pActorName, pPosition);
    }

    public void PlayLaughVoice(string pActorName, Transform pPosition)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Laugh", pPosition);
    }

    #endregion

    #region Mind Actions

    /// <summary>
    /// Plays the actor's talk loop and starts the shared mind snapshot at the same position. The
    /// snapshot is created on the first call and moved on later calls.
    /// </summary>
    public void PlayMindVoice(string pActorName, Transform pPosition)
    {
        PlayTalkVoice(pActorName, pPosition);

        if (_characterVoiceMind.isValid())
        {
            UpdateEventSpatialization(_characterVoiceMind, pPosition);
        }
        else
        {
            _characterVoiceMind = GetEvent("snapshot:/Effect_Mind", pPosition);
        }
       _characterVoiceMind.start();
    }
    #endregion

    #region Moral actions

    public void PlayMoralMid(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Moral_Mid");
    }

    public void PlayMoralLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Moral_Low");
    }

    public void PlayMoralVeryLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Moral_VeryLow");
    }
    #endregion

    #region Energy actions
    public void PlayEnergyMid(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Energy_Mid");
    }

    public void PlayEnergyLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Energy_Low");
    }
    public void PlayEnergyVeryLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Energy_VeryLow");
    }
    #endregion

    #region Thirst actions

    public void PlayThirstrMid(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Thirst_Mid");
    }
    public void PlayThirstLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Thirst_Low");
    }
    public void PlayThirstVeryLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Thirst_VeryLow");
    }
    #endregion

    #region Hunger actions

    public void PlayHungerMid(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Hunger_Mid");
    }

    public void PlayHungerLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Hunger_Low");
    }
    public void PlayHungerVeryLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Hunger_VeryLow");
    }
    #endregion

    #region Health
    public void PlayHealthMid(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Health_Mid");
    }

    public void PlayHealthLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Health_Low");
    }
    public void PlayHealthVeryLow(string pActorName)
    {
        PlayEvent($"event:/CHARACTER/{_voicesBusName}/Global/{pActorName}/VO_{pActorName}_Health_VeryLow");
    }
    #endregion

    #endregion

    #region Character test

    #region Foley Ambiance

    /// <summary>
    /// A call with no arguments resolves to this overload and not to the one with an optional
    /// transform.
    /// </summary>
    public void PlayEquipCloth()
    {
        PlayEvent(_equipCloth);
    }
    #endregion

    #region Instruments

    /// <summary>
    /// Uses a fixed event path and not a serialized field.
    /// </summary>
    public void PlaySingleInstruments()
    {
        PlayEvent("event:/Single Instrument");
    }

    #endregion

    #endregion

    #region Interaction / Methods / Tools / Dice
    public void PlayRockThrowing()
    {
        PlayEvent(_rockThrowingEvent);
    }
    public void PlayRockImpact()
    {
        PlayEvent(_rockImpactEvent);
    }

    public void PlayDiceRoll()
    {
        PlayEvent(_diceRoll);
    }

    public void PlayDiceSuccess()
    {
        PlayEvent(_diceRollSuccessEvent);
    }

    public void PlayDiceFail()
    {
        PlayEvent(_diceRollFailEvent);
    }

    public void PlayDiceCriticalSuccess()
    {
        PlayEvent(_diceRollCriticalSuccessEvent);
    }

    public void PlayDiceCriticalFail()
    {
        PlayEvent(_diceRollCriticalFailEvent);
    }

    public void PlayLaunchGameAudio()
    {
        PlayEvent(_launchGameAudio);
    }

    public void PlayRunAway()
    {
        PlayEvent(_runAway);
    }

    #region Combat

    /// <summary>
    /// Fades every event routed to the music bus, starts the persistent combat instance, and plays
    /// the start cue as a one-shot.
    /// </summary>
    public void PlayCombat()
    {
        StopMusic();
        _combat.Start();
        PlayEvent(_combatStart);
    }

    /// <summary>
    /// Fades the combat instance, plays the end cue, and resumes the main ambient music through
    /// PlayMusic.
    /// </summary>
    public void StopCombat()
    {
        _combat.Stop(STOP_MODE.ALLOWFADEOUT);
        PlayEvent(_combatEnd);

        PlayMainAmbiantMusic();
    }



    public void PlayCombatDodge()
    {
        PlayEvent(_combatDodge);
    }

    public void PlayCombatFleeSuccess()
    {
        PlayEvent(_combatFleeSuccess);
    }

    public void PLayCombatFleeFail()
    {
        PlayEvent(_combatFleeFail);
    }

    /// <summary>
    /// Plays only the end cue; unlike StopCombat it leaves the combat instance and the music
    /// untouched.
    /// </summary>
    public void PlayCombatEnd()
    {
        PlayEvent(_combatEnd);
    }

    #endregion

    public void PlayHitWeak()
    {
        PlayEvent(_combatHitWeak);
    }

    public void PlayHitNormal()
    {
        PlayEvent(_combatHitNormal);
    }

    public void PlayHitHard()
    {
        PlayEvent(_combatHitHard);
    }

    public void PlayMetalHit()
    {
        PlayEvent(_metalHit);
    }

    #region Fire

    public void PlayFireCraftSuccess()
    {
        PlayEvent(_fireCraftsuccess);
    }

    /// <summary>
    /// One-shot at the transform's position, released at once; StopFireCamp plays a separate stop
    /// event.
    /// </summary>
    public void PlayFireCamp( Transform pTransform)
    {
        PlayEvent(_fireCampEvent, pTransform);
    }

    public void PlayFireFeeding()
    {
        PlayEvent(_fireFeeding);
    }

    public void PlayTorchLight(Transform pTransform = null)
    {
        PlayEvent(_torchLight, pTransform);
    }

    public void PlayTorchBurning(Transform pTransform = null)
    {
        PlayEvent(_torchBurning, pTransform);
    }

    public void PlayTorchExtinguish(Transform pTransform = null)
    {
        PlayEvent(_torchExtinguish, pTransform);
    }

    #endregion

    public void PlaySilexUse()
    {
        PlayEvent(_silexUseAudio);
    }

    public void PlayCollectGood()
    {
        PlayEvent(_collectGoodAudio);
    }

    public void PlayCollectWater()
    {
        PlayEvent(_collectWaterAudio);
    }

    public void PlayCollectWood()
    {
        PlayEvent(_collectWoodAudio);
    }

    public void PlayToolDestroy()
    {
        PlayEvent(_toolDestroy);
    }

    public void PlayFishingRodAnim(Transform pTransform = null)
    {
        PlayEvent(_fishingRodAnim, pTransform);
    }

    public void PlayFishingRodReverseAnim(Transform pTransform = null)
    {
        PlayEvent(_fishingRodReverseAnim, pTransform);
    }

    public void PlayCigaretteLongDrag( Transform pTransform)
    {
        PlayEvent(_cigaretteLongDrag, pTransform);
    }

    public void PlayCigaretteShortDrag( Transform pTransform)
    {
        PlayEvent(_cigaretteShortDrag, pTransform);
    }

    public void PlayCigaretteSmoke( Transform pTransform)
    {
        PlayEvent(_cigaretteSmoke, pTransform);
    }

    public void PlayLigterOpen( Transform pTransform)
    {
        PlayEvent(_lighterOpenAudio, pTransform);
    }

    public void PlayLighterFire( Transform pTransform)
    {
        PlayEvent(_lighterFireAudio, pTransform);
    }

    public void PlayLighterClose( Transform pTransform)
    {
        PlayEvent(_lighterCloseAudio, pTransform);
    }

    public void PlayCraftSuccess()
    {
        PlayEvent(_craftSuccess);
    }

    public void PlayCraftFail()
    {
        PlayEvent(_craftFail);
    }

    public void PlayTimeAccelerating()
    {
        PlayEvent(_timeAccelerating);
    }

    public void PlayTimeDescelerating()
    {
        PlayEvent(_timeDescelerating);
    }
    #endregion

    #region Methods

    public void PlayBuildingAction()
    {
        PlayEvent(_buildingAudio);
    }

    public void PlayCraftAction()
    {
        PlayEvent(_craftingAudio);
    }

    public void PlayGoToSleep()
    {
        PlayEvent(_sleepingAudio);
    }

    public void PlayCookingAction()
    {
        PlayEvent(_cookingAudio);
    }

    public void PlayRestingAction()
    {
        PlayEvent(_restingAudio);
    }

    public void PlayFishingAction()
    {
        PlayEvent(_fishingAudio);
    }

    public void PlayConvalescenceAction()
    {
        PlayEvent(_convalescenceAudio);
    }

    public void PlayExplorationAction()
    {
        PlayEvent(_explorationAudio);
    }
    #endregion

    #region Quest

    public void PlayQuestNewhard()
    {
        PlayEvent(_questNewHard);
    }

    public void PlayQuestNewSoft()
    {
        PlayEvent(_questNewSoft);
    }

    public void PlayQuestNewMedium()
    {
        PlayEvent(_questNewMedium);
    }
    public void PlayQuestUpdate()
    {
        PlayEvent(_questUpdate);
    }
    public void PlayQuestSuccess()
    {
        PlayEvent(_questSuccess);
    }
    public void PlayQuestFail()
    {
        PlayEvent(_questFail);
    }

    #endregion

    #region WEAPONS

    public void PlayEquipWeapon()
    {
        PlayEvent(_equipWeapon);
    }

    public void PlayPunchAudio()
    {
        PlayEvent(_punchAudio);
    }

    #region Mele

    public void PlayLanceThrow()
    {
        PlayEvent(_lanceThrow);
    }
    public void PlayLanceHit()
    {
        PlayEvent(_lanceHitFeedback);
    }
    #endregion

    #region Ranged

    public void PlayBowEquip()
    {
        PlayEvent(_bowEquip);
    }

    public void PlayBowArm()
    {
        PlayEvent(_bowArmAudio);
    }

    public void PlayBowArrow()
    {
        PlayEvent(_bowArrowAudio);
    }
    #endregion
    #endregion

    #region Wild Animal

    /// <summary>
    /// Each read creates a new instance that is neither started nor released here, so the caller
    /// owns it.
    /// </summary>
    public EventInstance AlligatorSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_alligatorSound);
        }
    }

    public EventInstance CapybaraSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_capybaraSound);
        }
    }

    public EventInstance JaguarSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_jaguarSound);
        }
    }

    public EventInstance SnakeSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_boaSound);
        }
    }

    public EventInstance SlothSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_slothSound);
        }
    }

    public EventInstance EagleSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_eagleSound);
        }
    }

    public EventInstance CoatiSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_coatiSound);
        }
    }

    public EventInstance DeerEatingSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_deerEatingSound);
        }
    }

    public EventInstance DeerDyingSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_deerDyingSound);
        }
    }

    public EventInstance MacawSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_macawSound);
        }
    }

    public EventInstance BatSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_singleBatSound);
        }
    }

    public EventInstance MultipleBatSound
    {
        get
        {
            return RuntimeManager.CreateInstance(_multipleBatSound);
        }
    }

    public EventInstance IdleMonkeySound
    {
        get
        {
            return RuntimeManager.CreateInstance(_idleMonkey);
        }
    }

    #region Monkey attack state

    /// <summary>
    /// One-shot of the same event that _monkeyAttack holds persistently; it cannot be stopped
    /// through StopMonkeyAttack.
    /// </summary>
    public void PlayAlphaMaleAttack()
    {
        PlayEvent(_angryAlphaMale);
    }

    #endregion

    #endregion

    #region Character screen
    /// <summary>
    /// Takes effect on the instance _music holds at the time of the call, e.g. the title music
    /// after PlayMainMenuMusic.
    /// </summary>
    public void EnterCharacterScreen()
    {
        _music.setParameterByName(_titleScreenToggle, 1);
    }

    public void ExitCharacterScreen()
    {
        _music.setParameterByName(_titleScreenToggle, 0);
    }

    #endregion

    #region Chapter 1 Scene

    #region Ambiance

    public void PlayGateOpen()
    {
        PlayEvent(_gateOpen);
    }

    public void PlayGateSmashed()
    {
        PlayEvent(_gateSmashed); 
    }

    /// <summary>
    /// Maps each SFXSound value to its event field as an untransformed one-shot. Every enum member
    /// has a case, so the warning is reached only by values cast from integers outside the enum.
    /// </summary>
    public void PlaySFX(SFXSound pSound, Transform pTrans = null)
    {
        switch (pSound)
        {
            case SFXSound.GateOpen:
                PlayGateOpen();
                break;
            case SFXSound.GateSmashed:
                PlayGateSmashed();
                break;
            case SFXSound.DoorKnock:
                PlayEvent(_doorKnock);
                break;
            case SFXSound.ChestOpen:
                PlayEvent(_chestOpen);
                break;
            case SFXSound.ChestClose:
                PlayEvent(_chestClose);
                break;
            case SFXSound.ChestLocked:
                PlayEvent(_chestLocked);
                break;
            case SFXSound.GlobeSpin:
                PlayEvent(_globeSpin);
                break;
            case SFXSound.BookOpen:
                PlayEvent(_bookOpen);
                break;
            case SFXSound.KeysGrab:
                PlayEvent(_keysGrab);
                break;
            case SFXSound.KeysFumble:
                PlayEvent(_keysFumble);
                break;
            case SFXSound.KeysUnlock:
                PlayEvent(_keysUnlock);
                break;
            case SFXSound.ClosetOpen:
                PlayEvent(_closetOpen);
                break;
            case SFXSound.ClosetClose:
                PlayEvent(_closetClose);
                break;
            case SFXSound.LockPicking:
                PlayEvent(_lockPicking);
                break;
            case SFXSound.ZipOpen:
                PlayEvent(_zipOpen);
                break;
            case SFXSound.FloorboardInteract:
                PlayEvent(_floorboardInteract);
                break;
            case SFXSound.FloorboardBreak:
                PlayEvent(_floorboardBreak);
                break;
            case SFXSound.FloorboardMove:
                PlayEvent(_floorboardMove);
                break;
            case SFXSound.GunShot:
                PlayEvent(_gunShot);
                break;
            case SFXSound.GunReload:
                PlayEvent(_gunReload);
                break;
            case SFXSound.SealBreak:
                PlayEvent(_sealBreak);
                break;
            case SFXSound.FurniturePush:
                PlayEvent(_furniturePush);
                break;
            case SFXSound.DemonicMineTrigger:
                PlayEvent(_demonicMineTrigger);
                break;
            case SFXSound.DoorCryptSlam:
                PlayEvent(_doorCryptSlam);
                break;
            case SFXSound.DoorCryptOpen:
                PlayEvent(_doorCryptOpen);
                break;
            case SFXSound.CombatExorsismSpell:
                PlayEvent(_combatExorsismSpell);
                break;
            case SFXSound.Reveal:
                PlayEvent(_revealEvent);
                break;
            case SFXSound.DrawerExamine:
                PlayEvent(_drawerExamine);
                break;
            default:
                LogManager.Audio.LogWarning("No SFX Found", $"No SFX Set for {pSound}");
                break;
        }
    }

    /// <summary>
    /// Matched by PlaySFX; a new member needs a case there, or it falls through to the warning.
    /// </summary>
    public enum SFXSound
    {
        GateOpen,
        GateSmashed,
        DoorKnock,
        ChestOpen,
        ChestClose,
        ChestLocked,
        GlobeSpin,
        BookOpen,
        KeysGrab,
        KeysFumble,
        KeysUnlock,
        ClosetOpen,
        ClosetClose,
        LockPicking,
        ZipOpen,
        FloorboardInteract,
        FloorboardBreak,
        FloorboardMove,
        GunShot,
        GunReload,
        SealBreak,
        FurniturePush,
        DemonicMineTrigger,
        DoorCryptSlam,
        DoorCryptOpen,
        CombatExorsismSpell,
        Reveal,
        DrawerExamine
    }

    #endregion

    #endregion

    #region Chapter 2 Scene
    public void StopFireCamp()
    {
        PlayEvent(_stopFireCamp);
    }
    #endregion

    #region Monkey attack state

    /// <summary>
    /// Starts and stops the persistent instance created in Awake, whose angriness is set through
    /// MonkeyAngriness.
    /// </summary>
    public void PlayMonkeyAttack()
    {
        _monkeyAttack.Start();
    }

    public void StopMonkeyAttack()
    {
        _monkeyAttack.Stop(STOP_MODE.ALLOWFADEOUT);
    }

    #endregion

    #region UI Actions

    public void PlayPauseMenu()
    {
        PlayEvent(_uiPauseMenuEvent);
    }

    public void PlayUIMovementAudio()
    {
        PlayEvent(_uiMovementEvent);
    }

    public void PlayBackToGame()
    {
        PlayEvent(_uiBackToGameEvent);
    }
    public void PlayScrollingPaperShort()
    {
        PlayEvent(_uiScrollingPaperShort);
    }
    public void PlayScrollingPaperLong()
    {
        PlayEvent(_uiScrollingPaperLog);
    }

    #endregion

    #region Musics

    #region Beach/Temple

    public void PlayPlageMusic()
    {
        PlayEvent(_beachMusic);
    }

    #endregion

    /// <summary>
    /// Main ambient and title music share _music, so switching between them fades one out and
    /// starts the other, and repeating the current one does not restart it.
    /// </summary>
    public void PlayMainAmbiantMusic()
    {
        PlayMusic(ref _music, _mainAmbiantMusicEvent);
    }
    
    public void PlayMainMenuMusic()
    {
        PlayMusic(ref _music, _titleScreen);
    }

    /// <summary>
    /// Stops whatever instance _music holds, which may be the ambient music rather than the title
    /// music.
    /// </summary>
    public void StopMainMenuMusic()
    {
        _music.stop(STOP_MODE.ALLOWFADEOUT);
    }

    /// <summary>
    /// Both tracks share _gameMusic, so switching tracks fades out the previous one.
    /// </summary>
    public void PlayGameMusic1()
    {
       PlayMusic(ref _gameMusic, "event:/MUSIC/Music1");
    }

    public void PlayGameMusic2()
    {
       PlayMusic(ref _gameMusic, "event:/MUSIC/Music2");
    }

    public void StopGameMusic()
    {
        _gameMusic.stop(STOP_MODE.ALLOWFADEOUT);
    }

    /// <summary>
    /// Stops every event on the music bus, including instances held in _music and _gameMusic that
    /// route there.
    /// </summary>
    public void StopMusic()
    {
        Music.stopAllEvents(STOP_MODE.ALLOWFADEOUT);
    }


    #endregion

    #endregion

   
}
