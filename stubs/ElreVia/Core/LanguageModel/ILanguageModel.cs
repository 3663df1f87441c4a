// Stand-in for the host platform: a language model a plug-in builds: its POUs and their methods.
using System;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModel
    {
        /// <summary>Adds a POU: its declaration (interface) and implementation; the build's messages of it go to the message object.</summary>
        void AddPou(Guid pouGuid, Guid messageGuid, string stName, string stInterface, IStatement implementation);

        /// <summary>Adds a method of the POU.</summary>
        void AddMethod(Guid methodGuid, Guid pouGuid, string stName, string stInterface, IStatement implementation);

        /// <summary>The model as the host's language-model XML.</summary>
        string ToXml();
    }
}
