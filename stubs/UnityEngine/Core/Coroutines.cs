// Unity engine stand-in: coroutines and their yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float Seconds; public WaitForSeconds(float seconds) { Seconds = seconds; } }
    public sealed class WaitForSecondsRealtime : YieldInstruction { internal float Seconds; public WaitForSecondsRealtime(float time) { Seconds = time; } }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator Routine;
        internal bool Done;
        double _scaledDue = double.MinValue, _realDue = double.MinValue;
        int _frame;
        Coroutine _waitFor;
        IEnumerator _nested;

        internal Coroutine(IEnumerator routine) { Routine = routine; }

        internal bool Ready
        {
            get
            {
                if (Done) return false;
                if (_waitFor != null && !_waitFor.Done) return false;
                return Time.frameCount > _frame && Time.time >= _scaledDue && Time.realtimeSinceStartup >= _realDue;
            }
        }

        internal void Advance()
        {
            _frame = Time.frameCount;
            _waitFor = null;
            if (_nested != null)
            {
                if (_nested.MoveNext()) { Wait(_nested.Current); return; }
                _nested = null;
            }
            if (!Routine.MoveNext()) { Done = true; return; }
            var y = Routine.Current;
            if (y is IEnumerator) { _nested = (IEnumerator)y; Advance(); return; }
            Wait(y);
        }

        void Wait(object y)
        {
            // WaitForSecondsRealtime counts only the seconds passed to Engine.Step, not wall-clock
            // time as in Unity, so such a wait never elapses between steps.
            if (y is WaitForSeconds) _scaledDue = Time.time + ((WaitForSeconds)y).Seconds;
            else if (y is WaitForSecondsRealtime) _realDue = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).Seconds;
            else if (y is Coroutine) _waitFor = (Coroutine)y;
        }
    }
}
