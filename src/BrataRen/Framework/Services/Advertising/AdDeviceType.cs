/*
 * The two device kinds an ad can be aimed at.
 */
namespace BrataRen.Framework.Services.Advertising
{
    public enum AdDeviceType
    {
        PHONE,
        TABLET
    }
}
