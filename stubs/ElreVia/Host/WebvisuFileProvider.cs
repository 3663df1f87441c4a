// Stand-in for the host platform: the files of the applications' web visualizations, one set for each application
// once it is asked for (AssureInformationAvailable) or the visualization's download puts files there (Add, AddMainHtm).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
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

        /// <summary>The one shared provider (the one the plug-ins are given as IWebvisuFileProvider).</summary>
        public static WebvisuFileProvider Singleton =>
            (WebvisuFileProvider)Core.ComponentModel.ComponentModel.Singleton.Shared(typeof(IWebvisuFileProvider), false);

        /// <summary>Forgets the files and the main page the application's download put here.</summary>
        public void ResetApplication(Guid applicationGuid)
        {
            if (_applications.TryGetValue(applicationGuid, out WebvisuFileApplicationInformation info))
            {
                info.Files.Clear();
                info.MainHtm = null;
            }
        }

        /// <summary>Puts the file (its content as it is now) among the application's files, in place of one of its name.</summary>
        public void Add(Guid applicationGuid, IWebvisuFile file)
        {
            AssureInformationAvailable(applicationGuid);
            using (Stream content = ((Task<Stream>)file.GetContent()).Result)
            {
                if (content == null)
                    return;
                var bytes = new MemoryStream();
                content.CopyTo(bytes);
                _applications[applicationGuid].Files[file.FileName] = bytes.ToArray();
            }
        }

        /// <summary>
        /// Makes the application's main page from the page given: its {0} the best fit ("true"/"false"), {1} and {2}
        /// the width and height, {3} the overflow.
        /// </summary>
        public void AddMainHtm(Guid applicationGuid, string stContent)
        {
            AssureInformationAvailable(applicationGuid);
            _applications[applicationGuid].MainHtm = stContent;
        }
    }
}
