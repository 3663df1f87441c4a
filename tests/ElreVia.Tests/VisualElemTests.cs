using System;
using System.Collections;
using System.Drawing;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>The visual element model (070) as the host joins it.</summary>
    [Collection("Host")]
    public class VisualElemTests
    {
        [Fact]
        public void AStoredFontKeepsItsNamedColourBeforeItsExplicitOne()
        {
            var factory = (INamedStyleElementFactory)ComponentManager.Singleton.CreateInstance(new Guid("5301F5EF-C052-42E0-B633-19A8F5B09064"));
            INamedStyleColor color = factory.CreateColorInstance(Color.Red, "Alarm-Color");
            var font = (FontDescription)factory.CreateFontInstance("Font-Title", "Verdana", 16, FontStyle.Bold, color);
            XElement stored = ObjectArchive.Write("Object", font);
            var read = (NamedStyleFont)ObjectArchive.Read(stored);
            Assert.Equal("Font-Title", read.CanonicalName);
            Assert.Equal("Verdana", read.Name);
            Assert.Equal("Alarm-Color", ((INamedStyleColor)read.Color).CanonicalName);
            Assert.Equal(Color.Red.ToArgb(), ((INamedStyleColor)read.Color).OriginalColor.ToArgb());
            // An explicit colour replaces the named one.
            read.SetColor(Color.Blue);
            Assert.Equal(Color.Blue, read.Color);
            Assert.Throws<ArgumentNullException>(() => factory.CreateFontInstance(null, "Verdana", 16, FontStyle.Bold, color));
        }

        [Fact]
        public void TheHashtableFindsKeysWhateverTheirCase()
        {
            var table = (Hashtable)ComponentManager.Singleton.CreateInstance(new Guid("02A85E84-EF2D-46FC-93F2-ACB0BBFF3EDA"));
            table.Add("Motor", 1);
            var copy = (Hashtable)table.Clone();
            Assert.Equal(1, copy["MOTOR"]);
            Assert.Throws<ArgumentException>(() => copy.Add("motor", 2));
        }

        [Fact]
        public void LibraryIdentifiersArePrefixedFromCompilerVersion3_2_1_20()
        {
            // A project is open (the alarm configuration's listener follows the change in it).
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                Run.Run("new-project", "Visu");
            Version before = SystemInstances.CompilerVersionMgr.CompilerVersion;
            int changes = 0;
            EventHandler counter = (s, e) => changes++;
            try
            {
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 2, 1, 0), out _);
                ILibraryIdentifiers flat = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Assert.Equal("IDialogManager", flat.IDialogManager);
                // Clients hear of a change of the set once, not of each call.
                LibraryIdentifiersFactory.LibraryIdentifersChanged += counter;
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 2, 1, 20), out _);
                ILibraryIdentifiers prefixed = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Assert.Equal("VisuElems.IDialogManager", prefixed.IDialogManager);
                Assert.Equal("VisuElems.VISU_ITC_TAG_READ_RECIPE", prefixed.InputTagIdentifiers.ReadRecipe);
                LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Assert.Equal(1, changes);
            }
            finally
            {
                LibraryIdentifiersFactory.LibraryIdentifersChanged -= counter;
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(before, out _);
            }
        }
    }
}
