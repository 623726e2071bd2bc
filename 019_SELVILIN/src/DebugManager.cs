/*
 * Starts the game managers for debug play. Both prefabs are activated in every case, with the
 * audio manager detached to the scene root. When the base Awake returns true, it also waits for
 * the GameManager, hands it the debug start settings and drives the state to GAMEPLAY.
 */
using SELVILIN.Extensions;
using SELVILIN.Async;
using UnityEngine;
using System;
using System.Threading.Tasks;

public class DebugManager : BaseDebugManager
{
    [SerializeField] private GameObject _gameManagerPrefab;
    [SerializeField] private GameObject _audioManagerPrefab;

    [Header("Start Game Settings")]
    [SerializeField] private DebugStartGameSetting _startGameSettings;

    [SerializeField] private bool _endAtMurder = true;

    public bool EndAtMurder => _endAtMurder;

    protected override async Task<bool> Awake()
    {
        if (await base.Awake())
        {
            _gameManagerPrefab.SetActive(true);
            _audioManagerPrefab.transform.SetParent(null);
            _audioManagerPrefab.SetActive(true);
            
            // Polls until the GameManager exists, because the settings below are written to that
            // instance.
            await AsyncUtility.WaitWhile(() => GameManager.Instance == null);

            GameManager.Instance.StartSettings = _startGameSettings;
            await GameManager.Instance.SetGameState(GameState.NONE);
            await GameManager.Instance.SetGameState(GameState.GAMEPLAY);

            return true;
        }

        _gameManagerPrefab.SetActive(true);
        _audioManagerPrefab.transform.SetParent(null);
        _audioManagerPrefab.SetActive(true);
        return false;
    }
}
