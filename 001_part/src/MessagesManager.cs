/*
 * Builds a dialog by instantiating the prefab and filling its labels, then answers once through
 * the optional callback and destroys itself. The short ShowDialog overload hides the cancel
 * button, uses the localized "confirm" label and passes no callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Диалог сообщения (Resources/Prefabs/UI/MessageDialog); кнопки вызывают Confirm/Cancel.
public class MessagesManager : MonoBehaviour
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private Text _confirmText;
    [SerializeField]
    private Text _cancelText;
    [SerializeField]
    private GameObject _cancelButton;

    private Action<bool> _onAnswer;

    public static void ShowDialog(string title, string text)
    {
        var dialog = Create(title, text, XLocalization.Get("confirm"), null);
        dialog._cancelButton.SetActive(false);
    }

    public static void ShowDialog(string title, string text, string confirm, string cancel, Action<bool> onAnswer)
    {
        var dialog = Create(title, text, confirm, onAnswer);
        dialog._cancelText.text = cancel;
    }

    private static MessagesManager Create(string title, string text, string confirm, Action<bool> onAnswer)
    {
        var dialog = Instantiate(Resources.Load<MessagesManager>("Prefabs/UI/MessageDialog"));
        dialog._title.text = title;
        dialog._text.text = text;
        dialog._confirmText.text = confirm;
        dialog._onAnswer = onAnswer;
        return dialog;
    }

    public void Confirm()
    {
        Answer(true);
    }

    public void Cancel()
    {
        Answer(false);
    }

    private void Answer(bool agreed)
    {
        // The callback is taken and cleared before Destroy. A second press before the deferred
        // Destroy completes therefore finds nothing to call, and the first answer still reaches
        // the caller while the object is being removed.
        var onAnswer = _onAnswer;
        _onAnswer = null;
        Destroy(gameObject);
        onAnswer?.Invoke(agreed);
    }
}
