namespace FenveZa.BririNia.Modules.Scanning
{
    public class ErrorViewModel : ViewModelBase
    {
	    private ErrorLevel _errorLevel;
	    private string _text;

	    /// <summary>
	    /// Gets the error level.
	    /// </summary>
	    public ErrorLevel ErrorLevel
	    {
		    get
		    {
			    return this._errorLevel;
		    }

		    private set
		    {
			    // Notification is raised only when the value actually changes, which avoids
			    // needless grid refreshes.
			    if (value == this._errorLevel)
			    {
				    return;
			    }

			    this._errorLevel = value;
			    this.OnPropertyChanged(nameof(this.ErrorLevel));
		    }
	    }

	    /// <summary>
	    /// Gets the error text.
	    /// </summary>
	    public string Text
	    {
		    get
		    {
			    return this._text;
		    }

		    private set
		    {
			    if (value == this._text)
			    {
				    return;
			    }

			    this._text = value;
			    this.OnPropertyChanged(nameof(this.Text));
		    }
	    }

	    /// <summary>
	    /// Initialises a new instance of the <see cref="ErrorViewModel"/> class.
	    /// </summary>
	    public ErrorViewModel(ErrorLevel level, string text)
	    {
		    // Both setters are private, so the level and text are fixed once the object is
		    // constructed.
		    this.ErrorLevel = level;
		    this.Text = text;
	    }
    }
}
