/*
 * Lists the spawn points CharacterLoaderManager uses to place characters.
 */
using SELVILIN.OWH;
using System.Collections.Generic;
using UnityEngine;

public class TheaterScene : MonoBehaviour
{   
    public List<CharacterSpawn> CharacterSpawns;
}
