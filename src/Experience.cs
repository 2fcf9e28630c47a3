/*
 * Turns per-level experience requirements into running totals, with -1 marking where the table
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Experience {

	/// <summary>
	/// 経験値リストから、Lv1～LvMaxまでの道中のtotalExpリストを返す。
	/// </summary>
	public static List<int> GetTotalExps(List<int> exps) {
		var list = new List<int>();
		int totaled = 0;

		// Index 0 holds 0, the total for the first level; an empty exps returns just this, with no
		// -1.
		list.Add(0);

		for (int i = 0; i < exps.Count; i ++) {
			var exp = exps[i];
			// A zero or negative entry ends the list early with -1.
			if (exp <= 0) {
				list.Add(-1);
				break;
			}
            
			// The last entry is never summed, e.g. exps [10,20,30] gives [0,10,30,-1].
			if (i == exps.Count - 1) {
				//	最後は -1 を push して終了
				list.Add(-1);
				break;
			}
            
			totaled += exp;
            
			list.Add(totaled);
		}
		return list;
	}

	/// <summary>
	/// 経験値リストから、Lv1～LvMaxまでの道中のtotalExpリストを返す。但し、即レベルアップモード
	/// </summary>
	public static List<int> GetTotalExpsInInstantLevelupMode(List<int> exps, int eatExperience) {
		var list = new List<int>();
		int totaled = 0;

		list.Add(0);

		for (int i = 0; i < exps.Count; i ++) {
			var exp = exps[i];
			if (exp <= 0) {
				list.Add(-1);
				break;
			}
            
			if (i == exps.Count - 1) {
				//	最後は -1 を push して終了
				list.Add(-1);
				break;
			}
            
			// Each step adds the fixed eatExperience instead of exps[i]; exps only decides the
			// length and the end marker.
			totaled += eatExperience;
            
			list.Add(totaled);
		}
		return list;
	}
}
