/// <summary>
/// インスペクタで編集できるキーと値の組.
/// </summary>
[System.Serializable]
public class InspectableKeyAndValue<TKey, TValue> {
	public TKey key;
	public TValue value;

	/// <summary>
	/// Lets code build a pair; the inspector edits the two public fields directly.
	/// </summary>
	public InspectableKeyAndValue(TKey key, TValue value) {
		this.key = key;
		this.value = value;
	}
}
