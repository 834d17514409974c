// Stand-in for Unity's MonoBehaviour (UnityEngine): a script; the engine sends it Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, and runs its coroutines (see Engine).
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null);
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this && c.routine == routine)) c.done = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this && c.method == methodName)) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }
    }
}
