/*
 * Adds nothing to Openable, so it opens, half-opens and closes exactly as Openable does.
 */
using SELVILIN.Async;
using UnityEngine;

public class Door : Openable
{
    
}
