// Stand-in for Unity: the UnityScript runtime's namespaces, which the scripts import; nothing in them is called.
namespace UnityScript { internal static class Namespace { } }
namespace UnityScript.Lang { internal static class Namespace { } }
