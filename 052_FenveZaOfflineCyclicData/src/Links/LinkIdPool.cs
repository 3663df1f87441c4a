/*
 * Hands out link ids from a fixed range and tracks which ones are still free. The free ids are
 * kept in one ascending list. GetNextId takes the lowest free id, UseId removes a given id, and
 * ReleaseId puts an id back and re-sorts the list. When the primary project switches, the pool is
 * refilled if there was an old project, and every link id already present on the link devices is
 * marked as used, so new ids do not collide with existing ones. The switch handler is only
 * attached once OnAllSystemInstancesAvailable runs.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.OfflineCyclicData.Links
{
    [TypeGuid("{F1463761-B9A5-41D9-A7B8-56A158783ADD}")]
    [SystemInterface("FenveZa.OfflineCyclicData.Links.ILinkIdPool")]
    internal class LinkIdPool : ISystemInstanceRequiresInitialization, ILinkIdPool
    {
        public long BaseId
        {
            get;
            set;
        }

        public long MaxId
        {
            get;
            set;
        }

        public long LastUsedId { get; private set; }

        public LinkIdPool()
        {
            InitialisePool();
        }

        private List<long> _pool;

        /// <summary>
        /// Get the next available id.
        /// </summary>
        public long GetNextId()
        {
            if (_pool.Count == 0) throw new ApplicationException("ParameterPoolId: No Ids remaining");

            // The list is kept ascending, so this is the lowest free id; on a fresh pool the first
            // call returns 256 and the next returns 257.
            long id = _pool.FirstOrDefault();
            this.UseId(id);
            return id;
        }

        /// <summary>
        /// Use the specified id.
        /// </summary>
        public bool UseId(long id)
        {
            // LastUsedId is set even when the id was not free; the return value says whether it
            // was actually removed, and is false for an id already taken or outside the range.
            LastUsedId = id;
            return _pool.Remove(id);
        }

        /// <summary>
        /// Release the specified id.
        /// </summary>
        public bool ReleaseId(long id)
        {
            // An id that is already free is refused, so the list never holds duplicates.
            if (_pool.Contains(id)) return false;

            if (id >= BaseId && id <= MaxId)
            {
                _pool.Add(id);
                // Re-sorting keeps GetNextId handing out the lowest free id; releasing 260 while
                // 256 to 299 are taken makes 260 the next id returned.
                _pool.Sort((a, b) => { return a.CompareTo(b); });
                return true;
            }

            return false;
        }

        public bool IsAvailable(long id)
        {
            return _pool.Contains(id);
        }

        public void OnAllSystemInstancesAvailable()
        {
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnProjectsPrimaryProjectSwitched;
        }



        private void InitialisePool()
        {
            _pool = new List<long>();
            BaseId = 256;  
            MaxId = 1024;
            LastUsedId = 0;

            // Fills ids 256 up to 1023, which is 768 ids; MaxId itself is not added here.
            for (long id = BaseId; id < MaxId; id++)
            {
                _pool.Add(id);
            }
        }

        private void OnProjectsPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            try
            {
                // The pool is only reset when leaving a project; on the first switch the pool
                // built by the constructor is used as it is.
                if (oldProject != null)
                {
                    InitialisePool();
                }

                if (newProject != null)
                {
                    // Build a list of cycifc ids in use
                    foreach (var rootDevice in CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices())
                    {
                        foreach (var link in CyclicLinkHelper.GetLinks(rootDevice))
                        {
                            // UseId only returns false for ids that are already taken or out of
                            // range, so a duplicate link id across devices does not throw.
                            UseId(link.LinkId);
                        }
                    }


                }
            }
            catch (Exception)
            {
                // Break on any errors here.
                throw;
            }
        }
    }
}
