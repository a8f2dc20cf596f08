// Stand-in for Unity's UnityEngine.Resources (FindObjectsOfTypeAll only): every live object of a type,
// inactive ones included.
namespace UnityEngine
{
    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
    }
}
