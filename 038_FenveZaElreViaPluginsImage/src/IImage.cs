using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.Image
{
    /// <summary>
    /// Whether the device may upload the image back again; the reader carries the same flag.
    /// </summary>
    public enum ImageFlags
    {
        Readable,
        NotReadable,
        // Other names that 016's boot-image generator uses (user-program protection).
        NoProtection = Readable,
        Protected = NotReadable
    }

    /// <summary>
    /// Represents the contents of an image
    /// </summary>
    public interface IImageObject
    {
        /// <summary>
        /// The composed image bytes, which must not exceed MaximumImageSize.
        /// </summary>
        byte[] Image { get; set; }

        int MaximumImageSize { get; set; }

        // Custom Menus
        IEnumerable<IMenuObject> CustomMenus { get; }
        /// <summary>
        /// Custom menus are looked up by both number and mode, so one number can exist separately
        /// in different modes.
        /// </summary>
        IMenuObject GetCustomMenu(int number, ushort mode);
        void RemoveCustomMenu(int number, ushort mode);
        void RemoveCustomMenu(IMenuObject customMenu);
        IMenuObject NewCustomMenu(int number, MenuType type, MenuSubType subType, IEnumerable<ushort> modes);
        /// <summary>
        /// Size in bytes of the composed custom menu data, which counts toward the overall image
        /// size.
        /// </summary>
        int CustomMenuCodeSize { get; }
        

        // Program
        byte[] Program { get; set; }

        // Program Information
        IEnumerable<IProgramInformation> ProgramInformationStrings { get; }
        /// <summary>
        /// Each string id is treated as a key, so there is at most one string per id.
        /// </summary>
        IProgramInformation GetProgramInformationString(ProgramInformationStringId stringId);
        void RemoveProgramInformationString(ProgramInformationStringId stringId);
        void RemoveProgramInformationString(IProgramInformation programInformationString);
        IProgramInformation NewProgramInformationString(ProgramInformationStringId stringId, string text);
        void RemoveAllProgramInformationStrings();

        /// <summary>
        /// Period of the timed task run by the program; its units are not set by this interface.
        /// </summary>
        int TimedTaskPeriod { get; set; }

        // Fast Access Definitions
        IEnumerable<IFastAccessParameterDefinition> FastAccessParameterDefinitions { get; }
        IFastAccessParameterDefinition GetFastAccessParameterDefinition(int index);
        void RemoveFastAccessParameterDefinition(int index);
        void RemoveFastAccessParameterDefinition(IFastAccessParameterDefinition fastAccessParameterDefinition);
        /// <summary>
        /// Returns an int, used as the index for later get and remove calls.
        /// </summary>
        int AddFastAccessParameterDefinition(IFastAccessParameterDefinition fastAccessParameterDefinition);

        ImageFlags ImageFlags { get; set; }

        //Source Code
        byte[] SourceCodeData { get; }
        /// <summary>
        /// Returns false when the source code cannot be added.
        /// </summary>
        bool AddSourceCode(byte[] data);
        /// <summary>
        /// Looks up a component offset by name, using the same keys as ComposedImageComponents.
        /// </summary>
        int GetOffsetTo(string itemName);

        /// <summary>
        /// Identifier stored with the program in the image.
        /// </summary>
        uint ProgramID { get; set; }

        /// <summary>
        /// Gets the number of bytes in the image header. Note that this is after
        /// compilation and therefore a constant.
        /// </summary>
        int ImageHeaderSize { get; }

        /// <summary>
        /// Get the SourceCode and Composite dictionary 
        /// </summary>
        /// <exception cref="System.InvalidOperationException">SourceCode not initialized</exception>
        /// <returns>A dictionary that contains the names and positions of the
        /// whole array objects within the composed image. Keys:
        /// System, Program, CustomMenu, CustomStrings, SourceCode and Overall.</returns>
        Dictionary<string, int> ComposedImageComponents { get; }
    }


    /// <summary>
    /// Operations for an ImageObject Reader
    /// </summary>
    public interface IImageObjectReader
    {
        // Properties
        /// <summary>
        /// Have we made a call to Load and has it worked?
        /// </summary>
        bool IsLoaded { get; }
        /// <summary>
        /// Has sourcecode been read into the image?  
        /// </summary>
        bool HasSourcecode { get; }
        /// <summary>
        /// Read from the uploaded image, showing whether it may be uploaded again.
        /// </summary>
        ImageFlags ImageFlags { get; set; }

        /// <summary>
        /// Read the uploaded image.
        /// </summary>
        /// <param name="rawUploadedData">The complete uploaded image, including error correction data</param>
        void Load(byte[] rawUploadedData);

        // Customisable Menus
        IEnumerable<IMenuObject> CustomMenus { get; }

        // Program Information
        IEnumerable<IProgramInformation> ProgramInformationStrings { get; }


        /// <summary>
        /// The user program section taken from the uploaded image.
        /// </summary>
        byte[] Program { get; set; }

        // Source Code
        byte[] SourceCodeData { get; }
    }
}
