using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects
{
    /// <summary>
    /// Value scope object consists of the scope object and an associated value panel.
    /// </summary>
    public class ValueScope : IValueScope
    {
        private bool _enabled;

        /// <summary>
        /// Initialises a new instance of the <see cref="ValueScope"/> class.
        /// </summary>
        /// <param name="name">Scope Name.</param>
        /// <param name="scope">Scope.</param>
        /// <param name="valuePanel">Value Panel.</param>
        public ValueScope(string name, Scope scope, ValuePanel valuePanel) : this(name, scope)
        {
            ValuePanel = valuePanel;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ValueScope"/> class.
        /// </summary>
        /// <param name="name">Scope Name.</param>
        /// <param name="scope">Scope.</param>
        public ValueScope(string name, Scope scope) : this(name)
        {
            Scope = scope;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ValueScope"/> class.
        /// </summary>
        /// <param name="name">Scope Name.</param>
        public ValueScope(string name)
        {
            // Updates start enabled; only a user action such as a scope reset suspends them.
            Name = name;
            UpdatesSuspended = false;
        }

        /// <summary>
        /// Gets the name of the Scope.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the Scope object.
        /// </summary>
        public Scope Scope { get; set; }

        /// <summary>
        /// Gets or sets the value panel object.
        /// </summary>
        public ValuePanel ValuePanel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ValueScope"/> is enabled.
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set
            {
                // The value is stored even when Scope or ValuePanel is missing, but it is applied
                // to the controls only when both exist.
                _enabled = value;
                if (Scope != null && ValuePanel != null)
                {
                    // Scope and panel always get the same enabled state.
                    ValuePanel.Enabled = Scope.Enabled = Enabled;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether value scope updates have been suspended.
        /// Typically temporarily suspended for user to interact with the scope (eg reset scope).
        /// </summary>
        public bool UpdatesSuspended { get; set; }
    }
}
