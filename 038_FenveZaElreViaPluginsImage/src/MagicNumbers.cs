namespace FenveZa.Elrevia.Plugins.Image
{
    /// <summary>
    /// Holds fixed marker values used when composing or reading an image; changing one breaks
    /// images already written with it.
    /// </summary>
    public class MagicNumbers
    {
        //Referred to as the "SourceCode" magic number in code 
        public const int SourceCode = 413512901;
    }
}
