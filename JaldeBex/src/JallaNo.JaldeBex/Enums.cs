/*
 * Enumerations for animation source, image format, data encoding, compression, map orientation and
 * tile render order; each member takes its declaration index, e.g. png is 1.
 */
namespace JallaNo.JaldeBex
{
    public enum AnimationTypes
    {
        Texture,
        SpriteFrame
    }

    public enum FormatTypes
    {
        none,
        png,
        gif,
        jpg,
        bmp
    }

    public enum EncodingType
    {
        None,
        Base64,
        CSV
    }

    public enum CompressionType
    {
        gzip,
        zlib
    }

    public enum OrientationType
    {
        orthogonal,
        isometric,
        staggered
    }

    public enum RenderOrderTypes
    {
        RightDown,
        RightUp,
        LeftDown,
        LeftUp
    }
}
