// Stand-in for the host platform: the files of the applications' web visualizations, one set for each application
// once it is asked for (AssureInformationAvailable).
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{40062584-F590-4F59-9C2F-9BABBA1B056F}")]
    public class WebvisuFileProvider : IWebvisuFileProvider
    {
        private readonly Dictionary<Guid, WebvisuFileApplicationInformation> _applications = new Dictionary<Guid, WebvisuFileApplicationInformation>();

        public void AssureInformationAvailable(Guid applicationGuid)
        {
            if (!_applications.ContainsKey(applicationGuid))
                _applications[applicationGuid] = new WebvisuFileApplicationInformation(applicationGuid);
        }

        /// <summary>The application's files; null before they are made available.</summary>
        public IWebvisuFileApplicationInformation GetInformation(Guid applicationGuid) =>
            _applications.TryGetValue(applicationGuid, out WebvisuFileApplicationInformation info) ? info : null;
    }
}
