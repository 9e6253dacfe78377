// Stand-in for UnityScript's runtime library (UnityScript.Lang): the scripts only import the
// namespace, so it holds nothing they use.
namespace UnityScript.Lang
{
    internal static class Placeholder
    {
    }
}
