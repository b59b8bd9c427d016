/*
 * Selects which repository, class or subclass, items are loaded from.
 */
namespace CaldaTec.Struct
{
    public enum LoadItem
    {
        FromClassRepo,
        FromSubClassRepo
    }
}
