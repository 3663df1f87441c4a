using System;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Produces boot applications for drive user programs; BuildFailed reflects the last generation
    /// attempt.
    /// </summary>
    public interface IDupExeCodeGenerator
    {
        bool BuildFailed { get; }
        string CreateBootApplication(IDeviceObject devObject, IApplicationObject applicationObject);
        string CreateBootApplication(IDeviceObject devObject, IApplicationObject applicationObject, string stFileName);

        /// <summary>
        /// Returns the result of the most recent generation for the given device.
        /// </summary>
        IDupExeCodeInfo GetLastCodeGenerationResult(Guid deviceId);

        /// <summary>
        /// Raised when the creation of an application is completed OR if it has been determined that
        /// the ImageCompiler does not require the application to be compiled and no compilation can take
        /// place (something that the ImageCompiler must determine).  Note that this event only gets raised
        /// if the image compiler actually ran in the compile step.
        /// </summary>
        event EventHandler BootApplicationCreated;
    }
}
