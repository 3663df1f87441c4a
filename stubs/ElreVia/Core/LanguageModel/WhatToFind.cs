// Stand-in for the host platform: what a lookup at a source position finds.
namespace _3S.ElreVia.Core.LanguageModel
{
    public enum WhatToFind
    {
        /// <summary>The expression the user wrote at the position.</summary>
        BenutzerVariable,
        /// <summary>The statement that starts at the position (where the program runs through).</summary>
        ControlFlow,
        /// <summary>The outermost expression around the position.</summary>
        TopMostExpression,
    }
}
