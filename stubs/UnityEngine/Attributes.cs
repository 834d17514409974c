// Stand-in for Unity's inspector attributes (UnityEngine): SerializeField marks a private field the
// engine treats as serialized (copied by Instantiate, filled on placeholders); HideInInspector changes nothing.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
