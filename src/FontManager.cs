/*
 * On Start, assigns mainFont to every Text under each search target, inactive children included;
 * if the font or the list is unassigned, nothing happens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FontManager : MonoBehaviour
{
	public Font mainFont;
	public List<GameObject> searchTargets;

	void Start()
	{
		if (mainFont != null && searchTargets != null)
		{
            foreach (GameObject p in searchTargets)
            {
            	Text[] comps = p.GetComponentsInChildren<Text>(true);
            	foreach (Text text in comps)
            	{
            		text.font = mainFont;
            	}
            }
		}
	}
}
