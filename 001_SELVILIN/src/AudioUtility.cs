/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FMODUnity;

public class AudioUtility : MonoBehaviour
{
}
