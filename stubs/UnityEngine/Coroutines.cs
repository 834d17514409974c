// Stand-in for Unity's coroutine types (UnityEngine): the yield instructions, Coroutine and
// AsyncOperation (a scene load that completes over the next frames). Engine runs them.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;   // the one StartCoroutine got
        internal string method;         // when started by name
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;           // what it yielded last
        internal double until;          // for WaitForSeconds(Realtime)
        internal int frame;             // frame of its last step
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal bool additive, async;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public int priority { get; set; }
    }
}
