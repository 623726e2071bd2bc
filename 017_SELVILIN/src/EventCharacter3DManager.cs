/*
 * Event manager base that caches a character manager and its player; Init must run before
 * subclasses use either field.
 */
using SELVILIN.Story;
using UnityEngine;

public class EventCharacter3DManager<CM, P, A, C> : BaseEventManager where CM : Character3DMooveManager<P, A, C> where P : C where A : C where C : Story3DMooveCharacter
{
    protected CM _characterManager;
    protected P _player;
    public virtual void Init(CM pCharacterManager)
    {
        _characterManager = pCharacterManager;        
        _player = _characterManager.Player;
    }
}
