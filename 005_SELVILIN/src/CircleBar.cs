/*
 * Drives a circular bar whose fill image shows the value's fraction of the Min..Max range. Each
 * setter for Min, Max and Value stores the field and then recomputes the fill. On Start, the icon
 * image is resized so it keeps its configured size ratio to the circle at this object's current
 * rect size.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 圓形血條元件
/// </summary>
public class CircleBar : MonoBehaviour
{
    #region 欄位資訊

    /// <summary>
    /// 血條圖示的初始大小
    /// </summary>
    [SerializeField]
    private Vector2 _initialImageSize;

    /// <summary>
    /// 血條圓的初始大小
    /// </summary>
    [SerializeField]
    private Vector2 _initialCircleSize;

    /// <summary>
    /// 血條的最低值
    /// </summary>
    [SerializeField]
    private float _min;

    /// <summary>
    /// 血條的最高值
    /// </summary>
    [SerializeField]
    private float _max;

    /// <summary>
    /// 血條目前的數值
    /// </summary>
    [SerializeField]
    private float _value;

    /// <summary>
    /// 填充圖片
    /// </summary>
    [SerializeField]
    private Image _fill;

    /// <summary>
    /// 血條圖片
    /// </summary>
    [SerializeField]
    private Image _image;

    #endregion 欄位資訊

    #region 事件

    private void Start()
    {
        // Width equals icon width times rect width divided by circle width; for example, an icon
        // of 50 with a circle of 100 in a 200-wide rect becomes 100 wide.
        _image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _initialImageSize.x * GetComponent<RectTransform>().rect.width / _initialCircleSize.x);

        _image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _initialImageSize.y * GetComponent<RectTransform>().rect.height / _initialCircleSize.y);
    }

    #endregion 事件

    #region 屬性

    /// <summary>
    /// The setters do not clamp, and the fill is refreshed after each single change.
    /// </summary>
    public float Min { get { return _min; } set { _min = value; Refresh(); } }

    public float Max { get { return _max; } set { _max = value; Refresh(); } }

    public float Value { get { return _value; } set { _value = value; Refresh(); } }

    // 是否已填滿
    public bool IsFilled { get { return _value == _max; } }

    // 是否已清空
    public bool IsEmpty { get { return _value == _min; } }

    #endregion 屬性


    #region 方法

    // 刷新
    private void Refresh()
    {
        // Example: with Min 0, Max 200 and Value 50, the fill is 50 / 200 = 0.25.
        _fill.fillAmount = (_value - _min) / (_max - _min);
    }

    #endregion
}
