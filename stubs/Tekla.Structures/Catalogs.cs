// Stand-in for Tekla Structures (its Open API), not a CAD system: the catalogs namespace the code imports (nothing of it is used).
namespace Tekla.Structures.Catalogs
{
    internal static class Catalog
    {
    }
}
