/*
 * Equality helpers used by the tests to check server responses against expected models. They
 * compare objects through their JSON form, or field by field for projects, commits and commit
 * source info. Archive storage references are compared as sets through a private equality
 * comparer. Git remote references are compared as deep JSON token trees, so these types need no
 * Equals override of their own.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.Compare
{
    [ExcludeFromCodeCoverage]
    public static class Comparer
    {

        /// <summary>
        /// Equal only if both serialize to the same text, so property order and formatting matter
        /// as well as values; two nulls both serialize to "null" and count as equal.
        /// </summary>
        public static bool CompareByJson(object o1, object o2)
        {
            string o1Json = JsonConvert.SerializeObject(o1);
            string o2Json = JsonConvert.SerializeObject(o2);
            return o1Json == o2Json;
        }

        /// <summary>
        /// A created project is valid when it keeps the requested name, has a server-assigned ID
        /// that is not -1 and differs from the request's ID, and has a ModifiedAt that is set and
        /// differs from the request's value.
        /// </summary>
        internal static bool ValidCreatedProject(ProjectModelBinding projectToCreate, ProjectModelBinding createdProject)
        {
            if (createdProject.Name == projectToCreate.Name &&
                createdProject.ID != -1 &&
                createdProject.ModifiedAt != DateTime.MinValue &&
                createdProject.ID != projectToCreate.ID &&
                !createdProject.ModifiedAt.Equals(projectToCreate.ModifiedAt))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares ID, message and timestamp directly. Source info and project go through the
        /// helpers below, so a project counts as equal on ID and Name alone.
        /// </summary>
        internal static bool CompareSimpleCommit(SimpleCommit commit1, SimpleCommit commit2)
        {
            if (commit1.ID == commit2.ID &&
                commit1.Message == commit2.Message &&
                CompareSourceInfo(commit1.SourceInfo, commit2.SourceInfo) &&
                commit1.Timestamp.Equals(commit2.Timestamp) &&
                CompareCommitProject(commit1.Project, commit2.Project))
            {
                return true;
            }
            return false;
        }

        private static bool CompareCommitProject(ProjectModelBinding commit1Project, ProjectModelBinding commit2Project)
        {
            // Covers two nulls and the same instance; if only one is null, the check below fails
            // and the method returns false.
            if (ReferenceEquals(commit1Project, commit2Project))
                return true;
            if (commit1Project != null && commit2Project != null)
                if (commit1Project.ID == commit2Project.ID &&
                    commit1Project.Name == commit2Project.Name)
                    return true;
            return false;
        }

        private static bool CompareSourceInfo(CommitSourceInfo si1, CommitSourceInfo si2)
        {
            // Two nulls or the same instance are equal without looking at any field.
            if (ReferenceEquals(si1, si2))
                return true;
            return
                si1.BlobStoragePath == si2.BlobStoragePath &&
                si1.ProjectFileName == si2.ProjectFileName &&
                SetEquals(si1.ProjectArchiveStorageRefs, si2.ProjectArchiveStorageRefs) &&
                si1.GitRemoteReferences.IsEqualTo(si2.GitRemoteReferences);
        }

        /// <summary>
        /// Serializes both sides into JToken trees and compares them deeply, so every serialized
        /// property counts; one null against a non-null value gives false.
        /// </summary>
        public static bool IsEqualTo(this GitRemoteReferences? gr1, GitRemoteReferences? gr2)
        {
            if (ReferenceEquals(gr1, gr2))
                return true;
            if (gr1 == null || gr2 == null)
                return false;
            JToken j1 = JToken.FromObject(gr1);
            JToken j2 = JToken.FromObject(gr2);

            return JToken.DeepEquals(j1, j2);
        }

        private static readonly ComparerImpl ComparerInst = new ComparerImpl();
        /// <summary>
        /// Two refs are equal when their path, category GUID, item ID and category name all match.
        /// </summary>
        class ComparerImpl : IEqualityComparer<ProjectArchiveStorageRef>
        {
            public bool Equals(ProjectArchiveStorageRef sr1, ProjectArchiveStorageRef sr2)
            {
                if (ReferenceEquals(sr1, sr2))
                    return true;
                if (sr1 != null && sr2 != null)
                    return
                        sr1.BlobStoragePath == sr2.BlobStoragePath &&
                        sr1.CategoryGuid == sr2.CategoryGuid &&
                        sr1.ItemId == sr2.ItemId &&
                        sr1.CategoryName == sr2.CategoryName;
                return false;
            }

            public int GetHashCode(ProjectArchiveStorageRef obj)
            {
                // Only the path is hashed, which agrees with Equals because equal refs share a
                // path; refs with a null path all hash to 0.
                return obj.BlobStoragePath?.GetHashCode() ?? 0;
            }
        }

        private static bool SetEquals(
            IList<ProjectArchiveStorageRef> sr1,
            IList<ProjectArchiveStorageRef> sr2)
        {
            return SetEquals(sr1, sr2, ComparerInst);
        }


        /// <summary>
        /// Counts must match first, then the contents are compared as hash sets, so order is
        /// ignored and duplicates collapse. For example, [a,a,b] and [a,b,b] both have count 3 and
        /// both become {a,b}, which returns true.
        /// </summary>
        private static bool SetEquals<T>(ICollection<T> sr1, ICollection<T> sr2, IEqualityComparer<T> comparer)
        {
            if (ReferenceEquals(sr1, sr2))
                return true;
            if (sr1.Count != sr2.Count)
                return false;
            // Two empty collections are equal without building any sets.
            if (sr1.Count == 0 && sr2.Count == 0)
                return true;
            var d1 = new HashSet<T>(sr1, comparer);
            var d2 = new HashSet<T>(sr2, comparer);
            if (d1.SetEquals(d2))
                return true;
            return false;
        }
    }
}
