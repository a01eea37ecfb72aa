using System.Collections.Generic;
using UnityEngine;

public class AnalyticEventOnBtnUp : MonoBehaviour
{
    // Общие данные, отправляемые с событиями кнопок.
    public static Dictionary<string, object> dictionryForAnalityc = new Dictionary<string, object>();
}
