using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// A struct of values derived from a build on DUP or Drive Application
    /// </summary>
    [TypeGuid("{CB1039CC-66AD-4EF9-B6E0-96C5940EE6E7}")]
    public struct DupExeCodeInfo : IDupExeCodeInfo
    {
        /// <summary>
        /// Gets the name of the Cyclic POU, or null if it doesn't exist.
        /// </summary>
        public string CyclicPouName
        {
            // A struct with internal setters: only this assembly fills it, and a default instance
            // has null strings and collections and zero sizes.
            get;
            internal set;
        }

        /// <summary>
        /// Gets the size of the code
        /// </summary>
        public Int32 CodeSize
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets a list of pairs, with POU names as keys, and their compiled sizes as values.
        /// Note that the list isn't in alphabetical order.
        /// </summary>
        public List<KeyValuePair<string, Int32>> CompiledPous
        {
            get;
            // Null in a default instance; callers must check for null before enumerating.
            internal set; 
        }

        /// <summary>
        /// Gets the size of CustomMenuData, 
        /// which is code-size for code referenced by CustomMenu Introspection.
        /// </summary>
        public Int32 CustomMenuDataSize
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the size of data memory
        /// </summary>
        public Int32 DataSize
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the name of the IdleTask POU, or null if it doesn't exist.
        /// </summary>
        public string FreewheelingPouName
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the sizes of the images that aren't DUP or Drive App image
        /// </summary>
        public Dictionary<string, int> ImageComponentSizes
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the maximum size any components of the image
        /// </summary>
        public Int32 MaximumImageSize
        {
            get;
            internal set;
        }

        /// <summary>
        /// Gets the RuntimeSize, or -1 if this was a DupFile or the size of the DC build.
        /// It is the code size of the 'redundant interpreter' aka 'footer code' aka 'Runtime'.
        /// </summary>
        public Int32 RuntimeSize
        {
            // -1 means there was no separate runtime build, as for a DUP file.
            get;
            internal set;
        }

        /// <summary>
        /// Gets a value indicating whether the build was successful
        /// </summary>
        public bool SuccessfulBuild
        {
            // False in a default-constructed value, so an unset result reads as a failed build.
            get;
            internal set; 
        }
    }
}
