/*
 * Extends the character manager for scenes where characters walk on terrain. After the base
 * attitude setup, LoadCharacters waits until the player stands on a terrain. It then repeatedly
 * maps the terrain layer under each character to a ground type through the serialized texture
 * table and writes that to the character's controller. The _updateCharacters flag, cleared in
 * OnDestroy, ends that loop. The remaining public methods take a target Transform and forward it
 * to the controller of the player or of a fixed NPC slot, to walk, run, turn, or walk and turn.
 */
using System;
using SELVILIN.Async;
using SELVILIN.Extensions;
using UnityEngine;


namespace SELVILIN.Story
{
    public abstract class
        Character3DMooveManager<P, A, C> : BaseCharacterManager<P, A, C> where P : C where A : C
        where C : Story3DMooveCharacter
    {
        /// <summary>
        /// The ground loop checks this before each pass. It is set true only once the player has a
        /// terrain, and clearing it ends the loop at its next check.
        /// </summary>
        protected bool _updateCharacters;

        /// <summary>
        /// Pairs a terrain layer's diffuse texture with the ground type to report for it.
        /// </summary>
        [Serializable]
        public struct GroundTexture
        {
            public Texture Texture;
            public GroundedLivingController.GroundType GroundType;
        }

        [SerializeField] private GroundTexture[] _groundTextures;

        /// <summary>
        /// Stops the ground-polling loop so that it does not keep touching characters after the
        /// manager is gone.
        /// </summary>
        private void OnDestroy()
        {
            _updateCharacters = false;
        }

        /// <summary>
        /// Inactive characters, and those not yet on a terrain (NPCs still in the hidden spawn), are
        /// skipped, so one of them does not stop the loop for all. When no layer is found or no
        /// texture matches, the last ground value is kept.
        /// </summary>
        private void UpdateCharacterGround(BaseCharacterController pCharacter)
        {
            if (pCharacter.gameObject.activeSelf == false || pCharacter.ActualTerrain == null)
                return;

            // Samples on the horizontal plane: world x and z form the 2D position and height is
            // ignored.
            var lTerrainLayer = pCharacter.ActualTerrain.TerrainLayerAtPosWithCheck(
                new Vector2(pCharacter.transform.position.x,
                    pCharacter.transform.position.z));

            if (lTerrainLayer == null)
                return;

            for (int i = 0; i < _groundTextures.Length; i++)
            {
                // Textures are compared with Unity object equality, and the first matching entry
                // wins, so a texture listed twice uses the earlier ground type.
                if (_groundTextures[i].Texture == lTerrainLayer.diffuseTexture)
                {
                    pCharacter.Ground = _groundTextures[i].GroundType;
                    return;
                }
            }
        }

        /// <summary>
        /// Handles the player first, then each NPC in load order.
        /// </summary>
        private void UpdateCharactersGround()
        {
            UpdateCharacterGround(_player.Controller);
            foreach (A item in _npcCharacters)
            {
                UpdateCharacterGround(item.Controller);
            }
        }

        /// <summary>
        /// Runs unawaited: the first pass happens at once, then one pass after each one-second
        /// wait, for as long as the flag stays true.
        /// </summary>
        private async void UpdateCharactersGroundAsync()
        {
            while (_updateCharacters)
            {
                UpdateCharactersGround();
                await AsyncUtility.WaitForSecondsRealtime(1);
            }
        }

        public override async void LoadCharacters()
        {
            base.LoadCharacters();

            // With an empty texture table no ground can ever match, so the loop is not started at
            // all.
            if (_groundTextures.Length <= 0)
                return;

            // Waits only on the player; NPCs still without a terrain are skipped pass by pass
            // inside UpdateCharacterGround.
            await AsyncUtility.WaitWhile(() => _player.Controller.ActualTerrain == null);
            _updateCharacters = true;
            UpdateCharactersGroundAsync();
        }

        /// <summary>
        /// Sets only the destination from the target's position; the target's orientation is not
        /// used.
        /// </summary>
        public void MovePlayer(Transform pTrans)
        {
            _player.Controller.SetAgentDestination(pTrans.position);
        }

        /// <summary>
        /// Hands the whole Transform to the controller, so both its position and its rotation are
        /// available to it.
        /// </summary>
        public void MovePlayerAndSetRotation(Transform pTrans)
        {
            _player.Controller.MoveAndSetRotation(pTrans);
        }

        public void SetPlayerRotation(Transform pTrans)
        {
            // Turns instantly by copying the target's forward vector, including any tilt it has.
            _player.Controller.transform.forward = pTrans.forward;
        }

        /// <summary>
        /// Same call as MovePlayer, with true passed as the extra argument.
        /// </summary>
        public void RunPlayer(Transform pTrans)
        {
            _player.Controller.SetAgentDestination(pTrans.position, true);
        }

        public void RunPlayerAndSetRotation(Transform pTrans)
        {
            _player.Controller.MoveAndSetRotation(pTrans, true);
        }

        /// <summary>
        /// NPC slots 1 to 4 map to array indices 0 to 3 in InitChoosedCharacter's load order; a
        /// slot beyond the loaded count throws IndexOutOfRangeException.
        /// </summary>
        public void MoveNPC1(Transform pTrans)
        {
            _npcCharacters[0].Controller.SetAgentDestination(pTrans.position);
        }

        public void MoveNPC1AndSetRotation(Transform pTrans)
        {
            _npcCharacters[0].Controller.MoveAndSetRotation(pTrans);
        }

        public void RunNPC1(Transform pTrans)
        {
            _npcCharacters[0].Controller.SetAgentDestination(pTrans.position, true);
        }

        public void RunNPC1AndSetRotation(Transform pTrans)
        {
            _npcCharacters[0].Controller.MoveAndSetRotation(pTrans, true);
        }

        public void SetNPC1Rotation(Transform pTrans)
        {
            // Instant turn, like SetPlayerRotation, applied to the first NPC's controller.
            _npcCharacters[0].Controller.transform.forward = pTrans.forward;
        }

        public void MoveNPC2(Transform pTrans)
        {
            _npcCharacters[1].Controller.SetAgentDestination(pTrans.position);
        }

        public void MoveNPC2AndSetRotation(Transform pTrans)
        {
            _npcCharacters[1].Controller.MoveAndSetRotation(pTrans);
        }

        public void SetNPC2Rotation(Transform pTrans)
        {
            _npcCharacters[1].Controller.transform.forward = pTrans.forward;
        }

        public void RunNPC2(Transform pTrans)
        {
            _npcCharacters[1].Controller.SetAgentDestination(pTrans.position, true);
        }

        public void RunNPC2AndSetRotation(Transform pTrans)
        {
            _npcCharacters[1].Controller.MoveAndSetRotation(pTrans, true);
        }

        public void MoveNPC3(Transform pTrans)
        {
            _npcCharacters[2].Controller.SetAgentDestination(pTrans.position);
        }

        public void MoveNPC3AndSetRotation(Transform pTrans)
        {
            _npcCharacters[2].Controller.MoveAndSetRotation(pTrans);
        }

        public void SetNPC3Rotation(Transform pTrans)
        {
            _npcCharacters[2].Controller.transform.forward = pTrans.forward;
        }

        public void RunNPC3(Transform pTrans)
        {
            _npcCharacters[2].Controller.SetAgentDestination(pTrans.position, true);
        }

        public void RunNPC3AndSetRotation(Transform pTrans)
        {
            _npcCharacters[2].Controller.MoveAndSetRotation(pTrans, true);
        }

        public void MoveNPC4(Transform pTrans)
        {
            _npcCharacters[3].Controller.SetAgentDestination(pTrans.position);
        }

        public void MoveNPC4AndSetRotation(Transform pTrans)
        {
            _npcCharacters[3].Controller.MoveAndSetRotation(pTrans);
        }

        public void SetNPC4Rotation(Transform pTrans)
        {
            _npcCharacters[3].Controller.transform.forward = pTrans.forward;
        }

        public void RunNPC4(Transform pTrans)
        {
            _npcCharacters[3].Controller.SetAgentDestination(pTrans.position, true);
        }

        public void RunNPC4AndSetRotation(Transform pTrans)
        {
            _npcCharacters[3].Controller.MoveAndSetRotation(pTrans, true);
        }
    }
}
