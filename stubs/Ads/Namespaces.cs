// Stand-in for UnityEngine.Advertisements and UnityEngine.Analytics: files import them but use nothing.
namespace UnityEngine.Advertisements { }

namespace UnityEngine.Analytics { }
