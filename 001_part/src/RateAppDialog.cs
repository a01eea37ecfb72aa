/*
 * Rating prompt that logs its opening, its closing and the chosen mark as analytics events tagged
 * with the current story progress. Rating opens the store page and stores AppRated, so
 * GameEndController won't show the dialog again. Both rating and closing remove the dialog's
 * parent object.
 */
using UnityEngine;
using UnityEngine.UI;


public class RateAppDialog : MonoBehaviour
{
    public GameObject LayoutStars;
    public Sprite StarActive;
    public Sprite StarInctive;

    private void Start()
    {
        var eventName = "Rating_Open_Story_" + GameData.GetGameData().CurrentProgress;
        MediatorUnityAnalytics.SendEvent(eventName, AnalyticEventOnBtnUp.dictionryForAnalityc);
    }

    public void Rate(int rating)
    {
        var eventName = "Rating_Story_" + GameData.GetGameData().CurrentProgress + "_Mark_" + rating;
        MediatorUnityAnalytics.SendEvent(eventName, AnalyticEventOnBtnUp.dictionryForAnalityc);

        Application.OpenURL("market://details?id=com.lornemex.GWF");

        Preview(rating);

        // Checked by GameEndController.ShowRateAppIfNeeded.
        PlayerPrefs.SetInt("AppRated", 1);

        Destroy(transform.parent.gameObject);
    }

    public void Preview(int rating)
    {
        // Example: rating 3 over five star children gives the first three the active sprite and
        // the last two the inactive one.
        foreach (Transform child in LayoutStars.transform)
        {
            if (rating-- > 0)
                child.GetComponent<Image>().sprite = StarActive;
            else
                child.GetComponent<Image>().sprite = StarInctive;
        }
    }

    public void Close()
    {
        var eventName = "Rating_Close_Story_" + GameData.GetGameData().CurrentProgress;
        MediatorUnityAnalytics.SendEvent(eventName, AnalyticEventOnBtnUp.dictionryForAnalityc);

        Destroy(transform.parent.gameObject);
    }
}
