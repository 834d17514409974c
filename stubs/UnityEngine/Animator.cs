// Stand-in for Unity's Animator (UnityEngine): no animation; keeps the last value set for each parameter
// (a trigger as true).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetTrigger(string name) { values[name] = true; }
        public void SetInteger(string name, int value) { values[name] = value; }
    }
}
