/*
 * Where on the screen a banner sits: top or bottom edge.
 */
namespace BrataRen.Framework.Services.Advertising
{
    public enum BannerPosition
    {
        TOP,
        BOTTOM
    }
}
