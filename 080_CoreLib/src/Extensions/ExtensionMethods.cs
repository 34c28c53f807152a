/*
 * Packs typed parameter values into a raw 32-bit word and unpacks them again by reinterpreting
 * bytes with BitConverter. It also measures text drawn at 14 pt Segoe UI using the DPI of a
 * visual, and builds an address string for a parameter view model. ConvertToUInt packs a value
 * according to its native type, and ConvertValue unpacks a uint back to that type. The measuring
 * helpers get their DPI from GetPixelsPerDip, which moves the call onto the application dispatcher
 * thread when it is made from another thread.
 */
using Core.Lib.Interface;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace Core.Lib.Extensions
{
    public static class ExtensionMethods
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int[] ConvertToIntArray(this object value)
        {
            // Result stays null for any input that is not a uint[] or ushort[], including int[]
            // and null.
            int[] result = null;

            if (value is uint[] uintItems)
            {
                result = new int[uintItems.Length];

                int i = 0;
                foreach (uint item in uintItems)
                {
                    // In an unchecked context, values above int.MaxValue wrap, so 4294967295
                    // becomes -1.
                    result[i++] = (int)item;
                }
            }

            if (value is ushort[] ushortItems)
            {
                result = new int[ushortItems.Length];

                int i = 0;
                foreach (ushort item in ushortItems)
                {
                    result[i++] = item;
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uint ConvertToUInt(this object value, ParameterNativeDataType type)
        {
            // Convert.ToInt32 and Convert.ToUInt32 round a double to the nearest integer, with
            // halves going to even (2.5 gives 2), and throw when it is out of range. Packing -1.0
            // as Int32 gives 4294967295, and packing 1.0 as Float gives the single's bit pattern
            // 1065353216. A double with any other type falls through to the general conversion.
            if (value is double)
            {
                if (type == ParameterNativeDataType.Int32 || type == ParameterNativeDataType.Int16)
                    return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToInt32(value)), 0);

                if (type == ParameterNativeDataType.UInt32 || type == ParameterNativeDataType.UInt16)
                    return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToUInt32(value)), 0);

                if (type == ParameterNativeDataType.Float)
                    return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToSingle(value)), 0);
            }

            // A boxed int is reinterpreted bit for bit rather than converted, so -1 gives
            // 4294967295 instead of an OverflowException. A null value throws here on GetType.
            if (value.GetType() == typeof(int))
                return BitConverter.ToUInt32(BitConverter.GetBytes(Convert.ToInt32(value)), 0);

            // Other types go through Convert.ToUInt32, which throws for negative or too large
            // values.
            return Convert.ToUInt32(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ConvertValue(this uint value, ParameterNativeDataType type)
        {
            if (type == ParameterNativeDataType.Float)
                return value.ConvertToSingle();

            if (type == ParameterNativeDataType.Int32)
                return value.ConvertToInt();

            // GetBytes follows machine byte order, and ToInt16 reads the first two bytes, which
            // are the low 16 bits on little-endian machines; for example, 0x0000FFFF gives -1.
            if (type == ParameterNativeDataType.Int16)
                return BitConverter.ToInt16(BitConverter.GetBytes(value), 0);

            if (type == ParameterNativeDataType.UInt16)
                return BitConverter.ToUInt16(BitConverter.GetBytes(value), 0);

            // UInt32 and any unlisted type come back as the unchanged uint.
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static byte[] ToByteArray(this uint a) => BitConverter.GetBytes(a);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ConvertToInt(this uint value)
        {
            // Reinterprets the bits, so 0x80000000 gives int.MinValue.
            return BitConverter.ToInt32(value.ToByteArray(), 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float ConvertToSingle(this uint value)
        {
            return BitConverter.ToSingle(value.ToByteArray(), 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetPixelsPerDip()
        {
            return GetPixelsPerDip(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetPixelsPerDip(this Visual visual)
        {
            double pixelsPerDip;

            try
            {
                // Off the UI thread, the method calls itself synchronously through the dispatcher,
                // so the visual is only read on its own thread.
                if (Application.Current.Dispatcher.CheckAccess())
                {
                    // With no visual, the main window's DPI is used; with no main window either,
                    // the scale is 1.
                    if (visual == null)
                        visual = Application.Current.MainWindow;

                    if (visual != null)
                    {
                        var dpi = VisualTreeHelper.GetDpi(visual);
                        pixelsPerDip = dpi.PixelsPerDip;
                    }
                    else
                    {
                        pixelsPerDip = 1;
                    }
                }
                else
                {
                    pixelsPerDip = Application.Current.Dispatcher.Invoke(() => GetPixelsPerDip(visual));
                }
            }
            catch
            {
                // Any failure, such as Application.Current being null outside a WPF application,
                // falls back to a scale of 1.
                pixelsPerDip = 1;
            }

            return pixelsPerDip;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetStringDrawingSize(this string text, out double width, out double height)
        {
            // Passes a null visual, so the DPI comes from the main window.
            GetStringDrawingSize(null, text, out width, out height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetStringDrawingSize(this Visual visual, string text, out double width, out double height)
        {
            const int extraSizeF = 50;

            var formattedText = new FormattedText(
                    text,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"),
                    14,
                    Brushes.Black,
                    visual.GetPixelsPerDip()
                );

            // Adds fixed padding of 50 to the width and 130 to the height; the Raw variant returns
            // the unpadded size.
            width = formattedText.Width + extraSizeF;
            height = formattedText.Height + 130F;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetStringDrawingSizeRaw(this Visual visual, string text, out double width, out double height)
        {
            var formattedText = new FormattedText(
                    text,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface("Segoe UI"),
                    14,
                    Brushes.Black,
                    visual.GetPixelsPerDip()
                );

            width = formattedText.Width;
            height = formattedText.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string OpcAddress(this Core.Lib.BaseClass.ParameterViewModel model, string type = "")
        {
            // Returns an empty string when the model, its parent source or DriveProperties is
            // null. A parent source that does not implement IDriveParameterSource throws on the
            // cast. For example, Address "A", type "X", Group 3 and Index 7 give "AX/3/7".
            if (model != null && model.ParentParameterSource != null && ((IDriveParameterSource)model.ParentParameterSource).DriveProperties != null)
                return $"{((IDriveParameterSource)model.ParentParameterSource).DriveProperties.Address}{type}/{model.Group}/{model.Index}";
            return string.Empty;
        }
    }
}
