/*
 * Builds a fresh Dictionary from the serialized pair list on every GetTable call; when a key
 * repeats, the later pair in the list wins.
 */
using System.Collections.Generic;

/// <summary>
/// インスペクタで編集できる辞書. 組のリストとして保持する.
/// </summary>
[System.Serializable]
public class InspectableDictionaryBase<TKey, TValue, TPair> where TPair : InspectableKeyAndValue<TKey, TValue> {
	public List<TPair> list = new List<TPair>();

	public Dictionary<TKey, TValue> GetTable() {
		var table = new Dictionary<TKey, TValue>();
		foreach (var pair in list) {
			table[pair.key] = pair.value;
		}
		return table;
	}
}
