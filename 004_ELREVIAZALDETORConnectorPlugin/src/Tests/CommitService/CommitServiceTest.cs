/*
 * Base class for commit-service tests: it fixes their categories, keeps a strict UTF-8 encoding
 * and compares two streams byte by byte. The abstract test classes below each add only a title and
 * the standalone marker interface. Derived tests can call CompareStreams to check stored content
 * against expected content; it reads both streams in matching fixed-size chunks and stops at the
 * first difference in length or content.
 */
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers;
using System;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.TestManager.AutomationPlatform;
using System.Linq;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Compare;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.CommitService
{
    public abstract class AbstractCommitServiceTest : AbstractTestBase
    {
        /// <summary>
        /// One shared array, so every instance and every read returns the same category list.
        /// </summary>
        private static readonly string[] s_categories = { "CommitService", "Commit" };
        public override IEnumerable<string> Categories => s_categories;

        /// <summary>
        /// No byte-order mark, and invalid bytes throw instead of being silently replaced.
        /// </summary>
        protected static readonly System.Text.Encoding UTF8WithoutBOM =
        new System.Text.UTF8Encoding(false, throwOnInvalidBytes: true);

        /// <summary>
        /// Returns true only when both streams hold exactly the same bytes from their start, or
        /// from their current position if they cannot seek.
        /// </summary>
        protected bool CompareStreams(Stream stream1, Stream stream2)
        {
            // Rewinding lets a stream that was just written be compared from its first byte; a
            // non-seekable stream is read from wherever it currently is.
            if (stream1.CanSeek) stream1.Position = 0;
            if (stream2.CanSeek) stream2.Position = 0;
            // leaveOpen is true, so disposing the readers leaves the caller's streams open.
            // ReadBytes ignores the encoding.
            using var reader1 = new BinaryReader(stream1, UTF8WithoutBOM, true);
            using var reader2 = new BinaryReader(stream2, UTF8WithoutBOM, true);
            byte[] buffer1, buffer2;
            do
            {
                // ReadBytes returns fewer than 4096 bytes only at the end of the stream, so chunks
                // from the two streams line up as long as they are equal.
                buffer1 = reader1.ReadBytes(4096);
                buffer2 = reader2.ReadBytes(4096);
                // A length mismatch means the streams end at different points; for example, 5000
                // bytes against 4096 gives chunks of 4096 and 4096, then 904 and 0, which returns
                // false.
                if (buffer1.Length != buffer2.Length) return false;
                // Both streams ended at the same time and every earlier chunk matched, so the
                // streams are equal; two empty streams return true on the first pass.
                if (buffer1.Length == 0) return true;
            }
            while (buffer1.SequenceEqual(buffer2));

            // Reached only when two chunks of the same length differ in content.
            return false;
        }
    }

    public abstract class OnlyCreateCommitTest : AbstractCommitServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "OnlyCreateCommitTest";
    }
    public abstract class AnotherCreateCommitMustFailTest : AbstractCommitServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "AnotherCreateCommitMustFailTest";
    }
    public abstract class CancelCommitWitoutAnyUpdateTest : AbstractCommitServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "CancelCommitWitoutAnyUpdateTest";
    }
    public abstract class ApplyCommitWithoutAnyChangesTest : AbstractCommitServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "ApplyCommitWithoutAnyChangesTest";
    }
    public abstract class AddDefaultObjectsAndApplyCommitTest : AbstractCommitServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "AddDefaultObjectsAndApplyCommitTest";
    }
    public abstract class AddDefaultObjectsAndCancelCommitTest : AbstractCommitServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "AddDefaultObjectsAndCancelCommitTest";
    }
    public abstract class TwoCompleteCommitsTest : AbstractCommitServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "TwoCompleteCommitsTest";
    }
}
