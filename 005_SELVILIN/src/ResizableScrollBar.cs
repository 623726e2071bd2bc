/*
 * Extends the UI Scrollbar so that the handle's sprite follows its size. Each frame, LateUpdate
 * compares the bar's size with the last value seen. When it has changed, UpdateScrollBar picks the
 * configured sprite set whose length along the scroll axis is closest to the handle's current
 * rect. It then applies that set's normal sprite and state sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizableScrollBar : Scrollbar
{
    #region Variables SerializedField
    [Space(10f)]
    [Header("GameObject ref")]

    [SerializeField] private ScrollBarSprites[] _scrollBarSprites;
    #endregion Variables SerializedField
    /// <summary>
    /// Last size handled; it starts at 0, so the first nonzero size triggers an update.
    /// </summary>
    private float _currentSize;

    #region Subclasses
    [System.Serializable]
    public struct ScrollBarSprites
    {
        [SerializeField] private Vector2 _size;
        [SerializeField] private Sprite _normalSprite;
        [SerializeField] private SpriteState _sprites;

        public Vector2 Size
        {
            get { return _size; }
        }

        public Sprite NormalSprite
        {
            get { return _normalSprite; }
        }

        public SpriteState Sprites
        {
            get { return _sprites; }
        }
    }
    #endregion Subclasses
    #region Unty Methods
    protected void LateUpdate()
    {
        if (_currentSize != size)
        {
            _currentSize = size;
            UpdateScrollBar();
        }
    }
    #endregion Unty Methods
    #region MonoMethods
    public void UpdateScrollBar()
    {
        float length;
        float distance = 10000f;
        int index = 0;
        // Vertical bars compare heights and horizontal ones widths. The strict < keeps the first
        // of tied entries, e.g. a 48 high handle with sizes 32 and 64 gets the 32 set.
        if (direction == Direction.TopToBottom || direction == Direction.BottomToTop)
        {
            length = targetGraphic.rectTransform.rect.height;
            for (int i = 0; i < _scrollBarSprites.Length; i++)
            {
                if (Mathf.Abs(_scrollBarSprites[i].Size.y - length) < distance)
                {
                    distance = Mathf.Abs(_scrollBarSprites[i].Size.y - length);
                    index = i;
                }
            }
        }
        else
        {
            length = targetGraphic.rectTransform.rect.width;
            for (int i = 0; i < _scrollBarSprites.Length; i++)
            {
                if (Mathf.Abs(_scrollBarSprites[i].Size.x - length) < distance)
                {
                    distance = Mathf.Abs(_scrollBarSprites[i].Size.x - length);
                    index = i;
                }
            }
        }
        // index stays 0 when no entry is closer than 10000, so the array needs at least one entry.
        image.sprite = _scrollBarSprites[index].NormalSprite;
        spriteState = _scrollBarSprites[index].Sprites;
    }
    #endregion MonoMethods
}
