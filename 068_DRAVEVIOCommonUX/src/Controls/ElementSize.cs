/*
 * Size classes; Button's SizeClass defaults to Small.
 */
namespace DRAVEVIO.CommonUX.Controls
{
    public enum ElementSize { Small = 16, Medium = 24, Large = 32 }
}
