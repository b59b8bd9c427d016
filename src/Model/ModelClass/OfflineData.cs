/*
 * A class with no members, so an instance carries no data.
 */
namespace CaldaTec.Model.ModelClass
{
    public class OfflineData
    {
    }
}
