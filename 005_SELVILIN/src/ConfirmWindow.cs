/*
 * Shows localized title and message text, then awaits a button choice. DisplayConfirm activates
 * the window and waits while it stays active. OnBtnClick stores the choice and deactivates the
 * window, which ends that wait.
 */
using SELVILIN.Async;
using SELVILIN.Localization;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

/// <summary>
/// 確認訊息窗口
/// </summary>
public class ConfirmWindow : MonoBehaviour
{
    #region 欄位資訊

    private int _currentChoice = -1;

    [SerializeField]
    private TextMeshProUGUI _titleTxt;

    [SerializeField]
    private TextMeshProUGUI _msgTxt;

    #endregion

    #region 方法

    /// <summary>
    /// 顯示確認訊息並等待玩家選項
    /// </summary>
    /// <param name="pKeyTitle">標題訊息鍵值</param>
    /// <param name="pKeyMsg">內文訊息鍵值</param>
    /// <returns>玩家選項結果</returns>
    public async Task<int> DisplayConfirm(string pKeyTitle, string pKeyMsg)
    {
        _titleTxt.SetText(LocalizationManager.Instance.UI(pKeyTitle));
        _msgTxt.SetText(LocalizationManager.Instance.UI(pKeyMsg));

        gameObject.SetActive(true);
        // If the window is hidden some other way, the previous choice, or -1 at first, is
        // returned, because the choice is never reset.
        await AsyncUtility.WaitWhile(() => { return gameObject.activeSelf; });

        return _currentChoice;
    }

    /// <summary>
    /// 點擊訊息窗的按鈕時呼叫
    /// </summary>
    /// <param name="pChoice">選項</param>
    public void OnBtnClick(int pChoice)
    {
        // Stored before deactivation, so it is set when the awaiting call resumes.
        _currentChoice = pChoice;

        gameObject.SetActive(false);
    }

    #endregion
}
