/*
 * Handles the pause menu's exit button. Outside a generated battle it goes straight to the main
 * menu, and in story battles it logs an analytics event and leaves. In other battles it swaps two
 * configured sets of UI objects instead of leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GamePauseMenuBtn : MonoBehaviour, IPointerUpHandler
{
    [SerializeField]
    private GameObject[] _hideElements = new GameObject[0];

    [SerializeField]
    private GameObject[] _showElements = new GameObject[0];

    public void OnPointerUp(PointerEventData eventData)
    {
        // GameProgress above zero marks a story battle; zero or less takes the deathmatch path.
        if (BattleGenerator.StaticBattleGenerator.CurrentBattleParams == null)
            SceneSwitcher.SwitchScene(Scene.MainMenu);
            
        else if (BattleGenerator.StaticBattleGenerator.CurrentBattleParams.ResultHandler.GameProgress > 0)
            OnUpStoryLogic();
        else
            OnUpDeathMatchLogic();
    }

    private void OnUpStoryLogic()
    {
        // The event is numbered as current progress plus one.
        var eventName = "Menu_Story_" + (GameData.GetGameData().CurrentProgress + 1);
        MediatorUnityAnalytics.SendEvent(eventName, AnalyticEventOnBtnUp.dictionryForAnalityc);

        SceneSwitcher.SwitchScene(Scene.MainMenu);
    }

    private void OnUpDeathMatchLogic()
    {
        foreach (var item in _hideElements)
            item.SetActive(false);
        
        foreach (var item in _showElements)
            item.SetActive(true);
    }
}
