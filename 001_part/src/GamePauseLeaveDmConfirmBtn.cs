/*
 * Confirms leaving a deathmatch from the pause menu. The player loses the current bet, gold is
 * floored at zero and saved, an analytics event named after the battle's difficulty is sent, and
 * the main menu loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using BattleGenerator;

public class GamePauseLeaveDmConfirmBtn : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        GameData.GetGameData().CurrentGold -= DeathMatchSettings.CurrentBet;
        // Floors gold at zero, which may raise OnGoldChanged a second time.
        if(GameData.GetGameData().CurrentGold < 0)
            GameData.GetGameData().CurrentGold = 0;
        
        GameData.GetGameData().Save();

        var AnalitykDM_Difficulty = "Menu_DM_low";
        // Difficulty 1 to 3 picks the event name; any other value keeps the low name.
        switch (StaticBattleGenerator.CurrentBattleParams.ResultHandler.Difficulty)
        {
            case 1            : AnalitykDM_Difficulty = "Menu_DM_low"; break;
            case 2            : AnalitykDM_Difficulty = "Menu_DM_medium"; break;
            case 3            : AnalitykDM_Difficulty = "Menu_DM_high"; break;
            default            : break;
        }
        MediatorUnityAnalytics.SendEvent(AnalitykDM_Difficulty, AnalyticEventOnBtnUp.dictionryForAnalityc);
        
        SceneSwitcher.SwitchScene(Scene.MainMenu);
    }
}
