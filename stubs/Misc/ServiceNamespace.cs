// Stand-in for the `Service` namespace that src/TaskReward.cs imports and takes nothing from
// (a namespace needs a type to be seen from another assembly).
namespace Service
{
    internal static class NamespaceMarker { }
}
