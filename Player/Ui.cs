using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small builders the scenes are written with: objects, texts, buttons, panels and faders as the
/// editor would place them.
/// </summary>
public static class Ui
{
	/// <summary>Set per scene: buttons made while one is set get a ClickSound playing through it.</summary>
	public static SoundManager soundManager;
	public static SimpleSoundManager simpleSoundManager;
	public static AudioClipSetting clickSound;

	public static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent.transform);
		}
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static Text Text(string name, GameObject parent, string text = "")
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static i18nText I18n(string name, GameObject parent, string ja, string en)
	{
		var t = Add<Text>(name, parent);
		var i = t.gameObject.AddComponent<i18nText>();
		i.setting = Settings.Text(ja, en);
		return i;
	}

	public static Button Button(string name, GameObject parent, UnityAction onClick = null)
	{
		var go = Obj(name, parent);
		go.AddComponent<Image>().sprite = Art.Sprite(name);
		var b = go.AddComponent<Button>();
		if (onClick != null) {
			b.onClick.AddListener(onClick);
		}
		if (soundManager != null || simpleSoundManager != null) {
			var cs = go.AddComponent<ClickSound>();
			cs.setting = clickSound;
			cs.soundManager = soundManager;
			cs.simpleSoundManager = simpleSoundManager;
		}
		return b;
	}

	/// <summary>A MyPanel with its CanvasGroup and, when cancellable, the clickguard child it closes on.</summary>
	public static MyPanel Panel(string name, GameObject parent, Settings s, bool cancellable = true)
	{
		var go = Obj(name, parent);
		go.AddComponent<Image>();
		var p = go.AddComponent<MyPanel>();
		p.cancellable = cancellable;
		p.userInterfaceSetting = s.ui;
		if (cancellable) {
			Add<ClickGuard>("clickguard", go);
		}
		return p;
	}

	public static Fader Fader(string name, GameObject parent, bool active = true)
	{
		var go = Obj(name, parent, active);
		var f = go.AddComponent<Fader>();
		f.spriteRenderer = go.GetComponent<SpriteRenderer>();
		f.spriteRenderer.sprite = Art.Sprite("fade");
		f.spriteRenderer.color = Color.black;
		return f;
	}
}
