namespace CyraLor.classes
{
    /// <summary>
    /// Pad kinds as the ink capture asks for them. IPEN is the pen tablet or mouse pad
    /// (BAMBOO_MOUSE, also the default), the one InkForm captures from.
    /// </summary>
    public static class PadType
    {
        public const PAD_TYPE IPEN = PAD_TYPE.BAMBOO_MOUSE;
    }
}
