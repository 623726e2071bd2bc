/*
 * Copies TimeManager's clock string into this object's TextMeshPro text on every OnGUI call.
 */
using TMPro;
using UnityEngine;

public class Clock : MonoBehaviour
{
    TextMeshProUGUI Text;

    void Start()
    {
        Text = GetComponent<TextMeshProUGUI>();
    }

    // 使用 OnGUI 方法來處理 GUI 渲染
    public void OnGUI()
    {
        Text.SetText(TimeManager.Instance.Clock);
    }
}
