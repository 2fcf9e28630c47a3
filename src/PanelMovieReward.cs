/*
 * Rewarded video panel built on Chartboost. Open shows the panel only when it is closed and the
 * network check passes. StartMovieReward registers the Chartboost callbacks once, fades out the
 * BGM and shows a video. On completion the panel closes, the reward is added to the coins and the
 * rewarded panel opens. Dismiss, close and load failure restore the BGM, and failure also opens
 * the network error panel. Completion and failure are reported to analytics.
 */
using ChartboostSDK;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelMovieReward : MonoBehaviour {
  public MyPanel panel;
  public MainSceneManager mainSceneManager;
  private CommonSceneManager csm { get { return mainSceneManager.commonSceneManager; } }
  public SoundManager soundManager;
  public MyPanel rewardedPanel;
  public ItemManager itemManager;
  public i18nTextSetting rewardedi18nText;
  public Text rewardedText;
  public Text closeText;

  /// <summary>
  /// Guards the registration so that repeated StartMovieReward calls do not attach handlers again
  /// to the static Chartboost events. Attaching them twice would run each handler twice per video.
  /// </summary>
  private bool rewardVideoEventInited;

  private void Awake() {
  }

  private void SetButtonStatus(bool enable) {
    // The true argument includes inactive buttons.
    Button[] buttons = GetComponentsInChildren<Button>(true);
    foreach (Button button in buttons) {
      button.interactable = enable;
    }
  }

  public void Open()
  {
    if (panel.isOpen) {
      return;
    }

    // CheckNetwork opens the network error panel itself when it fails, so this method only
    // returns.
    if (!csm.panelNetworkError.CheckNetwork()) {
      return;
    }

    SetButtonStatus(true);
    panel.Open();
  }

  public void Close()
  {
    if (!panel.isOpen) {
      return;
    }

    SetButtonStatus(false);
    panel.Close();
  }

  public void StartMovieReward() {
    if (!rewardVideoEventInited) {

      Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
      Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
      Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
      Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;

      rewardVideoEventInited = true;

    }
    soundManager.BGMFadeOut();
    Chartboost.showRewardedVideo(CBLocation.MainMenu);
  }

  void didCompleteRewardedVideo(CBLocation location, int reward) {

    Close();

    // reward is the amount Chartboost reports for the completed video, and it is added directly to
    // the coin balance.
    itemManager.coin += reward;
    rewardedPanel.Open();

    // The [coin] placeholder in the localized text is replaced with the granted amount.
    this.rewardedText.text = this.rewardedi18nText.Get().Replace("[coin]", reward.ToString());

    // Analytics
    const string eventName = "ChartBoost complete";
    Dictionary<string, object> dict = new Dictionary<string, object>();
    dict.Add("location", location.ToString());
    dict.Add("reward", reward);
    Utils.SendCustomEventToAnalytics(eventName, dict);
  }

  void didDismissRewardedVideo(CBLocation location) {
    soundManager.BGMFadeIn();
    Close();
  }

  void didCloseRewardedVideo(CBLocation location)
  {
    soundManager.BGMFadeIn();
    Close();
  }

  void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
  {
    Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));

    const string eventName = "ChartBoost fail to load";
    Dictionary<string, object> dict = new Dictionary<string, object>();
    dict.Add("location", location.ToString());
    dict.Add("error", error.ToString());

    Utils.SendCustomEventToAnalytics(eventName, dict);
    soundManager.BGMFadeIn();
    // The panel closes without a fade, and the error panel opens in its place.
    panel.CloseImmediate();
    csm.panelNetworkError.Open();
  }

}
