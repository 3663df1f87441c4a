// Stand-in for the host platform: the web visualization files of one application: the main page, made for the size
// asked (the page the visualization's download made, else a canvas of that size), and the other files the
// visualization's download puts here (Files).
using System;
using System.Collections.Generic;
using System.Text;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    public class WebvisuFileApplicationInformation : IWebvisuFileApplicationInformation
    {
        public WebvisuFileApplicationInformation(Guid applicationGuid)
        {
            ApplicationGuid = applicationGuid;
        }

        public Guid ApplicationGuid { get; }

        /// <summary>The files by name.</summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public IWebvisuFile GetWebvisuMainHtmFile(IWebvisuMainHtmArguments2 arguments)
        {
            if (MainHtm != null)
                return new WebvisuFile(arguments.FileName, Encoding.UTF8.GetBytes(string.Format(MainHtm,
                    arguments.ScaleToDisplay ? "true" : "false", arguments.Width, arguments.Height, arguments.Clip ? "hidden" : "visible")));
            string stPage = string.Format("<!DOCTYPE html>\n<html><head><title>{0}</title></head>\n<body style=\"margin:0{1}\"><canvas width=\"{2}\" height=\"{3}\"></canvas></body></html>\n",
                arguments.FileName, arguments.Clip ? ";overflow:hidden" : string.Empty, arguments.Width, arguments.Height);
            return new WebvisuFile(arguments.FileName, Encoding.UTF8.GetBytes(stPage));
        }

        public IWebvisuFile GetWebvisuFile(string stFileName) =>
            stFileName != null && Files.TryGetValue(stFileName, out byte[] content) ? new WebvisuFile(stFileName, content) : null;

        /// <summary>The main page the visualization's download made (with the placeholders of the size), or null.</summary>
        public string MainHtm { get; set; }
    }
}
