/*
 * The two theme choices, Light and Dark.
 */
namespace DRAVEVIO.CommonUX
{
    public enum Theme
    {
        Light,
        Dark
    }
}
