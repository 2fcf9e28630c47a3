/*
 * Each frame copies the state and material alpha of the first ten charas of the CharaManager on
 * this object into public fields, where they can be watched while the game runs.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CharaManager))]
public class DebugCharaTransparentCheck : MonoBehaviour {

    private CharaManager cm;

    public string state1;
    public string state2;
    public string state3;
    public string state4;
    public string state5;
    public string state6;
    public string state7;
    public string state8;
    public string state9;
    public string state10;

    public float c1;
    public float c2;
    public float c3;
    public float c4;
    public float c5;
    public float c6;
    public float c7;
    public float c8;
    public float c9;
    public float c10;

    private List<float> cFields;

	// Use this for initialization
	void Start () {
	    cm = this.GetComponent<CharaManager>();
        // The list is seeded from the fields' starting values only to give it ten slots; Update
        // overwrites every slot before reading any of them.
        cFields = new List<float>{c1, c2, c3, c4, c5, c6, c7, c8, c9, c10};
	}

    /// <summary>
    /// 状態確認
    /// </summary>
    void Update()
    {
        // CharaManager.charas must hold at least ten entries, otherwise these indexes throw an
        // out-of-range exception on every frame.
        state1 = cm.charas[0].state.ToString();
        state2 = cm.charas[1].state.ToString();
        state3 = cm.charas[2].state.ToString();
        state4 = cm.charas[3].state.ToString();
        state5 = cm.charas[4].state.ToString();
        state6 = cm.charas[5].state.ToString();
        state7 = cm.charas[6].state.ToString();
        state8 = cm.charas[7].state.ToString();
        state9 = cm.charas[8].state.ToString();
        state10 = cm.charas[9].state.ToString();

        for (int i=0; i<10; i++)
        {
            // Reading Renderer.material gives each chara's renderer its own material instance
            // rather than the shared one.
            cFields[i] = cm.charas[i].GetComponent<Renderer>().material.color.a;    
        }

        c1 = cFields[0];

        c2 = cFields[1];

        c3 = cFields[2];

        c4 = cFields[3];

        c5 = cFields[4];

        c6 = cFields[5];

        c7 = cFields[6];

        c8 = cFields[7];

        c9 = cFields[8];

        c10 = cFields[9];

    }



}
