/*
 * Places dialog bubbles on a screen-space canvas, following world transforms. Bubbles are grouped
 * per origin transform in a dictionary. One shared async loop, started by any display call and
 * guarded by a flag, repositions every bubble each frame until the dictionary is empty, stacking
 * each transform's bubbles upward by list index. Timed bubbles stay for a duration proportional to
 * their text length and then remove themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using SELVILIN.Async;
using System.Threading.Tasks;

namespace SELVILIN.UI
{
    public class BubbleCanvas : MonoBehaviour
    {
        [Header("GameObject ref")]
        [Space(10)]
        [SerializeField] private GameObject _bubblePrefab;
        [SerializeField] private Camera _camera;

        [Header("Var ref")]
        [SerializeField] private float _bubbleDisplayDuration = 0.1f;
        [SerializeField] private float _bubbleHeight = 1f;

        /// <summary>
        /// Each key is the world transform its bubbles follow, and each value lists that
        /// transform's live bubbles in display order; the index sets the vertical stack position.
        /// Empty lists are not kept, because the key is removed together with its last bubble.
        /// </summary>
        private Dictionary<Transform, List<DialogBubblePosffset>> _instanciatedBubbles = new();
        private bool _isUpdatingBubblePos;

        async Task DoBubbleAnimation(DialogBubble pBubble)
        {
            pBubble.gameObject.SetActive(true);
            // For example, at 0.1 s per character, a 25-character text stays for 2.5 s of real
            // time.
            await AsyncUtility.WaitForSecondsRealtime(_bubbleDisplayDuration * pBubble.Text.Length);
            RemoveBubble(pBubble);
        }
        DialogBubble AddBubble(Transform pOriginTransform, Vector3 pOffset)
        {
            // Spawned at the offset point's screen position so it starts in place before the
            // update loop first moves it.
            var temp = Instantiate(_bubblePrefab, _camera.WorldToScreenPoint(pOriginTransform.position + pOffset), Quaternion.identity, transform).GetComponent<DialogBubble>();
            if (_instanciatedBubbles.ContainsKey(pOriginTransform))
                _instanciatedBubbles[pOriginTransform].Add(new DialogBubblePosffset() { Bubble = temp, PositionOffset = pOffset });
            else
                _instanciatedBubbles.Add(pOriginTransform, new List<DialogBubblePosffset>() { new DialogBubblePosffset() { Bubble = temp, PositionOffset = pOffset } });
            return temp;
        }
        async void UpdateBubblePos()
        {
            // Only one loop runs at a time. Later calls return immediately because the running
            // loop already picks up new entries.
            if (_isUpdatingBubblePos)
                return;
            _isUpdatingBubblePos = true;
            while (_instanciatedBubbles.Count > 0)
            {
                foreach (var element in _instanciatedBubbles)
                {
                    for (int i = 0; i < element.Value.Count; i++)
                        element.Value[i].Bubble.transform.position = _camera.WorldToScreenPoint(element.Key.position + element.Value[i].PositionOffset + new Vector3(0, i * _bubbleHeight, 0));
                }
                await AsyncUtility.WaitForEndOfFrame;
            }
            _isUpdatingBubblePos = false;
        }
        public DialogBubble DisplayBubble(string pText, Transform pOriginTransform, Vector3 pOffset, bool pTalking, bool pKeepDisplay)
        {
            var temp = AddBubble(pOriginTransform, pOffset);
            temp.SetText(pText, pTalking);
            // Kept bubbles are not timed; they stay visible and keep being tracked until
            // RemoveBubble is called with them.
            if (pKeepDisplay)
            {
                temp.gameObject.SetActive(true);
                UpdateBubblePos();
                return temp;
            }
            UpdateBubblePos();
            // Not awaited, so the caller gets the bubble back immediately.
            _ = DoBubbleAnimation(temp);
            return temp;

        }
        /// <summary>
        /// Shows the texts one after another from the same origin, awaiting each bubble's removal
        /// before the next appears.
        /// </summary>
        public async Task DisplayBubble(string[] pTexts, Transform pOriginTransform, Vector3 pOffset, bool pTalking)
        {
            for (int i = 0; i < pTexts.Length; i++)
            {
                var temp = AddBubble(pOriginTransform, pOffset);
                temp.SetText(pTexts[i], pTalking);
                UpdateBubblePos();
                await DoBubbleAnimation(temp);
            }
        }
        public void RemoveBubble(DialogBubble pBubble)
        {
            foreach (var element in _instanciatedBubbles)
            {
                for (int i = 0; i < element.Value.Count; i++)
                {
                    if (element.Value[i].Bubble == pBubble)
                    {
                        Destroy(element.Value[i].Bubble.gameObject);
                        // Dropping the key with its last bubble lets the count reach zero so the
                        // update loop can end. Returning right after the change keeps the foreach
                        // from continuing over a modified collection.
                        if (element.Value.Count == 1)
                            _instanciatedBubbles.Remove(element.Key);
                        else
                            element.Value.RemoveAt(i);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Pairs a bubble with the world offset it was displayed at, which is reused every frame
        /// for repositioning.
        /// </summary>
        public struct DialogBubblePosffset
        {
            public DialogBubble Bubble;
            public Vector3 PositionOffset;
        }
    }
}
