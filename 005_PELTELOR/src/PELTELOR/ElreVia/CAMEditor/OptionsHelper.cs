using _3S.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.CAMEditor
{
	/// <summary>
	/// Helper class for options storing and reading
	/// </summary>	
	internal abstract class OptionsHelper
	{
		static readonly string GRAPHWINDOW_POSITIONHEIGHT = "GraphWindow_PositionHeight";
		static readonly string GRAPHWINDOW_VELOCITYHEIGHT = "GraphWindow_VelocityHeight";
		static readonly string GRAPHWINDOW_ACCELERATIONHEIGHT = "GraphWindow_AccelerationHeight";
		static readonly string GRAPHWINDOW_JERKHEIGHT = "GraphWindow_JerkHeight";
		/// <summary>
		/// All four heights are stored under this subkey of the language-independent root.
		/// </summary>
		static readonly string SUB_KEY = "{74D854E3-2496-455f-AC0C-718F49D11C00}";


		/// <summary>
		/// Height of position graph
		/// </summary>
		public static int PositionHeight 
		{
			// Falls back to 200 when the key is missing or not stored as an int.
			get
			{
				// Return value from option storage (use default if not available)
				if ( OptionKey.HasValue( GRAPHWINDOW_POSITIONHEIGHT, typeof(int) ) )
					return (int) OptionKey[ GRAPHWINDOW_POSITIONHEIGHT ];
				else
					return 200;
			}
			// The value is stored unchecked; zero or negative heights are kept as given.
			set 
			{
				// Set value into option storage
				OptionKey[ GRAPHWINDOW_POSITIONHEIGHT ] = value;
			}
		}

		/// <summary>
		/// Height of velocity graph
		/// </summary>
		public static int VelocityHeight
		{
			get
			{
				// Return value from option storage (use default if not available)
				if ( OptionKey.HasValue( GRAPHWINDOW_VELOCITYHEIGHT, typeof(int) ) )
					return (int) OptionKey[ GRAPHWINDOW_VELOCITYHEIGHT ];
				else
					return 200;
			}
			set 
			{
				// Set value into option storage
				OptionKey[ GRAPHWINDOW_VELOCITYHEIGHT ] = value;
			}
		}

		/// <summary>
		/// Height of acceleration graph
		/// </summary>
		public static int AccelerationHeight
		{
			// Acceleration and jerk default to 150, position and velocity to 200.
			get
			{
				// Return value from option storage (use default if not available)
				if ( OptionKey.HasValue( GRAPHWINDOW_ACCELERATIONHEIGHT, typeof(int) ) )
					return (int) OptionKey[ GRAPHWINDOW_ACCELERATIONHEIGHT ];
				else
					return 150;
			}
			set 
			{
				// Set value into option storage
				OptionKey[ GRAPHWINDOW_ACCELERATIONHEIGHT ] = value;
			}
		}

		/// <summary>
		/// Height of Jerk graph
		/// </summary>
		public static int JerkHeight
		{
			get
			{
				// Return value from option storage (use default if not available)
				if ( OptionKey.HasValue( GRAPHWINDOW_JERKHEIGHT, typeof(int) ) )
					return (int) OptionKey[ GRAPHWINDOW_JERKHEIGHT ];
				else
					return 150;
			}
			set 
			{
				// Set value into option storage
				OptionKey[ GRAPHWINDOW_JERKHEIGHT ] = value;
			}
		}

		/// <summary>
		/// Options root key
		/// </summary>
		private static IOptionKey OptionKey
		{
			// The subkey is created or opened again on every get and set.
			get {return APEnvironment.OptionStorage.GetRootKey(OptionRoot.LanguageIndependent).CreateSubKey(SUB_KEY);}
		}
	}
}
