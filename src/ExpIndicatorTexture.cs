/*
 * Shows the level indicator icon, taken from the current level's setting, and plays a pickup
 * effect on it. An optional soul image flies from a given position to this indicator; then the
 * indicator spins while a blur copy of the icon grows and fades out; then the caller's onComplete
 * runs. Both stages tween a value from 0 to 1 with iTween.ValueTo on this GameObject and put their
 * per-frame and finishing work into MyTween's iTweenOnUpdateAction and iTweenOnCompleteAction.
 * Each stage therefore replaces the other's delegates, and iTween.Stop at its start cancels a
 * tween still running.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
[RequireComponent(typeof (MyTween))]
[RequireComponent(typeof (Image))]
public class ExpIndicatorTexture : MonoBehaviour
{
    private Image _image;
    private MyTween _myTween;
    private RectTransform _rtf;
    private RectTransform _soulRtf;

    public Image blurImage;
    public LevelHelper levelHelper;
    public Image soulImage;

    [Header("人魂演出")]
    public bool soulEnable = true;
    public float soulMoveSec = 0.5f;
    public iTween.EaseType soulEaseType = iTween.EaseType.linear;

    [Header("演出時間")]
    public float effectSec = 0.5f;

    [Header("回る演出")]
    public bool rotateEnable = true;

    [Header("光る演出")]
    public bool blurEnable = true;
    public float blurScale = 1.2f;

    /// <summary>
    /// The component getters look each component up on first use and cache it; soulRtf needs
    /// soulImage to be assigned.
    /// </summary>
    private Image image
    {
        get
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }

            return _image;
        }
    }

    public MyTween myTween
    {
        get { return _myTween ?? (_myTween = this.gameObject.GetComponent<MyTween>()); }
    }

    public RectTransform rtf
    {
        get { return _rtf ?? (_rtf = this.gameObject.GetComponent<RectTransform>()); }
    }

    public RectTransform soulRtf
    {
        get { return _soulRtf ?? (_soulRtf = soulImage.gameObject.GetComponent<RectTransform>()); }
    }
    
    private void Awake()
    {
        soulImage.gameObject.SetActive(false);
        // The sprite update is deferred to the end of the first frame instead of running inside
        // Awake.
        StartCoroutine(UpdateTexturesCoroutine());
    }

    private IEnumerator UpdateTexturesCoroutine()
    {
        yield return new WaitForEndOfFrame();
        UpdateTextures();
    }

    /// <summary>
    /// mainSaveData.experience の値に変更があったときは強制的にチェックしてテクスチャを更新します.
    /// </summary>
    public void UpdateTextures()
    {
        var sprite = levelHelper.GetLevelSetting().indicatorIconSprite;

        image.sprite = sprite;
        blurImage.sprite = sprite;
    }


    /// <summary>
    /// soulEnable picks the path; with it off, the soul flight is skipped and the spin and blur
    /// effect starts at once.
    /// </summary>
    public void Play(Vector3 soulStartPos, System.Action onComplete=null)
    {

        if (soulEnable)
        {
            StartSoulMove(soulStartPos, onComplete);
        }
        else
        {
            StartOnSoulEffect(onComplete);
        }
    }

    private void StartSoulMove(Vector3 soulStartPos, System.Action onComplete = null)
    {
        // アニメーション停止
        iTween.Stop(this.gameObject);

        // 事前に設定
        soulRtf.position = soulStartPos;
        soulImage.gameObject.SetActive(true);
        // Example: an indicator at (100, 50, 0) and a start at (0, 0, 0) give delta (100, 50, 0),
        // so at a tween value of 0.5 the soul sits at (50, 25, 0). The pacing over time comes from
        // soulEaseType.
        var delta = rtf.position - soulStartPos; // 相対位置

        myTween.iTweenOnUpdateAction = (obj) =>
        {
            soulRtf.position = soulStartPos + delta * (float)obj;
            
        };

        myTween.iTweenOnCompleteAction = () =>
        {
            soulImage.gameObject.SetActive(false);
            // The soul is hidden before the second stage, which starts one end-of-frame later
            // through the coroutine.
            StartCoroutine(StartOnSoulEffectCoroutine(onComplete));

        };

        iTween.ValueTo(gameObject,
         iTween.Hash(
                "from", 0.0f,
                "to", 1.0f,
                "easetype", soulEaseType,
                "onupdate", "iTweenOnUpdateHandler",
                "time", soulMoveSec,
                "oncomplete", "iTweenOnCompleteHandler"
            )
        );
    }

    private IEnumerator StartOnSoulEffectCoroutine(System.Action onComplete = null)
    {
        // プロパティ制御の反映を待つ
        yield return new WaitForEndOfFrame();

        // ほとんど同じなので分けないで使い回す
        StartOnSoulEffect(onComplete);
    }


    private void StartOnSoulEffect(System.Action onComplete = null)
    {
        // アニメーション停止
        iTween.Stop(this.gameObject);

        myTween.iTweenOnUpdateAction = (obj) =>
        {
            float scale = (float)obj;

            if (rotateEnable)
            {
                // The tween value 0..1 maps to one full turn, from 0 to 360 degrees, over
                // effectSec.
                rtf.localRotation = Quaternion.Euler(0, 0 ,scale * 360);
            }

            if (blurEnable)
            {
                // blurImage.color を変更
                blurImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - scale);

                // blurImage.transform.localScale を変更
                float scalef = 1.0f + (blurScale-1.0f)*scale;
                // Example: blurScale 1.2 at a value of 0.5 gives a scale of 1.1 and an alpha of
                // 0.5; the blur ends at blurScale and fully transparent.
                blurImage.transform.localScale = new Vector3(scalef, scalef, 1.0f);
            }
        };

        myTween.iTweenOnCompleteAction = () =>
        {
            if (rotateEnable)
            {
                // Completion puts the rotation, blur colour and blur scale back to their rest
                // values before onComplete, so the next Play starts from them.
                rtf.localRotation = Quaternion.identity;
            }
            if (blurEnable)
            {
                blurImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                blurImage.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }

            if (onComplete != null) { onComplete(); }
        };

        // This tween sets no easetype, so iTween's default easing applies.
        iTween.ValueTo(gameObject,
         iTween.Hash(
                "from", 0.0f,
                "to", 1.0f,
                "onupdate", "iTweenOnUpdateHandler",
                "time", effectSec,
                "oncomplete", "iTweenOnCompleteHandler"
            )
        );
    }

}
