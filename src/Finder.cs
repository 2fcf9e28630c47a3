/*
 * Looks up child objects and their components by path under one root transform, throwing
 * UnityException when a path or component is missing. Component lookups are cached by path, so
 * repeated Find<T> calls for the same path skip the transform search.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// オブジェクト検索ユーティリティクラス.
/// </summary>
public class Finder {

	private Transform transform;
	/// <summary> キャッシュ. </summary>
	private Dictionary<string, Component> componentCaches = new Dictionary<string, Component>();

	/// <summary>
	/// Finderメソッドを呼びたいコンポーネント自体を指定して使います。
	/// </summary>
	public Finder(Transform transform) {
		this.transform = transform;
	}

	/// <summary>
	/// Finderメソッドを呼びたいコンポーネント自体を名前で呼び出したい場合
	/// 名称を指定して使います。
	/// </summary>
	public Finder(string tPath) {
		// GameObject.Find returns null when no object has this name, so an unknown name fails
		// here.
		this.transform = GameObject.Find(tPath).transform;
	}
	
	//-------------------------------------------------------
	// PUBLIC START.
	//-------------------------------------------------------

	/// <summary>
	/// パスを指定して指定したゲームオブジェクトを取得.
	/// </summary>
	/// <returns>指定したゲームオブジェクトが返却されます</returns>
	/// <param name="path">見つけたいオブジェクトへのパス.</param>
	public GameObject Find(string path) {
		Transform foundTargetTransform = transform.Find(path);

		if (foundTargetTransform == null) {
			throw new UnityException("Find 失敗 : path=" + path);
		}

		return foundTargetTransform.gameObject;
	}

	/// <summary>
	/// パスとタイプを指定して、指定したゲームオブジェクトからコンポーネントを取得.
	/// </summary>
	/// <returns>指定したゲームオブジェクトからコンポーネントが返却されます.</returns>
	/// <param name="path">パス.</param>
	/// <typeparam name="T">取得したいコンポーネント.</typeparam>
	public T Find<T>(string path) where T : Component {
		// The cache key is the path alone, so the component type asked for first is the one stored
		// for that path.
		if (!componentCaches.ContainsKey(path)) {
			// 見つからなければ追加.
			componentCaches[path] = this.Find(path).GetComponent<T>();

			if (componentCaches[path] == null) {
				throw new UnityException("Find<" + typeof(T) + ">失敗：path=" + path);
			}
		}

		// A later request for the same path with another type fails this check and does a fresh,
		// uncached lookup, which returns whatever GetComponent gives without the null check.
		if (componentCaches[path] is T) {
			return (T)componentCaches[path];
		} else {
			return this.Find(path).GetComponent<T>();
		}
	}
}
