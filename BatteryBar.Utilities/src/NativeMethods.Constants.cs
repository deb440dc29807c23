/// <summary>
/// The rest of NativeMethods: the AnimateWindow flags and the Win32 error codes the power plan
/// enumeration checks.
/// </summary>
internal static partial class NativeMethods {

    internal const uint ERROR_MORE_DATA = 234;

    internal const uint ERROR_NO_MORE_ITEMS = 259;

    [System.Flags]
    internal enum AnimateFlags {
        Roll = 0x0000,
        HorizontalPositive = 0x00001,
        HorizontalNegative = 0x00002,
        VerticalPositive = 0x00004,
        VerticalNegative = 0x00008,
        Center = 0x00010,
        Hide = 0x10000,
        Activate = 0x20000,
        Slide = 0x40000,
        Blend = 0x80000,
        Mask = 0xfffff
    }
}
