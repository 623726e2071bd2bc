// Stand-in for the PiUIManager of the Pi UI radial-menu asset (not available here): the project only holds a
// scene reference to it.
using UnityEngine;

public class PiUIManager : MonoBehaviour { }
