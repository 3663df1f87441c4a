using System;

namespace FenveZa.Elrevia.Plugins.Image
{
    public enum ProgramInformationStringId
    {
        /// <summary>
        /// Ids begin at 1 and the values that follow rise by one, so inserting or reordering
        /// entries changes what is stored.
        /// </summary>
        Title = 1,
        Version,
        Author,
        Company,
        ModifiedDate,
        ProjectName,
        IdeNameAndVersion,
        // Other names that 016's boot-image generator uses.
        ProjectTitle = Title,
        CompanyName = Company,
        CompilationDate = ModifiedDate,
        FileName = ProjectName,
        ProfileName = IdeNameAndVersion,
    }

    /// <summary>
    /// Represents an individual program information string
    /// </summary>
    public interface IProgramInformation
    {
        /// <summary>
        /// How we are storing this information e.g. Title, Version, Author
        /// </summary>
        ProgramInformationStringId StringId { get; set; }
        /// <summary>
        /// The actual string e.g. De-iced flukes, 5.6.1.
        /// </summary>
        String String { get; set; }
    }
}
