using System;

namespace FenveZa.MachineControlStudio.Common
{
    /// <summary>
    /// Define the instances needed for the current context
    /// </summary>
    [Flags]
    public enum SystemInstanceFlags
    {
        /// <summary>
        /// No options
        /// </summary>
        None = 0x00000000,

        /// <summary>
        /// Signals that the kernel must wait to have access to the device manager.
        /// </summary>
        WaitForDeviceManager = (1 << 0),

        /// <summary>
        /// Signals that the kernel must wait to have access to the engine.
        /// </summary>
        WaitForEngine = (1 << 1),

        /// <summary>
        /// Signals that the kernel must wait to have access to the frame.
        /// </summary>
        WaitForFrame = (1 << 2),

        /// <summary>
        /// Signals that the kernel must wait to have access to the language model manager.
        /// </summary>
        WaitForLanguageModelManager = (1 << 3),

        /// <summary>
        /// Signals that the kernel must wait to have access to the object manager.
        /// </summary>
        WaitForObjectManager = (1 << 4),

        /// <summary>
        /// Signals that the kernel must wait to have access to the online manager.
        /// </summary>
        WaitForOnlineManager = (1 << 5),

        /// <summary>
        /// The engine with its main frame shown (the handler works on the frame's form).
        /// </summary>
        Engine = WaitForEngine | WaitForFrame,

        /// <summary>
        /// The engine's commands in the shown main frame.
        /// </summary>
        CommandManager = WaitForEngine | WaitForFrame,

        /// <summary>
        /// The main user interface is up: the engine with its main frame.
        /// </summary>
        UiMain = WaitForEngine | WaitForFrame,
    }
}
