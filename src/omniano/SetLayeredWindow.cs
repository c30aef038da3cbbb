/*
 * Gives managed types for building a Win32 BLENDFUNCTION: a byte struct and the named byte values
 * for its fields.
 */
namespace Omniano
{
    /// <summary>
    /// Field order and byte size follow the native BLENDFUNCTION layout, so they must not be
    /// reordered or widened.
    /// </summary>
    public struct BlendFunction
    {
        public byte BlendOp;
        public byte BlendFlags;
        public byte SourceConstantAlpha;
        public byte AlphaFormat;
    }
    public enum BlendOperation : byte
    {
        AC_SRC_OVER = 0x00
    }
    public enum AlphaFormat : byte
    {
        AC_SRC_ALPHA = 0x01 /* 32-bit ARGB format. */
    }
    public enum SourceConstantAlpha : byte
    {
        Transparent = 0,
        Opaque = 255
    }
    public enum BlendFlags : byte
    {
        Zero = 0x00
    }
}
