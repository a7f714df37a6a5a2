// Stand-in for the Unity engine (UnityEngine.Assertions): headless; not the engine itself. src only imports the namespace.
namespace UnityEngine.Assertions
{
}
