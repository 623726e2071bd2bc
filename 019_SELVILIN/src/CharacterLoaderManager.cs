using System.Linq;
using SELVILIN.OWH;
using UnityEngine;
using UnityEngine.AI;

public class CharacterLoaderManager : MonoBehaviour
{
    public GameObject PlayerFolder;
    public GameObject NPCFolder;

    // The cast as first found in the folders: a travel then moves them under a location's spots.
    private Transform _player;
    private Transform[] _npcs;

    public void LoadCharacters(TheaterScene currentScene)
    {
        if (_player == null)
        {
            _player = PlayerFolder.transform.GetChild(0);
            _npcs = NPCFolder.transform.Cast<Transform>().ToArray();
        }
        // Every NPC is hidden first so only those listed by the new scene show; the player is
        // never hidden here.
        foreach (Transform t in _npcs)
        {
            t.gameObject.SetActive(false);    
        }

        foreach (CharacterSpawn characterSpawn in currentScene.CharacterSpawns)
        {
            // CharacterIndex equal to the NPC count passes and maps to the last NPC, so valid
            // values are 0..count.
            if (characterSpawn.CharacterIndex > _npcs.Length || characterSpawn.CharacterIndex < 0) {
                Debug.LogError("Player Index do not exist (ignored)");
                continue; 
            }
            
            GameObject g;
            if (characterSpawn.CharacterIndex == 0)
            {
                // Index 0 always takes the player, first child of PlayerFolder.
                g = _player.gameObject;
            }
            else
            {
                g = _npcs[characterSpawn.CharacterIndex - 1].gameObject;
            }
            // Place character
            PlaceCharacter(g, characterSpawn);
            // Activated only after placing, so it appears at its spot.
            g.SetActive(true);
        }
    }

    /// <summary>
    /// Use Character Controller from lowd code to correctly set character
    /// </summary>
    private void PlaceCharacter(GameObject character, CharacterSpawn spawn)
    {
        character.GetComponent<GroundedLivingController>()?.StopAgent();
        
        // Sauvegarde des états
        NavMeshAgent agent = character.GetComponent<NavMeshAgent>();
        NavMeshObstacle obstacle = character.GetComponent<NavMeshObstacle>();
        CharacterController controller = character.GetComponent<CharacterController>();

        // Only components that were enabled are switched back on.
        bool wasAgentEnabled = agent && agent.enabled;
        bool wasObstacleEnabled = obstacle && obstacle.enabled;
        bool wasControllerEnabled = controller && controller.enabled;

        // Désactivation sécurisée
        if (wasAgentEnabled) agent.enabled = false;
        // An enabled controller or agent can override a direct transform change, so they are off
        // while moving.
        if (wasObstacleEnabled) obstacle.enabled = false;
        if (wasControllerEnabled) controller.enabled = false;

        // Application des transformations
        character.transform.SetPositionAndRotation(
            spawn.transform.position,
            spawn.transform.rotation
        );

        // Réactivation et forçage de synchronisation
        if (wasControllerEnabled) controller.enabled = true;
        if (wasObstacleEnabled) obstacle.enabled = true;

        // The agent comes back last; Warp puts it on the navmesh at the spawn, then rotation is
        // set again.
        if (wasAgentEnabled)
        {
            agent.enabled = true;
            // Téléportation sécurisée pour NavMeshAgent
            agent.Warp(spawn.transform.position);
            // Alignement rotation pour l'agent
            character.transform.rotation = spawn.transform.rotation;
        }
    }
}
