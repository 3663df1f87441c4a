/*
 * Operations a command-line continuation can carry: none, checkout or login.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public enum ZaldetorCommandLineContinuationOperation
	{
		None = 0,
		Checkout = 1,
		Login = 2,
	}
}
