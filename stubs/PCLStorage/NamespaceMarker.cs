// Stand-in for PCLStorage: the app only imports the namespace (`using PCLStorage;`) and uses no
// member. A namespace with no type does not exist for a referencing assembly (CS0246), so this
// one internal type gives it existence without adding any public name.
namespace PCLStorage
{
    /// <summary>
    /// Makes the PCLStorage namespace visible to assemblies that import it.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
