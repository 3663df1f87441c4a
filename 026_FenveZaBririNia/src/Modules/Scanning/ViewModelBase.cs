namespace FenveZa.BririNia.Modules.Scanning
{
	using System.ComponentModel;

    /// <summary>
    /// This is the shared change-notification base for the row view models in the scanning window's
    /// grids.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
		#region INotifyPropertyChanged Implementation
		/// <summary>
		/// Occurs when a property value changes. This will notify the DataGrid to perform a refresh.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The property changed handler.
		/// </summary>
		/// <param name="propertyName">
		/// The property name.
		/// </param>
		[FenveZa.ElreVia.Plugins.Common.Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
	        PropertyChangedEventHandler handler = this.PropertyChanged;

			handler?.Invoke(
				this,
				new PropertyChangedEventArgs(
					propertyName));
        }
        #endregion
    }
}
