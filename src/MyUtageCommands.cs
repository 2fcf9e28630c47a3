/*
 * Registers three custom Utage scenario commands by ID. DebugLog logs a text cell, ResetGame fades
 * in, resets the game state and loads the Title scene, and OpenLastChoiceDialog tells
 * MyUtagePlayer to open its last-choice panel when the scenario ends.
 */
using UnityEngine;
using Utage;
using UnityEngine.SceneManagement;
using SpriteColorExtenstion;

public class MyUtageCommands : Utage.AdvCustomCommandManager
{
    public string testInspector = "testtest";
 
    // 初期化
    public override void OnBootInit()
    {
        // コマンド生成処理を追加
        Utage.AdvCommandParser.OnCreateCustomCommnadFromID += CreateCustomCommand;
    }
 
    // 特定IDのカスタムコマンドの生成
    public void CreateCustomCommand(string id, StringGridRow row, AdvSettingDataManager dataManager, ref AdvCommand command)
    {
        // Unknown IDs leave command as it was passed in.
        switch (id)
        {
            case "DebugLog":
                command = new AdvCommandDebugLog(row);
                break;
            case "ResetGame":
                command = new AdvCommandResetGame(row);
                break;
            case "OpenLastChoiceDialog":
                command = new OpenLastChoiceDialog(row);
                break;
        }
    }

    public class OpenLastChoiceDialog : AdvCommand
    {
        public OpenLastChoiceDialog(StringGridRow row)
            : base(row)
        {
        }

        public override void DoCommand(AdvEngine engine)
        {
            // Only sets a flag, which MyUtagePlayer acts on after the scenario ends.
            GameObject.Find("MyUtagePlayer").GetComponent<MyUtagePlayer>().OpenLastChoiceDialog();
        }
    }

    public class AdvCommandResetGame : Utage.AdvCommand
    {
        public AdvCommandResetGame(StringGridRow row)
            : base(row)
        {
        }

        public override void DoCommand(AdvEngine engine)
        {
            var csm = GameObject.Find("CommonSceneManager").GetComponent<CommonSceneManager>();
            // The reset and the scene load run in the fade-in completion callback, once the fade
            // finishes.
            csm.fader.FadeIn(() =>                        { GameObject.Find("GameStateManager").GetComponent<GameStateManager>().Reset();                        SceneManager.LoadScene("Title"); });
        }
    }

    public class AdvCommandDebugLog : Utage.AdvCommand
    {
        string log;

        public AdvCommandDebugLog(StringGridRow row)
            : base(row)
        {
            // The Text column is read once, when the command is parsed, and DoCommand only logs
            // it.
            this.log = this.ParseCell<string>(AdvColumnName.Text);
        }

        public override void DoCommand(AdvEngine engine)
        {
            UnityEngine.Debug.Log(log);
        }
    }
}
