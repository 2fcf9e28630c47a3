/*
 * Character library screen that shows one level's character at a time, from level 1 up to the
 * player's current level. Prev, Next and Current change libraryViewLevel and lock every child
 * button. They then run the fader's FadeIn, rebuild the view with UpdateLibraryViewSub inside its
 * callback, and unlock the buttons after FadeOut completes. The rebuild reads the LevelSetting
 * from LevelHelper and fills in the animated or still image, the localized status and detail text,
 * the background and the navigation buttons. When scrollmode is on, a dot background is scrolled
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class LibraryScreen : MonoBehaviour {

  [HideInInspector]
  public int libraryViewLevel;

  [Header("参照")]
  public MyUtagePlayer myUtagePlayer;
  public LevelHelper levelHelper;
  public ImageAnimation mutantAnim;
  public Image alternativeImage;
  public Renderer backDotPlainRenderer;
  public SpriteRenderer back_lib;
  public Text charaStatus;
  public Text aboutChara;
  public Fader fader;
  public Button current, next, prev, utageButton;
  /// <summary>
  /// Filled on first use by SetChildrenButtonStatus.
  /// </summary>
  private Button[] buttons;

  public bool scrollmode = true;
  public float backgroundScrollSpeed = -0.5f;

  void Start () {

  }

  /// <summary>
  /// scrollmode activates exactly one of the two backgrounds: the scrolling dot plane or the static
  /// back_lib sprite, which each level may replace.
  /// </summary>
  void Awake() {
    if (!scrollmode) {
      backDotPlainRenderer.gameObject.SetActive(false);
      back_lib.gameObject.SetActive(true);
    } else {
      backDotPlainRenderer.gameObject.SetActive(true);
      back_lib.gameObject.SetActive(false);
    }
  }

  void Update() {
    if (scrollmode && gameObject.activeInHierarchy) {
      // The offset grows linearly with time on both axes, so the texture drifts diagonally. With
      // the default -0.5, at Time.time 4 the offset is (-2, -2).
      float y = Time.time * backgroundScrollSpeed;
      backDotPlainRenderer.material.SetTextureOffset("_MainTex", new Vector2(y, y));
    }

  }

  public void OnLibraryPrev() {
    // There is no bound check here. The prev button is hidden at level 1 by UpdateLibraryViewSub,
    // which keeps the level from going below 1.
    libraryViewLevel--;
    SetChildrenButtonStatus(false);
    // The buttons stay locked until FadeOut's callback, so a second tap cannot change the level
    // during the transition.
    fader.FadeIn(() => {
      UpdateLibraryViewSub();
      fader.FadeOut(() => {
        SetChildrenButtonStatus(true);
      });
    });
  }
  public void OnLibraryNext() {
    // The upper bound works the same way: the next button is hidden at the player's current level.
    libraryViewLevel++;
    SetChildrenButtonStatus(false);
    fader.FadeIn(() => {
      UpdateLibraryViewSub();
      fader.FadeOut(() => {
        SetChildrenButtonStatus(true);
      });
    });
  }

  public void OnLibraryCurrent() {
    libraryViewLevel = levelHelper.level;
    SetChildrenButtonStatus(false);
    fader.FadeIn(() => {
      UpdateLibraryViewSub();
      fader.FadeOut(() => {
        SetChildrenButtonStatus(true);
      });
    });
  }

  public void SetChildrenButtonStatus(bool flag)
  {
    if (buttons == null) {
      // The true argument includes inactive buttons, so buttons hidden at that moment are also
      // locked and unlocked.
      buttons = this.GetComponentsInChildren<Button>(true);
    }
    foreach(var b in buttons){
      b.interactable = flag;
    }
  }

  /// <summary>
  /// A newLevel of -1 keeps libraryViewLevel, and any other value replaces it before the rebuild.
  /// </summary>
  public void UpdateLibraryViewSub(int newLevel = -1) {

    if (newLevel != -1) {
      libraryViewLevel = newLevel;
    }

    var levelSetting = levelHelper.GetLevelSetting(libraryViewLevel);
    var mutantSetting = levelSetting.mutantSetting;

    RectTransform rightRect = mutantAnim.gameObject.GetComponent<RectTransform>();
    // The library shows the character at twice its configured size, so a size of (0.5, 0.75) gives
    // a scale of (1, 1.5, 1).
    rightRect.localScale = new Vector3(mutantSetting.size.x * 2f, mutantSetting.size.y * 2f, 1f);

    // A level without its own background keeps whatever sprite the previous view set.
    if (levelSetting.libBackground != null) {
      back_lib.sprite = levelSetting.libBackground;
    }

    //---立ち絵処理
    if (levelSetting.alternativeImage == null) {
      // Levels without a still image show the left-facing walk animation instead.
      mutantAnim.gameObject.SetActive(true);
      alternativeImage.gameObject.SetActive(false);
      mutantAnim.sprites = mutantSetting.walk.left;
      // walk.duration counts 60 fps frames, so a duration of 6 becomes 0.1 s per sprite.
      mutantAnim.intervalSec = (1f / 60f) * mutantSetting.walk.duration;
      var col = mutantSetting.color;
      // Alpha is forced to 1, so the character is drawn opaque whatever alpha the setting's color
      // holds.
      mutantAnim.image.color = new Color(col.r, col.g, col.b, 1f);
      mutantAnim.Play();
    } else {
      mutantAnim.gameObject.SetActive(false);
      alternativeImage.gameObject.SetActive(true);
      alternativeImage.sprite = levelSetting.alternativeImage;
      alternativeImage.transform.localScale = new Vector3(levelSetting.alternativeImageSize.x, levelSetting.alternativeImageSize.y, 1f);
    }

    // The template comes from the attached i18nText, not from charaStatus.text, which already
    // holds the last filled result. Its [level], [strength], [length] and [weight] placeholders
    // are replaced with this level's values.
    charaStatus.text = charaStatus.GetComponent<i18nText>().GetCurrentLangDefault().Replace("[level]", libraryViewLevel.ToString()).Replace("[strength]", levelSetting.libStrength.ToString()).Replace("[length]", levelSetting.libLength.ToString()).Replace("[weight]", levelSetting.libWeight.ToString());

    aboutChara.text = aboutChara.GetComponent<i18nText>().GetCurrentLangDefault().Replace("[detail]", levelSetting.i18nLibDetailText.Get());

    //---スクロールを上に戻す
    aboutChara.gameObject.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    // The scroll is reset again after the frame ends, so layout changes caused by the new detail
    // text in this frame do not leave the view away from the top.
    StartCoroutine(MyLateUpdate());

    //以下はボタンのアクティブステータス
    current.gameObject.SetActive(libraryViewLevel != levelHelper.level);
    prev.gameObject.SetActive(libraryViewLevel != 1);
    next.gameObject.SetActive(libraryViewLevel != levelHelper.level);

    // The button sprites are replaced only when the level supplies them; otherwise the previous
    // level's sprites stay.
    if (utageButton != null) {
      if (levelSetting.libUtageButtonHighlight != null) {
        // A fresh SpriteState sets only the highlighted sprite and clears any other state sprites
        // the button had.
        var st = new SpriteState();
        st.highlightedSprite = levelSetting.libUtageButtonHighlight;
        utageButton.spriteState = st;
      }
      if (levelSetting.libUtageButton != null) {
        utageButton.GetComponent<Image>().sprite = levelSetting.libUtageButton;
      }
    }
  }

  IEnumerator MyLateUpdate() {
    yield return new WaitForEndOfFrame();
    aboutChara.gameObject.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
  }

  /// <summary>
  /// Plays the memory scenario of the level being viewed, not that of the player's current level.
  /// </summary>
  public void MemoryUtagePlay() {
    var levelSetting = levelHelper.GetLevelSetting(libraryViewLevel);
    myUtagePlayer.Play(levelSetting.memoryScenarioUtageName, null, true);
  }
}
