/*
 * Combines any number of slow-downs: Time.timeScale becomes the smallest Scale among the active
 * limits, never above 1, and it is recomputed on each Add or Remove.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DZTimeScale
{
    public static class TimeScaleManager
    {
        private static List<TimeScaleLimit> _limits = new List<TimeScaleLimit>();

        public static void Add(TimeScaleLimit limit)
        {
            if (limit == null)
                return;
            _limits.Add(limit);
            Apply();
        }

        public static void Remove(TimeScaleLimit limit)
        {
            if (limit == null)
                return;
            // List.Remove drops one reference, so a limit added twice must be removed twice to
            // lose its effect.
            _limits.Remove(limit);
            Apply();
        }

        private static void Apply()
        {
            float scale = 1f;
            foreach (var limit in _limits)
                scale = Mathf.Min(scale, limit.Scale);
            Time.timeScale = scale;
        }
    }
}
