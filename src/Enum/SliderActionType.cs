/*
 * Actions for a slider item, numbered from 0 in the order listed.
 */
namespace CaldaTec.Enum
{
    public enum SliderActionType
    {
        OpenBaseOnTarget,
        OpenSite,
        OpenInstagram,
        OpenTelegram,
        OpenPlayer,
        SingeProductStore,
        OpenWebViewPage
    }
}
